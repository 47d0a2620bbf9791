// Stand-in of the host: the base class of every code generator the host loads.
namespace torneTec.FlexRayMM.AbstractGenerator
{
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using torneTec.FlexRayMM.MessageManager.Interfaces;

    /// <summary>
    /// Keeps the message callback, the settings, the code file creator and the data of the current
    /// run for the derived generator.
    /// </summary>
    public abstract class Generator
    {
        protected SendMessage m_SendMessage;
        protected GeneratorSettings m_GeneratorSettings;
        protected CodeFileCreator m_CodeFileCreator;
        protected IKMatrixData kmatrixData;
        protected IBusCfgData busCfgData;

        protected Generator(SendMessage sendMessage)
        {
            this.m_SendMessage = sendMessage;
            this.m_CodeFileCreator = new CodeFileCreator();
        }

        /// <summary>
        /// The settings, through which the host reads and sets the parameters.
        /// </summary>
        public GeneratorSettings GeneratorSettings
        {
            get { return this.m_GeneratorSettings; }
        }

        /// <summary>
        /// Keeps the K-matrix and the bus configuration for the derived class, which overrides this
        /// and writes the files.
        /// </summary>
        public virtual void GenerateCode(IKMatrixData kMatrixData, IBusCfgData busCfgData)
        {
            this.kmatrixData = kMatrixData;
            this.busCfgData = busCfgData;
        }

        /// <summary>
        /// Forgets the data of the last run.
        /// </summary>
        public virtual void ClearDataStructure()
        {
            this.kmatrixData = null;
            this.busCfgData = null;
        }
    }
}
