using System.Collections.Generic;
using Example;
using Framework;
using ProjectCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests : GameTest
    {
        [Fact]
        public void ShopSellsBaitPropsAndDecorationsForGold()
        {
            EnterGameAfterGuide();
            RegisterPages();
            BackPackModel bag = Main.model.backPackModel;
            bag.AddCoin(10000, false);
            int capacity = Main.model.playerModel.basketCapacity;
            PageShop shop = OpenShop();

            Assert.NotNull(Row(shop.baitContent, "L_3002"));
            Assert.Equal("200", Row(shop.baitContent, "L_3003").Find("Text (Legacy) (3)").GetComponent<Text>().text);
            Assert.Null(Row(shop.baitContent, "L_3004"));
            Transform locked = Row(shop.propContent, "L_6002");
            Assert.Equal(Text("L_990508"), locked.Find("price/Text (Legacy) (2)").GetComponent<Text>().text);
            Assert.False(locked.GetComponent<Button>().interactable);

            Buy(Row(shop.baitContent, "L_3003"), buy => buy.slider.value = 0.5f);
            Assert.Equal(100, bag.baitHold[3003]);
            Assert.Equal("100", Row(shop.baitContent, "L_3003").Find("Text (Legacy) (3)").GetComponent<Text>().text);

            Buy(Row(shop.propContent, "L_6001"), buy => buy.btnMax.onClick.Invoke());
            Assert.Equal(capacity + 20, Main.model.playerModel.basketCapacity);
            Transform soldOut = Row(shop.propContent, "L_6001");
            Assert.True(soldOut.Find("SoldOut").gameObject.activeSelf);
            Assert.False(soldOut.GetComponent<Button>().interactable);

            shop.btnDec.onClick.Invoke();
            Buy(Row(shop.catDecContent, "L_7001"), null);
            Assert.Contains(7001, bag.catDecHold);
            Assert.True(Row(shop.catDecContent, "L_7001").Find("SoldOut").gameObject.activeSelf);
            Buy(Row(shop.tankDecContent, "L_7202"), null);
            Assert.Contains(7202, bag.tankDecHold.wallHold);

            Fg_commodity random = bag.GetCurrentRandomDecor()[0];
            Buy(Row(shop.tankDecContent, random.name), buy => buy.btnMax.onClick.Invoke());
            Assert.Equal(3, bag.tankDecHold.itemHold[random.item_id]);
            Assert.Equal(0, bag.propShopStock[random.id]);
            Assert.Equal(10000 - 400 - 1600 - 1200 - 800 - 3 * random.price, bag.goldCoin);
        }

        // Clicks a row, lets PageBuy open, sets the amount and confirms.
        private static void Buy(Transform row, System.Action<PageBuy> amount)
        {
            row.GetComponent<Button>().onClick.Invoke();
            PlayerHost.Step(1f / 60f, 2);
            PageBuy buy = Page<PageBuy>();
            amount?.Invoke(buy);
            buy.btnConfirm.onClick.Invoke();
            PlayerHost.Step();
        }

        private static PageShop OpenShop()
        {
            Main.popMgr.OpenPopup(Main.prefabPaths.PageShop, null);
            PlayerHost.Step(1f / 60f, 2);
            return Page<PageShop>();
        }

        private static T Page<T>() where T : Component
        {
            return GameObject.FindGameObjectWithTag("pageLayer").GetComponentInChildren<T>();
        }

        private static string Text(string key)
        {
            return Main.config.Fg_language.GetLanguageText(key);
        }

        // The shown row of the commodity with that name key, or null.
        private static Transform Row(Transform content, string nameKey)
        {
            for (int i = 1; i < content.childCount; i++)
            {
                Transform row = content.GetChild(i);
                if (row.gameObject.activeSelf && row.Find("Text (Legacy) (4)").GetComponent<Text>().text == Text(nameKey))
                {
                    return row;
                }
            }
            return null;
        }

        private static void RegisterPages()
        {
            PageShop shop = PlayerHost.Make<PageShop>("PageShop", null, false);
            shop.btnItem.gameObject.AddComponent<Image>();
            shop.btnDec.gameObject.AddComponent<Image>();
            GameObject tips = PlayerHost.Child(shop.gameObject, "ItemTips", typeof(ContentSizeFitter));
            PlayerHost.Fill(tips.AddComponent<ItemTips>());
            tips.SetActive(false);
            foreach (Transform content in new[] { shop.baitContent, shop.propContent, shop.catDecContent, shop.tankDecContent })
            {
                GameObject row = PlayerHost.Child(content.gameObject, "item", typeof(Button), typeof(Animator), typeof(ItemTipsBtn));
                PlayerHost.Child(row, "Text (Legacy) (4)", typeof(Text));
                PlayerHost.Child(row, "Text (Legacy) (3)", typeof(Text));
                PlayerHost.Child(row, "price/Text (Legacy) (2)", typeof(Text));
                PlayerHost.Child(row, "price/icon");
                PlayerHost.Child(row, "fish", typeof(Image));
                PlayerHost.Child(row, "SoldOut");
                row.GetComponent<ItemTipsBtn>().showTips = tips;
                row.SetActive(false);
            }
            Scenes.Prefab(Main.prefabPaths.PageShop, shop);
            Scenes.Prefab(Main.prefabPaths.PageBuy, PlayerHost.Make<PageBuy>("PageBuy", null, false));
            ProjectCode.AutoPurchasingSetting auto = PlayerHost.Make<ProjectCode.AutoPurchasingSetting>("AutoPurchasingSetting", null, false);
            auto.btnTurnOn.gameObject.AddComponent<Animation>();
            auto.btnTurnOff.gameObject.AddComponent<Animation>();
            Scenes.Prefab(Main.prefabPaths.AutoPurchasingSetting, auto);
        }
    }
}
