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

            this.description = description;
        }

        public string Name
        {
            get { return "desc"; }
        }

        public string Value
        {
            // The description is wrapped in double quotes without escaping, so a quote inside it
            // ends up in the output unchanged.
            get { return "\"" + this.description + "\""; }
        }
    }
}
