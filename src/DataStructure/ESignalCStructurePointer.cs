/*
 * Lists fourteen structure members with explicit values 0 to 13. Each Description attribute holds
 * a camel-case spelling that can differ from the member name. For example, Phys_value carries
 * "PhysValue" and Rx_update_bit_value carries "UpdateBitValue". Code reading the text should use
 * the attribute, not the member name.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System.ComponentModel;

    internal enum ESignalCStructurePointer
    {
        [Description("Status")]
        Status = 0,

        [Description("Value")]
        Value = 1,

        [Description("PhysValue")]
        Phys_value = 2,

        [Description("TxSlValue")]
        Tx_sl_value = 3,

        [Description("TxSlPhysValue")]
        Tx_sl_phys_value = 4,

        [Description("UpdateBitValue")]
        Rx_update_bit_value = 5,

        [Description("ConstantValue")]
        Constant_value = 6,

        [Description("DynamicValue")]
        Dynamic_value = 7,

        [Description("ConstantStatus")]
        Constant_status = 8,

        [Description("DynamicStatus")]
        Dynamic_status = 9,

        [Description("AcValue")]
        Ac_value = 10,

        [Description("AcOffset")]
        Ac_offset = 11,

        [Description("AcStartValue")]
        Ac_start_value = 12,

        [Description("AcStopValue")]
        Ac_stop_value = 13,
    }
}
