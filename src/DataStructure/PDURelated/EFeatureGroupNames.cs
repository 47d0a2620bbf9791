/*
 * Names seven feature groups with implicit values 0 to 6 in declaration order. Each Description
 * holds the spaced display text, for example CRCData carries "CRC Data".
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    using System.ComponentModel;

    internal enum EFeatureGroupNames
    {
        [Description("Enable")]
        Enable,

        [Description("Trigger")]
        Trigger,

        [Description("CRC Data")]
        CRCData,

        [Description("Update Bit")]
        UpdateBit,

        [Description("Status")]
        Status,

        [Description("Raw Data")]
        RawData,

        [Description("Transmission Mode")]
        TransmissionMode
    }
}
