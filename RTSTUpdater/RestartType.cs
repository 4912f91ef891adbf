/*
 * Restart kinds, numbered from one: NoRestart 1 through PluginRestart 5.
 */
namespace FenviDex
{
    public enum RestartType : int
    {
        NoRestart = 1,
        ComponentRestart,
        DxRestart,
        ProgramRestart,
        PluginRestart,
    }
}
