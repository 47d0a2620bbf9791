/*
 * Channel names A, B and AB with explicit values 0, 1 and 2.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator
{
    internal enum EChName
    {
        A = 0,
        B = 1,
        AB = 2
    }
}
