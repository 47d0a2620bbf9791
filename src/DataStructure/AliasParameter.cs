namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System;

    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

    /// <summary>
    /// Represents an alias parameter of a trace file item.
    /// </summary>
    internal class AliasParameter : ITrcParameter
    {

        /// <summary>
        /// Contains the alias of the name variable.
        /// </summary>
        private readonly string alias;

        /// <summary>
        /// Initializes a new instance of the <see cref="AliasParameter"/> class.
        /// </summary>
        /// <param name="alias">The alias. Must not be null.</param>
        public AliasParameter(string alias)
        {
            if (alias == null)
            {
                throw new ArgumentNullException("alias");
            }

            // The alias is turned into a trc string before it is stored, and Value then wraps that
            // stored form in double quotes.
            this.alias = Helper.TransformIntoTrcString(alias);
        }

        /// <summary>
        /// Gets the alias of the name variable.
        /// </summary>
        public string Name
        {
            get { return "alias"; }
        }

        /// <summary>
        /// Gets the variables representation in the trc file.
        /// </summary>
        public string Value
        {
            get { return "\"" + this.alias + "\""; }
        }
    }
}
