/*
 * One monitor's screen rectangle with primary and current flags.
 */
namespace Framework
{
    public class MonitorInfoSet
    {
        public ScreenRect MonitorRect;
        public bool IsPrimary;
        public bool IsCurrent;
    }
}
