/*
 * Runs a shop purchase popup. Init takes the commodity config from data[0] and derives the largest
 * buyable quantity from gold and stock, then draws the UI. The slider and the min and max buttons
 * all set curNum, and each refreshes the count, cost and slider position. Confirm grants the goods
 * by commodity type, updates the stock bookkeeping, deducts price × curNum in coins, asks the shop
 * page to refresh and closes.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using EventType = Framework.EventType;

namespace ProjectCode
{
    public class PageBuy : BaseScriptPopup
    {
        public Text nameText;
        public Text num;
        public Slider slider;
        public Button btnMin;
        public Button btnMax;
        public Button btnConfirm;
        public Text costText;
        public Image itemImage;

        private Fg_commodity commodityCfg;

        /// <summary>
        /// curNum is the chosen quantity and starts at 1; Init sets maxNum from gold and stock.
        /// </summary>
        int curNum = 1;
        int maxNum;

        protected override void OnEnable()
        {
            base.OnEnable();

            slider.onValueChanged.AddListener(OnListenerSlider);
            btnMin.onClick.AddListener(OnClickBtnMin);
            btnMax.onClick.AddListener(OnClickBtnMax);
            btnConfirm.onClick.AddListener(OnClickBtnConfirm);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            slider.onValueChanged.RemoveListener(OnListenerSlider);
            btnMin.onClick.RemoveListener(OnClickBtnMin);
            btnMax.onClick.RemoveListener(OnClickBtnMax);
            btnConfirm.onClick.RemoveListener(OnClickBtnConfirm);
        }

        void OnListenerSlider(float value)
        {
            // Maps slider 0..1 onto 1..maxNum; e.g. maxNum 5 and value 0.6 give floor(3.4) = 3.
            // The slider then snaps to (3 - 1) / 4 = 0.5. That fires this listener again, which
            // gets 3 again and sets the same value, so the recursion stops.
            curNum = Mathf.FloorToInt(value * (maxNum - 1) + 1); // 向下浮点数转换成整形
            num.text = curNum.ToString();
            costText.text = (commodityCfg.price * curNum).ToString();
            // With maxNum 1 or less the slider is pinned at 0, which avoids dividing by zero.
            if (maxNum > 1)
            {
                slider.value = (float)(curNum - 1) / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }

        void OnClickBtnMin()
        {
            curNum = 1;
            num.text = curNum.ToString();
            costText.text = (commodityCfg.price * curNum).ToString();
            if (maxNum > 1)
            {
                slider.value = (float)(curNum - 1) / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }

        void OnClickBtnMax()
        {
            curNum = maxNum;
            num.text = curNum.ToString();
            costText.text = (commodityCfg.price * curNum).ToString();
            if (maxNum > 1)
            {
                slider.value = (float)(curNum - 1) / (maxNum - 1);
            }
            else
            {
                slider.value = 0;
            }
        }

        void OnClickBtnConfirm()
        {
            // type picks the grant: 1 adds bait and announces the bait count change, 2 adds an
            // item, 3 adds a decor without a quantity, and 4 changes tank decor holdings by
            // curNum.
            if(commodityCfg.type == 1)
            {
                Main.model.backPackModel.AddBait(commodityCfg.item_id, curNum);
                Main.evtMgr.Send(EventType.OnBaitNumChange); // 发送鱼饵数量变化事件
            }
            else if(commodityCfg.type == 2)
            {
                Main.model.backPackModel.AddItem(commodityCfg.item_id, curNum);
            }
            else if(commodityCfg.type == 3)
            {
                Main.model.backPackModel.AddCatDec(commodityCfg.item_id);
            }else if(commodityCfg.type == 4){
                Main.model.backPackModel.ChangeTankDecorHold(commodityCfg.item_id, curNum);
            }

            //扣除本次购买数量
            if (commodityCfg.stock == 0)
            {
                // Stock 0 is a one-off purchase, so the commodity id goes into banRefreshItem. A
                // positive stock is tracked in propShopStock, seeded from the config stock on
                // first purchase; e.g. stock 10 with curNum 3 leaves 7. A negative stock tracks
                // nothing.
                Main.model.backPackModel.banRefreshItem.Add(commodityCfg.id);
            }
            else if (commodityCfg.stock > 0)
            {
                if (Main.model.backPackModel.propShopStock.TryGetValue(commodityCfg.id, out int outValue))
                {
                    Main.model.backPackModel.propShopStock[commodityCfg.id] -= curNum;
                }
                else
                {
                    Main.model.backPackModel.propShopStock[commodityCfg.id] = commodityCfg.stock - curNum;
                }
            }

            // Commodity 5033 additionally sends OnAutoPurchasingOff.
            if(commodityCfg.id == 5033)
            {
                Main.evtMgr.Send(EventType.OnAutoPurchasingOff);
            }

            // Coins are deducted as price × curNum after the goods are granted; then the shop page
            // is told to refresh and the popup closes.
            Main.model.backPackModel.AddCoin(-commodityCfg.price * curNum, true);
            Main.evtMgr.Send(EventType.OnRefreshPageShop); // 发送更新商店页面事件
            OnClickClose();
        }

        public override void Init(object[] data)
        {
            base.Init(data);
            commodityCfg = data[0] as Fg_commodity;

            // A negative stock caps the quantity only by what gold affords, and stock 0 allows
            // exactly one.
            if(commodityCfg.stock < 0)
            {
                maxNum = Mathf.FloorToInt(Main.model.backPackModel.goldCoin / commodityCfg.price);
            }else if(commodityCfg.stock == 0)
            {
                maxNum = 1;
            }else
            {
                // A positive stock takes the smaller of what gold affords and the remaining stock,
                // falling back to the config stock when nothing is recorded yet; e.g. 100 gold,
                // price 30 and 2 left give min(3, 2) = 2.
                maxNum = Mathf.FloorToInt(Main.model.backPackModel.goldCoin / commodityCfg.price);

                if(!Main.model.backPackModel.propShopStock.TryGetValue(commodityCfg.id, out int outValue))
                {
                    outValue = commodityCfg.stock;
                }

                if(maxNum > outValue)
                {
                    maxNum = outValue;
                }
            }

            SetUI();
        }

        void SetUI()
        {
            // 设置道具名称
            nameText.text = Main.config.Fg_language.GetLanguageText(commodityCfg.name);
            num.text = curNum.ToString();
            costText.text = (commodityCfg.price * curNum).ToString();
            string url;
            // Type 4 goods load their picture from the fish image folder and all others from the
            // item folder, both named by item_id.
            if(commodityCfg.type == 4)
            {
                url = "Assets/Images/Fishs/fish_" + commodityCfg.item_id.ToString() + ".png";
            }else{
                url = "Assets/Images/Items/item_" + commodityCfg.item_id.ToString() + ".png";
            }
            Main.utils.SetImage(itemImage, url, false);

            // Places the slider to match curNum, using the same mapping as the slider listener.
            if (maxNum > 1)
            {
                slider.value = (float)(curNum - 1) / (maxNum - 1);
            }        
            else
            {
                slider.value = 0;
            }
        }
    }
}
