/*
 * Holds one structure kind, PDU_RX_CStruct, with implicit value 0.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    internal enum EPDUCStructureTypes
    {
        PDU_RX_CStruct
    }
}
