// Stand-in of the host: the K-matrix (ECU network) part of the host's FlexRay data model.
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel
{
    public interface IKMatrixData
    {
        IKMatrixEntities Entities { get; }
    }

    public interface IKMatrixEntities
    {
        IKMatrixElement Element { get; }

        IKMatrixRoot Root { get; }

        IKMatrixCluster Cluster { get; }

        IKMatrixChannel Channel { get; }

        IKMatrixECU ECU { get; }

        IKMatrixCommunicationController CommunicationController { get; }

        IKMatrixAbstractPort AbstractPort { get; }

        IKMatrixOutPort OutPort { get; }

        IKMatrixFrame Frame { get; }

        IKMatrixFrameMultiplexer FrameMultiplexer { get; }

        IKMatrixSubFrame SubFrame { get; }

        IKMatrixSignal Signal { get; }

        IKMatrixSignalInstance SignalInstance { get; }

        IKMatrixCoding Coding { get; }

        IKMatrixTransmissionModeDeclaration TransmissionModeDeclaration { get; }

        IKMatrixTransmissionModeTiming TransmissionModeTiming { get; }

        IKMatrixCyclicControlledTiming CyclicControlledTiming { get; }

        IKMatrixEventControlledTiming EventControlledTiming { get; }
    }

    // Entities

    public interface IKMatrixElement : IEntity
    {
        IKMatrixElementData Data { get; }
    }

    public interface IKMatrixRoot : IEntity
    {
        IKMatrixRootData Data { get; }
    }

    public interface IKMatrixCluster : IEntity
    {
        IKMatrixClusterData Data { get; }
    }

    public interface IKMatrixChannel : IEntity
    {
        IKMatrixChannelData Data { get; }
    }

    public interface IKMatrixECU : IEntity
    {
        IKMatrixECUData Data { get; }

        IKMatrixECURelations Relations { get; }
    }

    public interface IKMatrixCommunicationController : IEntity
    {
        IKMatrixCommunicationControllerRelations Relations { get; }
    }

    public interface IKMatrixAbstractPort : IEntity
    {
        IKMatrixAbstractPortRelations Relations { get; }
    }

    public interface IKMatrixOutPort : IEntity
    {
        IKMatrixOutPortRelations Relations { get; }
    }

    public interface IKMatrixFrame : IEntity
    {
        IKMatrixFrameData Data { get; }

        IKMatrixFrameRelations Relations { get; }
    }

    public interface IKMatrixFrameMultiplexer : IEntity
    {
        IKMatrixFrameMultiplexerRelations Relations { get; }
    }

    public interface IKMatrixSubFrame : IEntity
    {
        IKMatrixSubFrameData Data { get; }

        IKMatrixSubFrameRelations Relations { get; }
    }

    public interface IKMatrixSignal : IEntity
    {
        IKMatrixSignalRelations Relations { get; }
    }

    public interface IKMatrixSignalInstance : IEntity
    {
        IKMatrixSignalInstanceData Data { get; }

        IKMatrixSignalInstanceRelations Relations { get; }
    }

    public interface IKMatrixCoding : IEntity
    {
        IKMatrixCodingData Data { get; }
    }

    public interface IKMatrixTransmissionModeDeclaration : IEntity
    {
        IKMatrixTransmissionModeDeclarationRelations Relations { get; }
    }

    public interface IKMatrixTransmissionModeTiming : IEntity
    {
        IKMatrixTransmissionModeTimingData Data { get; }

        IKMatrixTransmissionModeTimingRelations Relations { get; }
    }

    public interface IKMatrixCyclicControlledTiming : IEntity
    {
        IKMatrixCyclicControlledTimingData Data { get; }
    }

    public interface IKMatrixEventControlledTiming : IEntity
    {
        IKMatrixEventControlledTimingData Data { get; }
    }

    // Data

    public interface IKMatrixElementData
    {
        IDataAccessor<string> Id { get; }

        IDataAccessor<string> ShortName { get; }
    }

    public interface IKMatrixRootData : IKMatrixElementData
    {
        IDataAccessor<bool?> ECUNetworkFileIsPDUBased { get; }
    }

    public interface IKMatrixClusterData : IKMatrixElementData
    {
        IDataAccessor<int?> GdCycle { get; }
    }

    public interface IKMatrixChannelData : IKMatrixElementData
    {
        IDataAccessor<char?> FlexRayChannelName { get; }
    }

    public interface IKMatrixECUData : IKMatrixElementData
    {
    }

    public interface IKMatrixFrameData : IKMatrixElementData
    {
        IDataAccessor<string> FibexId { get; }

        IDataAccessor<int?> SlotId { get; }

        IDataAccessor<int?> BaseCycle { get; }

        IDataAccessor<int?> CycleRepetition { get; }

        IDataAccessor<int?> PayloadLength { get; }

        IDataAccessor<bool?> IsSyncFrame { get; }

        IDataAccessor<bool?> IsStartUpFrame { get; }

        IDataAccessor<EFrameTriggeringType?> FrameTriggeringType { get; }

        IDataAccessor<EFrameContentType?> FrameContentType { get; }
    }

    public interface IKMatrixSubFrameData : IKMatrixElementData
    {
        IDataAccessor<string> FibexId { get; }

        IDataAccessor<int?> SwitchCode { get; }

        IDataAccessor<EFrameTriggeringType?> FrameTriggeringType { get; }
    }

    public interface IKMatrixSignalInstanceData : IKMatrixElementData
    {
        IDataAccessor<short?> UpdateBitPosition { get; }
    }

    public interface IKMatrixCodingData : IKMatrixElementData
    {
        IDataAccessor<ECodedToPhysConversionType?> CodedToPhysConversionType { get; }

        IDataAccessor<string> N0 { get; }

        IDataAccessor<string> N1 { get; }

        IDataAccessor<string> UnitDisplayName { get; }

        IDataAccessor<EDataTypes?> CodedDataType { get; }

        IDataAccessor<EDataTypes?> PhysicalDataType { get; }

        IDataAccessor<bool?> IsPhysicalDataTypeUsable { get; }
    }

    public interface IKMatrixTransmissionModeTimingData : IKMatrixElementData
    {
        IDataAccessor<uint?> TransmissionMode { get; }
    }

    public interface IKMatrixCyclicControlledTimingData : IKMatrixElementData
    {
        IDataAccessor<double?> RepeatingTimeRangeValue { get; }

        IDataAccessor<double?> RepeatingTimeRangeMinValue { get; }

        IDataAccessor<double?> RepeatingTimeRangeMaxValue { get; }
    }

    public interface IKMatrixEventControlledTimingData : IKMatrixElementData
    {
        IDataAccessor<double?> DebounceTimeRangeValue { get; }

        IDataAccessor<double?> DebounceTimeRangeMinValue { get; }

        IDataAccessor<double?> DebounceTimeRangeMaxValue { get; }
    }

    // Relations

    public interface IKMatrixECURelations
    {
        IRelationAccessor IsParentOfKMatrixOutPort { get; }
    }

    public interface IKMatrixCommunicationControllerRelations
    {
        IRelationAccessor IsChildOfKMatrixChannel { get; }
    }

    public interface IKMatrixAbstractPortRelations
    {
        IRelationAccessor IsChildOfKMatrixECU { get; }

        IRelationAccessor IsChildOfKMatrixChannel { get; }

        IRelationAccessor IsChildOfKMatrixCommunicationController { get; }

        IRelationAccessor IsParentOfKMatrixFrame { get; }
    }

    public interface IKMatrixOutPortRelations : IKMatrixAbstractPortRelations
    {
    }

    public interface IKMatrixFrameRelations
    {
        IRelationAccessor IsChildOfKMatrixOutPort { get; }

        IRelationAccessor IsParentOfKMatrixFrameMultiplexer { get; }

        IRelationAccessor IsParentOfKMatrixTransmissionModeDeclaration { get; }
    }

    public interface IKMatrixFrameMultiplexerRelations
    {
        IRelationAccessor IsParentOfKMatrixSubFrame { get; }
    }

    public interface IKMatrixSubFrameRelations
    {
        IRelationAccessor IsParentOfKMatrixSignalInstance { get; }
    }

    public interface IKMatrixSignalRelations
    {
        IRelationAccessor IsParentOfKMatrixCoding { get; }
    }

    public interface IKMatrixSignalInstanceRelations
    {
        IRelationAccessor IsChildOfKMatrixFrame { get; }

        IRelationAccessor IsChildOfKMatrixSubFrame { get; }

        IRelationAccessor IsChildOfKMatrixSignal { get; }
    }

    public interface IKMatrixTransmissionModeDeclarationRelations
    {
        IRelationAccessor IsParentOfKMatrixTransmissionModeTiming { get; }
    }

    public interface IKMatrixTransmissionModeTimingRelations
    {
        IRelationAccessor IsParentOfKMatrixCyclicControlledTiming { get; }

        IRelationAccessor IsParentOfKMatrixEventControlledTiming { get; }
    }
}
