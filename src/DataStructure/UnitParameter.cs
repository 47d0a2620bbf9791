namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System;

    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

    /// <summary>
    /// Represents a unit of a trc file item.
    /// </summary>
    internal class UnitParameter : ITrcParameter
    {
        /// <summary>
        /// Contains the unit of the file item.
        /// </summary>
        private readonly string unit;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitParameter"/> class.
        /// </summary>
        /// <param name="unit">The unit.</param>
        public UnitParameter(string unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            this.unit = unit;
        }

        public string Name
        {
            get { return "unit"; }
        }

        public string Value
        {
            // The unit is written in double quotes as given, with no escaping.
            get { return "\"" + this.unit + "\""; }
        }
    }
}
