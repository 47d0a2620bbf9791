using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    /// <summary>
    /// A group of the TRC tree; its children keep the order in which they were added and are
    /// sorted into SubGroups and Variables.
    /// </summary>
    internal class Group : TrcElement, IGroup
    {
        private readonly List<ITrcElement> children = new List<ITrcElement>();

        public Group(string name, ITrcElement parent, ETrcElementType trcElementType)
            : base(name, parent, trcElementType)
        {
        }

        public override ICollection<ITrcParameter> Parameters
        {
            get { return new List<ITrcParameter>(); }
        }

        public ICollection<IGroup> SubGroups
        {
            get { return this.children.OfType<IGroup>().ToList(); }
        }

        public ICollection<IVariable> Variables
        {
            get { return this.children.OfType<IVariable>().ToList(); }
        }

        public ICollection<ITrcElement> Children
        {
            get { return this.children.AsReadOnly(); }
        }

        /// <summary>
        /// A null child is not added: callers hand in sections and groups that are null when empty.
        /// </summary>
        public void AddChildElement(ITrcElement element)
        {
            if (element != null)
            {
                this.children.Add(element);
            }
        }

        public bool ContainsGroupName(IGroup group)
        {
            return this.ContainsGroupName(group.Name);
        }

        public bool ContainsGroupName(string groupName)
        {
            return this.SubGroups.Any(subGroup => subGroup.Name == groupName);
        }
    }
}
