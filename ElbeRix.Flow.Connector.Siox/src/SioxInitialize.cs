/*
 * Wraps native Siox calls that open a serial or network bus and close a bus handle.
 */
namespace ElbeRix.Flow.Connector.Siox
{
    public static class SioxInitialize
    {
        public static int InitSioxBus(string PortId, int Baudrate, int BusH)
        {
            // A positive BusH is closed before a new bus handle is requested.
            if (BusH > 0)
            {
                SXWIN32.ExitSioxBus(BusH);
            }
            return SXWIN32.InitSioxBus(PortId, Baudrate);
        }

        public static int InitSioxNet(string aIP, int aPort, int aNetTimeout, string aComPort, int aBaudrate)
        {
            // Any positive driver result becomes 1, and anything else becomes 0.
            return SXWIN32.InitSioxNet(aIP, aPort, aNetTimeout, aComPort, aBaudrate) > 0 ? 1 : 0;
        }

        public static void ExitSioxBus(int BusH)
        {
            SXWIN32.ExitSioxBus(BusH);
        }
    }
}
