/*
 * Readonly prefab asset paths, reached through an instance. Each string is passed as an address to
 * the asset and pool managers, and PopManager also uses it as the dictionary key and as the
 * instance name. Matching is by exact string, so any edit changes the identity of an open popup or
 * queued tip, and it must still resolve to an asset.
 */
namespace Framework
{
    public class PrefabPaths
    {
          public readonly  string Cat = "Assets/Prefabs/Cat.prefab";
        public readonly string Bait = "Assets/Prefabs/Fish/Bait.prefab";
        public readonly string Fish = "Assets/Prefabs/Fish/Fish.prefab";
        public readonly string FishGift = "Assets/Prefabs/Fish/FishGift.prefab";
        public readonly string PageGuide = "Assets/Prefabs/GuidePage/PageGuide.prefab";
        public readonly string MiniGameZone = "Assets/Prefabs/Pages/MiniGameZone.prefab";
        public readonly string PageBuy = "Assets/Prefabs/Pages/PageBuy.prefab";
        public readonly string PageCataLog = "Assets/Prefabs/Pages/PageCataLog.prefab";
        public readonly string PageCommit = "Assets/Prefabs/Pages/PageCommit.prefab";
        public readonly string PageFishBasket = "Assets/Prefabs/Pages/PageFishBasket.prefab";
        public readonly string PagefishTank = "Assets/Prefabs/Pages/PagefishTank.prefab";
        public readonly string PageMap = "Assets/Prefabs/Pages/PageMap.prefab";
        public readonly string PageNote = "Assets/Prefabs/Pages/PageNote.prefab";
        public readonly string PageSetting = "Assets/Prefabs/Pages/PageSetting.prefab";
        public readonly string PageShop = "Assets/Prefabs/Pages/PageShop.prefab";
        public readonly string PageToolBox = "Assets/Prefabs/Pages/PageToolBox.prefab";
        public readonly string PageUpgrade = "Assets/Prefabs/Pages/PageUpgrade.prefab";
        public readonly string PageWishlist = "Assets/Prefabs/Pages/PageWishlist.prefab";
        public readonly string PageUseItem = "Assets/Prefabs/Pages/PageUseItem.prefab";
        public readonly string SettingConfirm = "Assets/Prefabs/Pages/SettingConfirm.prefab";
        public readonly string AutoSellingSetting = "Assets/Prefabs/Pages/AutoSellingSetting.prefab";
        public readonly string AutoPurchasingSetting = "Assets/Prefabs/Pages/AutoPurchasingSetting.prefab";
        public readonly string Tank = "Assets/Prefabs/Pages/Tank.prefab";
        public readonly string Spot_2000 = "Assets/Prefabs/Spot/Spot_2000.prefab";
        public readonly string Spot_2001 = "Assets/Prefabs/Spot/Spot_2001.prefab";
        public readonly string Spot_2002 = "Assets/Prefabs/Spot/Spot_2002.prefab";
        /// <summary>
        /// PopManager.CloseAllDialog returns every queued instance of this tip and of
        /// DialogBoxChoice to the pool in one call.
        /// </summary>
        public readonly string DialogBox = "Assets/Prefabs/Tips/DialogBox.prefab";
        public readonly string DialogBoxChoice = "Assets/Prefabs/Tips/DialogBoxChoice.prefab";
        /// <summary>
        /// Skipped by OpenTip when the player has turned tips off, the same as UnlockFishTips.
        /// </summary>
        public readonly string FishTips = "Assets/Prefabs/Tips/FishTips.prefab";
        public readonly string ItemTips = "Assets/Prefabs/Tips/ItemTips.prefab";
        public readonly string MoneyAdded = "Assets/Prefabs/Tips/MoneyAdded.prefab";
        /// <summary>
        /// The only tip path that keeps the black backdrop on by itself; PopManager checks its
        /// queue in every open and close.
        /// </summary>
        public readonly string UnlockFishTips = "Assets/Prefabs/Tips/UnlockFishTips.prefab";
        public readonly string AwardAni = "Assets/Prefabs/Tips/AwardAni.prefab";
    }
}
