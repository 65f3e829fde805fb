namespace Schedulers
{
    // the namespace UnlockFishTips names in a using
}
