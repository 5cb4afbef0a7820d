/*
 * Reports whether Windows started in either fail-safe boot mode, with or without networking, as
 * read through Windows Forms.
 */
using System.Windows.Forms;
using Application = System.Windows.Application;

namespace AntiRansomware.Model
{
    public static class WindowsStartMode
    {
        public static bool IsInWindowsSafeMode => System.Windows.Forms.SystemInformation.BootMode == System.Windows.Forms.BootMode.FailSafeWithNetwork || System.Windows.Forms.SystemInformation.BootMode == System.Windows.Forms.BootMode.FailSafe;
    }
}
