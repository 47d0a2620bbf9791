/*
 * Pairs a tree type that is fixed at construction with a root group that SetRootElement can
 * replace later. Only the getters are exposed through ITrcDataStructure, so Root returns whatever
 * root was set last, including null.
 */
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    /// <summary>
    /// One TRC tree of the generator; each run replaces its root.
    /// </summary>
    internal class TrcDataStructure : ITrcDataStructure
    {
        private readonly ETrcDataStructureType type;

        private IGroup root;

        public TrcDataStructure(ETrcDataStructureType type, IGroup root)
        {
            this.type = type;
            this.root = root;
        }

        public ETrcDataStructureType Type
        {
            get { return this.type; }
        }

        public IGroup Root
        {
            get { return this.root; }
        }

        public void SetRootElement(IGroup rootElement)
        {
            this.root = rootElement;
        }
    }
}
