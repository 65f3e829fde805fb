namespace Page.Homepage
{
    // the namespace AutoPurchasingSetting and AutoSellingSetting name in a using
}
