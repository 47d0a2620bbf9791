/*
 * Lists three structure kinds with explicit values 0, 1 and 2.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal enum ESignalCStructureType
    {
        TXManipulationData = 0,
        TXManipulationControl = 1,
        TXRXData = 2
    }
}
