// Stand-in for the Win32 MONITORENUMPROC callback (Windows user32) that EnumDisplayMonitors calls for each monitor.
using System;

namespace Windows
{
    public delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);
}
