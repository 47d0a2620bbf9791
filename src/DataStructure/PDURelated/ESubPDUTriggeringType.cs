/*
 * Three sub-PDU triggering kinds with implicit values 0, 1 and 2.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    internal enum ESubPDUTriggeringType
    {
        CYCLIC_SUB_PDU,

        EVENT_SUB_PDU,

        CYCLIC_OR_EVENT_SUB_PDU
    }
}
