/*
 * Three configuration kinds: Receiving 0, Sending 1, Monitoring 2.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator
{
    internal enum EConfigType
    {
        Receiving = 0,
        Sending = 1,
        Monitoring = 2
    }
}
