// Stand-in of the host: the enumerations of the host's FlexRay data model.
namespace torneTec.FlexRayMM.FlexRayDataModel.Interfaces
{
    public enum EFrameTriggeringType
    {
        Undefined,
        None,
        None_Event,
        NoTriggered,
        Static,
        Cyclic,
        Fifo,
        Hybrid,
        ValueChangeCyclic,
        ValueRepetitionCyclic,
        UserDefined_1,
        UserDefined_2,
        UserDefined_3,
        UserDefined_4
    }

    public enum EFrameContentType
    {
        /// <summary>An ordinary data frame.</summary>
        Application,
        NM,
        NmFrame = NM,
        XCPFrame,
        IFrameHandlerTransmitFrame,
        UnmanagedFrame
    }

    public enum EDataTypes
    {
        Coded_UInt8,
        Coded_Int8,
        Coded_UInt16,
        Coded_Int16,
        Coded_UInt32,
        Coded_Int32,
        Coded_UInt64,
        Coded_Int64,
        Float32,
        Float64,
        ASCII,
        OPAQUE
    }

    public enum ECodedToPhysConversionType
    {
        Linear,
        /// <summary>A non-linear coding.</summary>
        TextTable
    }

    public enum EPhysicalDataTypeConversionLayer
    {
        Com,
        /// <summary>The conversion is not done in COM.</summary>
        Model
    }

    public enum EDataTypeTypes
    {
        Coded,
        Physical
    }
}
