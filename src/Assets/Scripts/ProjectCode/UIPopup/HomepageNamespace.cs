namespace Page.Homepage
{
    // the namespace AutoPurchasingSetting and AutoSellingSetting name in a using; nothing in it is used
    internal static class HomepageNamespace
    {
    }
}
