// Stand-in of the host: the bus configuration part of the host's FlexRay data model.
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel
{
    public interface IBusCfgData
    {
        IBusCfgEntities Entities { get; }
    }

    public interface IBusCfgEntities
    {
        IBusCfgElement Element { get; }

        IBusCfgProjectSettings ProjectSettings { get; }

        IBusCfgCluster Cluster { get; }

        IBusCfgCCBuffer CCBuffer { get; }

        IBusCfgAbstractPort AbstractPort { get; }

        IBusCfgInPort InPort { get; }

        IBusCfgOutPort OutPort { get; }

        IBusCfgFrame Frame { get; }

        IBusCfgSignal Signal { get; }

        IBusCfgSignalInstance SignalInstance { get; }
    }

    // Entities

    public interface IBusCfgElement : IEntity
    {
        IBusCfgElementData Data { get; }
    }

    public interface IBusCfgProjectSettings : IEntity
    {
        IBusCfgProjectSettingsData Data { get; }
    }

    public interface IBusCfgCluster : IEntity
    {
        IBusCfgClusterData Data { get; }
    }

    public interface IBusCfgCCBuffer : IEntity
    {
        IBusCfgCCBufferRelations Relations { get; }
    }

    public interface IBusCfgAbstractPort : IEntity
    {
        IBusCfgAbstractPortData Data { get; }

        IBusCfgAbstractPortRelations Relations { get; }
    }

    public interface IBusCfgInPort : IEntity
    {
        IBusCfgInPortData Data { get; }
    }

    public interface IBusCfgOutPort : IEntity
    {
        IBusCfgOutPortData Data { get; }
    }

    public interface IBusCfgFrame : IEntity
    {
        IBusCfgFrameData Data { get; }

        IBusCfgFrameRelations Relations { get; }
    }

    public interface IBusCfgSignal : IEntity
    {
        IBusCfgSignalData Data { get; }

        IBusCfgSignalRelations Relations { get; }
    }

    public interface IBusCfgSignalInstance : IEntity
    {
        IBusCfgSignalInstanceRelations Relations { get; }
    }

    // Data

    public interface IBusCfgElementData
    {
        IDataAccessor<string> Id { get; }

        IDataAccessor<string> ShortName { get; }
    }

    public interface IBusCfgProjectSettingsData : IBusCfgElementData
    {
        IDataAccessor<bool?> PreparedForMultipleBussesOnCN { get; }

        IDataAccessor<int?> ConfigurationId { get; }

        IDataAccessor<EPhysicalDataTypeConversionLayer?> PhysicalDataTypeConversionLayer { get; }

        IDataAccessor<uint?> DefaultGlobalTransmissionMode { get; }
    }

    public interface IBusCfgClusterData : IBusCfgElementData
    {
        IDataAccessor<string> XCPMasterNodeId { get; }
    }

    public interface IBusCfgAbstractPortData : IBusCfgElementData
    {
        IDataAccessor<bool?> IsSimulated { get; }

        IDataAccessor<bool?> IsMonitored { get; }

        IDataAccessor<bool?> SLBlockGeneration { get; }

        IDataAccessor<bool?> GenerateTRCPDUCRCVariables { get; }

        IDataAccessor<bool?> GenerateTRCPDURawDataVariables { get; }

        IDataAccessor<bool?> GenerateTRCPDUUpdateBitVariables { get; }

        IDataAccessor<bool?> GenerateTRCSignalValueVariables { get; }
    }

    public interface IBusCfgInPortData : IBusCfgAbstractPortData
    {
        IDataAccessor<bool?> GenerateTRCPDUReceiveStatusVariables { get; }

        IDataAccessor<bool?> GenerateTRCSignalStatusVariables { get; }
    }

    public interface IBusCfgOutPortData : IBusCfgAbstractPortData
    {
        IDataAccessor<bool?> GenerateTRCPDUTXControlVariables { get; }

        IDataAccessor<bool?> GenerateTRCSignalAliveCounterVariables { get; }

        IDataAccessor<bool?> GenerateTRCSignalValidityVariables { get; }

        IDataAccessor<object> AliveCounterStart { get; }

        IDataAccessor<object> AliveCounterStop { get; }

        IDataAccessor<object> AliveCounterIncrement { get; }
    }

    public interface IBusCfgFrameData : IBusCfgElementData
    {
        IDataAccessor<bool?> InitSLModelStartSWEnable { get; }

        IDataAccessor<bool?> IsRXPayloadLengthManipulable { get; }

        IDataAccessor<bool?> IgnoreUpdateBit { get; }

        IDataAccessor<bool?> OverrideDefaultTransmissionMode { get; }

        IDataAccessor<uint?> DefaultTransmissionMode { get; }

        IDataAccessor<uint?> DefaultCyclicSwitchCode { get; }

        IDataAccessor<uint?> DefaultEventSwitchCode { get; }

        IDataAccessor<int?> TXCRCAlgorithmId { get; }

        IDataAccessor<int?> RXCRCAlgorithmId { get; }

        IDataAccessor<bool?> TXCRCCalculationEnabled { get; }

        IDataAccessor<bool?> RXCRCCalculationEnabled { get; }
    }

    public interface IBusCfgSignalData : IBusCfgElementData
    {
        IDataAccessor<EDataTypeTypes?> DefaultSLDataType { get; }

        IDataAccessor<object> CodedDefaultValue { get; }

        IDataAccessor<object> CodedInitialValue { get; }

        IDataAccessor<object> PhysicalDefaultValue { get; }

        IDataAccessor<object> PhysicalInitialValue { get; }
    }

    // Relations

    public interface IBusCfgCCBufferRelations
    {
        IRelationAccessor IsChildOfBusCfgCommunicationController { get; }
    }

    public interface IBusCfgAbstractPortRelations
    {
        IRelationAccessor ECURef { get; }

        IRelationAccessor IsParentOfKMatrixAbstractPort { get; }

        IRelationAccessor IsParentOfBusCfgFrame { get; }

        IRelationAccessor IsParentOfBusCfgSignalInstance { get; }
    }

    public interface IBusCfgFrameRelations
    {
        IRelationAccessor ECUFrameRef { get; }

        IRelationAccessor IsChildOfBusCfgCCBuffer { get; }

        IRelationAccessor IsChildOfBusCfgInPort { get; }

        IRelationAccessor IsChildOfBusCfgOutPort { get; }

        IRelationAccessor IsParentOfBusCfgSignalInstance { get; }
    }

    public interface IBusCfgSignalRelations
    {
        IRelationAccessor ECUSignalRef { get; }

        IRelationAccessor IsParentOfBusCfgSignalInstance { get; }
    }

    public interface IBusCfgSignalInstanceRelations
    {
        IRelationAccessor ECUSignalInstanceRef { get; }

        IRelationAccessor IsChildOfBusCfgSignal { get; }

        IRelationAccessor IsChildOfBusCfgFrame { get; }

        IRelationAccessor IsChildOfBusCfgInPort { get; }

        IRelationAccessor IsChildOfBusCfgOutPort { get; }
    }
}
