/*
 * Gathers, at construction, a bus-configuration model and a K-matrix model together with the
 * entity interfaces and Id/ShortName accessors reached through each model's Entities graph, so
 * generator code can use one flat property instead of walking that graph every time. The
 * constructor passes straight to InitializeProperties, which fills every property in a single
 * pass. All setters are private, so the set of references stays fixed for the object's lifetime.
 * GeneratorParameters builds one instance from the same two models it receives.
 */
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using TorneTec.Hbc.Data;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal class BDASAccessors
    {
        public BDASAccessors(IBusCfgData busCfgData, IKMatrixData kMatrixData)
        {
            this.InitializeProperties(busCfgData, kMatrixData);
        }

        /// <summary>
        /// Dereferences Entities on both arguments right away, so a null model fails here at
        /// construction instead of later on first use of a property.
        /// </summary>
        private void InitializeProperties(IBusCfgData busCfgData, IKMatrixData kMatrixData)
        {
            this.BusCfgData = busCfgData;
            // The Id and ShortName accessors come from the data of the generic Element entity, not
            // from a specific entity such as Frame or Signal.
            this.BusCfgIdAccessor = busCfgData.Entities.Element.Data.Id;
            this.BusCfgShortNameAccessor = busCfgData.Entities.Element.Data.ShortName;
            this.BusCfgAbstractPortIfc = busCfgData.Entities.AbstractPort;
            this.BusCfgInPortIfc = busCfgData.Entities.InPort;
            this.BusCfgOutPortIfc = busCfgData.Entities.OutPort;
            this.BusCfgSignalIfc = busCfgData.Entities.Signal;
            this.BusCfgSignalInstanceIfc = busCfgData.Entities.SignalInstance;
            this.BusCfgFrameIfc = busCfgData.Entities.Frame;
            this.BusCfgCcBufferIfc = busCfgData.Entities.CCBuffer;
            this.KMatrixData = kMatrixData;
            // The K-matrix side repeats the same pattern and takes its Id and ShortName accessors
            // from the K-matrix Element entity.
            this.KMatrixIdAccessor = kMatrixData.Entities.Element.Data.Id;
            this.KMatrixShortNameAccessor = kMatrixData.Entities.Element.Data.ShortName;
            this.KMatrixAbstractPortIfc = kMatrixData.Entities.AbstractPort;
            this.KMatrixECUIfc = kMatrixData.Entities.ECU;
            this.KMatrixFrameIfc = kMatrixData.Entities.Frame;
            this.KMatrixSubFrameIfc = kMatrixData.Entities.SubFrame;
            this.KMatrixFrameMultiplexerIfc = kMatrixData.Entities.FrameMultiplexer;
            this.KMatrixSignalInstanceIfc = kMatrixData.Entities.SignalInstance;
            this.KMatrixOutPortIfc = kMatrixData.Entities.OutPort;
            this.KMatrixCommunicationControllerIfc = kMatrixData.Entities.CommunicationController;
            this.KMatrixChannelIfc = kMatrixData.Entities.Channel;
            this.KMatrixSignalIfc = kMatrixData.Entities.Signal;
            this.KMatrixCodingIfc = kMatrixData.Entities.Coding;
        }

        //BusConfigurations
        internal IBusCfgData BusCfgData { get; private set; }

        /// <summary>
        /// Reads string Ids of bus-configuration objects; KMatrixIdAccessor is the K-matrix
        /// counterpart.
        /// </summary>
        internal IDataAccessor<string> BusCfgIdAccessor { get; private set; }

        internal IDataAccessor<string> BusCfgShortNameAccessor { get; private set; }

        internal IBusCfgAbstractPort BusCfgAbstractPortIfc { get; private set; }

        internal IBusCfgInPort BusCfgInPortIfc { get; private set; }

        internal IBusCfgOutPort BusCfgOutPortIfc { get; private set; }

        internal IBusCfgSignal BusCfgSignalIfc { get; private set; }

        internal IBusCfgSignalInstance BusCfgSignalInstanceIfc { get; private set; }

        internal IBusCfgFrame BusCfgFrameIfc { get; private set; }

        internal IBusCfgCCBuffer BusCfgCcBufferIfc { get; private set; }

        //K-Matrix
        internal IKMatrixData KMatrixData { get; private set; }

        internal IDataAccessor<string> KMatrixIdAccessor { get; private set; }

        internal IDataAccessor<string> KMatrixShortNameAccessor { get; private set; }

        internal IKMatrixAbstractPort KMatrixAbstractPortIfc { get; private set; }

        internal IKMatrixECU KMatrixECUIfc { get; private set; }

        internal IKMatrixFrame KMatrixFrameIfc { get; private set; }

        internal IKMatrixSubFrame KMatrixSubFrameIfc { get; private set; }

        internal IKMatrixFrameMultiplexer KMatrixFrameMultiplexerIfc { get; private set; }

        internal IKMatrixSignalInstance KMatrixSignalInstanceIfc { get; private set; }

        internal IKMatrixOutPort KMatrixOutPortIfc { get; private set; }

        internal IKMatrixCommunicationController KMatrixCommunicationControllerIfc { get; private set; }

        internal IKMatrixChannel KMatrixChannelIfc { get; private set; }

        internal IKMatrixSignal KMatrixSignalIfc { get; private set; }

        internal IKMatrixCoding KMatrixCodingIfc { get; private set; }
    }
}
