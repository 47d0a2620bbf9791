/*
 * Wraps a TrcVariableType as the TRC parameter named "type", whose value is the type's name.
 * BaseType, IsPointer and Dimension are not stored here; each access reads them from the wrapped
 * type.
 */
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    /// <summary>
    /// The type of a variable, written as the name of its TRC variable type.
    /// </summary>
    internal class TypeParameter : ITrcParameter
    {
        private readonly TrcVariableType type;

        public TypeParameter(TrcVariableType type)
        {
            this.type = type;
        }

        public string Name
        {
            get { return "type"; }
        }

        public string Value
        {
            get { return this.type.Name; }
        }

        public EVariableType BaseType
        {
            get { return this.type.BaseType; }
        }

        public bool IsPointer
        {
            get { return this.type.IsPointer; }
        }

        public uint Dimension
        {
            get { return this.type.Dimension; }
        }
    }
}
