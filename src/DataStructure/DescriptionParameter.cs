namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System;
    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
 
    /// <summary>
    /// Represents a description parameter of a trc file item.
    /// </summary>
    internal class DescriptionParameter : ITrcParameter
    {
        /// <summary>
        /// Contains the description.
        /// </summary>
        private readonly string description;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionParameter"/> class.
        /// </summary>
        /// <param name="description">The description.</param>
        public DescriptionParameter(string description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // Turned into a trc string like the alias, so a quote cannot end the quoted value early.
            this.description = Helper.TransformIntoTrcString(description);
        }

        public string Name
        {
            get { return "desc"; }
        }

        public string Value
        {
            get { return "\"" + this.description + "\""; }
        }
    }
}
