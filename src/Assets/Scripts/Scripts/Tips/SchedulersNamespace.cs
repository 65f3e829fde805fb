namespace Schedulers
{
    // the namespace UnlockFishTips names in a using; nothing in it is used
    internal static class SchedulersNamespace
    {
    }
}
