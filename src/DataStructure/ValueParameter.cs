using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    /// <summary>
    /// The initial value of a variable, written as given.
    /// </summary>
    internal class ValueParameter : ITrcParameter
    {
        private readonly string value;

        public ValueParameter(string value)
        {
            this.value = value;
        }

        public string Name
        {
            get { return "value"; }
        }

        public string Value
        {
            get { return this.value; }
        }
    }
}
