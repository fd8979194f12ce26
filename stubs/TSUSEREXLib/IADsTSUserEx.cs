// Stand-in for TSUSEREXLib.IADsTSUserEx, the Terminal Services ADSI extension of Windows (tsuserex.dll).
// Off Windows no directory object implements it, so the casts in the AD connector fail and are skipped.
using System.Runtime.InteropServices;

namespace TSUSEREXLib
{
    [ComImport, Guid("C4930E79-2989-4462-8A60-2FCF2F2955EF"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IADsTSUserEx
    {
        string TerminalServicesProfilePath { get; set; }
        string TerminalServicesHomeDirectory { get; set; }
        string TerminalServicesHomeDrive { get; set; }
        int AllowLogon { get; set; }
        int EnableRemoteControl { get; set; }
        int MaxDisconnectionTime { get; set; }
        int MaxConnectionTime { get; set; }
        int MaxIdleTime { get; set; }
        int ReconnectionAction { get; set; }
        int BrokenConnectionAction { get; set; }
        int ConnectClientDrivesAtLogon { get; set; }
        int ConnectClientPrintersAtLogon { get; set; }
        int DefaultToMainPrinter { get; set; }
        string TerminalServicesWorkDirectory { get; set; }
        string TerminalServicesInitialProgram { get; set; }
    }
}
