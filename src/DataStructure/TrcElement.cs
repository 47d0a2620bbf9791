/*
 * Holds the state that groups and variables share: a name, a parent and an element type set at
 * construction, plus a growing list of external parameters. Name is virtual and name and parent
 * are protected fields, so a derived class can change what they report. Each subclass supplies its
 * own TRC parameters through the abstract Parameters property.
 */
using System.Collections.Generic;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    /// <summary>
    /// Base of every group and variable: name, parent, element type and the external parameters
    /// that other generators read.
    /// </summary>
    internal abstract class TrcElement : ITrcElement
    {
        protected string name;

        protected ITrcElement parent;

        private readonly ETrcElementType elementType;

        private readonly IList<IExternalParameter> externalParameters = new List<IExternalParameter>();

        protected TrcElement(string name, ITrcElement parent, ETrcElementType elementType)
        {
            this.name = name;
            this.parent = parent;
            this.elementType = elementType;
        }

        public virtual string Name
        {
            get { return this.name; }
        }

        public abstract ICollection<ITrcParameter> Parameters { get; }

        public ITrcElement Parent
        {
            get { return this.parent; }
        }

        public ETrcElementType ElementType
        {
            get { return this.elementType; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so entries added through AddExternalParameter
        /// show up at once. Callers can also add to or clear it through the returned ICollection,
        /// and the list accepts duplicates and null.
        /// </summary>
        public ICollection<IExternalParameter> ExternalParameters
        {
            get { return this.externalParameters; }
        }

        public void AddExternalParameter(IExternalParameter externalParameter)
        {
            this.externalParameters.Add(externalParameter);
        }
    }
}
