/*
 * Drives a catalog popup with four tabs (fish by spot, treasures, miracle fish and friends) that
 * share one page label and one pair of left/right page buttons. A tab handler restyles the chosen
 * tab button, shows that tab's panel, sets curPage and maxPage, and calls the matching Show
 * method. The page buttons step curPage with wrap-around and redraw whichever tab curSelectBtn
 * points at. List panels reuse child objects under their content transform, with child 0 kept
 * hidden as a template to clone when more slots are needed. Each entry is drawn in one of a few
 * states depending on whether, and with what value, its id appears in the player's collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
	public class PageCataLog : BaseScriptPopup
	{
		/// <summary>
		/// Tip button in the header; the fish and miracle tabs show it with their own language
		/// texts, while the treasure and friend tabs hide it.
		/// </summary>
		public ItemTipsBtn help;

		public Button btnFishCatalog;

		public Button btnTreasureCatalog;

		public Button btnMiracleCatalog;

		public Button btnFriendCatalog;

		public Transform spotTitle;

		public Transform spotContent;

		public GameObject fishCatalogObject;

		public Transform treasureTitle;

		public Transform treasureContent;

		public GameObject treasureCatalogObject;

		public Transform miracleTitle;

		public Transform miracleContent;

		public GameObject miracleCatalogObject;

		public Transform friendTitle;

		public Transform friendContent;

		public GameObject friendCatalogObject;

		public Text pageText;

		public Button btnLeftPage;

		public Button btnRightPage;

		/// <summary>
		/// Tab button backgrounds for the selected and unselected states, swapped by the tab
		/// handlers.
		/// </summary>
		[Header("Assets")]
		public Sprite selectBG;

		public Sprite noSelectBg;

		/// <summary>
		/// Rarity frame materials indexed by rarity minus one, so the list needs at least as many
		/// entries as the highest rare value used by fish and treasures.
		/// </summary>
		public List<Material> Materials;

		/// <summary>
		/// Material applied to fish and treasure images that are not yet collected, together with a
		/// rarity-based dark colour.
		/// </summary>
		public Material mat;

		/// <summary>
		/// Stamp sound for newly earned badges; it is started only when not already playing, so
		/// several new badges on one page give one sound.
		/// </summary>
		public AudioSource stampAudio;

		/// <summary>
		/// Transform of the tab button now selected; the page buttons compare it against each tab
		/// button to pick which catalog to redraw.
		/// </summary>
		private Transform curSelectBtn;

		/// <summary>
		/// Slot most recently taken from or cloned into a content list; it is a field, so each Show
		/// method overwrites it as it walks the entries.
		/// </summary>
		private Transform item;

		/// <summary>
		/// One-based page index shared by every tab; each tab handler resets it before its first
		/// draw.
		/// </summary>
		private int curPage;

		private int maxPage;

		/// <summary>
		/// Treasure entries that can be shown, filled once by InitializeTreasureList and paged 18
		/// at a time.
		/// </summary>
		private List<Fg_fish> treasureList = new List<Fg_fish>();

		protected override void Start()
		{
			// The first child of each list content is the template for cloning; hiding it keeps
			// the template itself off screen, so real entries start at child index 1.
			base.Start();
			((Component)spotContent.GetChild(0)).gameObject.SetActive(false);
			((Component)treasureContent.GetChild(0)).gameObject.SetActive(false);
			((Component)miracleContent.GetChild(0)).gameObject.SetActive(false);
			// The treasure list has to be built before any treasure tab click, since that handler
			// derives maxPage from its count.
			InitializeTreasureList();
			// Opens on the fish tab, which also gives curSelectBtn its first value.
			OnClickBtnFishCatalog();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Listeners are added on enable and removed in OnDisable with the same method groups,
			// so hiding and showing the popup again does not stack duplicate handlers.
			btnFishCatalog.onClick.AddListener(OnClickBtnFishCatalog);
			btnTreasureCatalog.onClick.AddListener(OnClickBtnTreasureCatalog);
			btnFriendCatalog.onClick.AddListener(OnClickBtnFriendCatalog);
			btnMiracleCatalog.onClick.AddListener(OnClickBtnMiracleCatalog);
			btnLeftPage.onClick.AddListener(OnClickBtnLeft);
			btnRightPage.onClick.AddListener(OnClickBtnRight);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnFishCatalog.onClick.RemoveListener(OnClickBtnFishCatalog);
			btnTreasureCatalog.onClick.RemoveListener(OnClickBtnTreasureCatalog);
			btnFriendCatalog.onClick.RemoveListener(OnClickBtnFriendCatalog);
			btnMiracleCatalog.onClick.RemoveListener(OnClickBtnMiracleCatalog);
			btnLeftPage.onClick.RemoveListener(OnClickBtnLeft);
			btnRightPage.onClick.RemoveListener(OnClickBtnRight);
		}

		/// <summary>
		/// Selects the fish tab: resets the previous tab button, highlights this one, opens the
		/// page of the current map and draws it.
		/// </summary>
		private void OnClickBtnFishCatalog()
		{
			// curSelectBtn is null only before the first tab has been chosen; otherwise the old
			// button gets its background back, moves to x 620 and becomes clickable again.
			if (curSelectBtn != null)
			{
				((Component)curSelectBtn).GetComponent<Image>().sprite = noSelectBg;
				((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition = new Vector2(620f, ((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition.y);
				((Behaviour)((Component)curSelectBtn).GetComponent<Button>()).enabled = true;
			}
			((Component)btnFishCatalog).GetComponent<Image>().sprite = selectBG;
			((Component)btnFishCatalog).GetComponent<RectTransform>().anchoredPosition = new Vector2(635f, ((Component)btnFishCatalog).GetComponent<RectTransform>().anchoredPosition.y);
			// The selected button is moved to x 635 and disabled, so clicking the active tab again
			// cannot redraw it.
			curSelectBtn = ((Component)btnFishCatalog).transform;
			((Behaviour)btnFishCatalog).enabled = false;
			fishCatalogObject.SetActive(true);
			treasureCatalogObject.SetActive(false);
			friendCatalogObject.SetActive(false);
			miracleCatalogObject.SetActive(false);
			// Opens on the page of the map the player is on; for example a curMapId of 2003 gives
			// page 3, which ShowFishCataLog maps back to spot key 2003.
			curPage = Main.model.mapModel.curMapId % 1000;
			// Five spot pages, plus a sixth when HasDLC2 returns true.
			maxPage = 5 + (DLCManager.HasDLC2() ? 1 : 0);
			((Component)help).gameObject.SetActive(true);
			help.SetData(Main.config.Fg_language.GetLanguageText("L_990101"), Main.config.Fg_language.GetLanguageText("L_990121"));
			// The page label, spot title, progress bar and fish slots are all refreshed from
			// curPage.
			ShowFishCataLog();
		}

		/// <summary>
		/// Selects the treasure tab, always starting on page 1.
		/// </summary>
		private void OnClickBtnTreasureCatalog()
		{
			if (curSelectBtn != null)
			{
				((Component)curSelectBtn).GetComponent<Image>().sprite = noSelectBg;
				((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition = new Vector2(620f, ((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition.y);
				((Behaviour)((Component)curSelectBtn).GetComponent<Button>()).enabled = true;
			}
			((Component)btnTreasureCatalog).GetComponent<Image>().sprite = selectBG;
			((Component)btnTreasureCatalog).GetComponent<RectTransform>().anchoredPosition = new Vector2(635f, ((Component)btnTreasureCatalog).GetComponent<RectTransform>().anchoredPosition.y);
			curSelectBtn = ((Component)btnTreasureCatalog).transform;
			((Behaviour)btnTreasureCatalog).enabled = false;
			fishCatalogObject.SetActive(false);
			treasureCatalogObject.SetActive(true);
			friendCatalogObject.SetActive(false);
			miracleCatalogObject.SetActive(false);
			curPage = 1;
			// 18 treasures fit on a page; for example 40 entries give CeilToInt(40 / 18f) = 3
			// pages, and an empty list gives 0.
			maxPage = Mathf.CeilToInt((float)treasureList.Count / 18f);
			((Component)help).gameObject.SetActive(false);
			ShowTreasureCatalog();
		}

		/// <summary>
		/// Selects the miracle tab, which is a single page, so the page buttons have no branch for
		/// it and leave it as drawn.
		/// </summary>
		private void OnClickBtnMiracleCatalog()
		{
			if (curSelectBtn != null)
			{
				((Component)curSelectBtn).GetComponent<Image>().sprite = noSelectBg;
				((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition = new Vector2(620f, ((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition.y);
				((Behaviour)((Component)curSelectBtn).GetComponent<Button>()).enabled = true;
			}
			((Component)btnMiracleCatalog).GetComponent<Image>().sprite = selectBG;
			((Component)btnMiracleCatalog).GetComponent<RectTransform>().anchoredPosition = new Vector2(635f, ((Component)btnMiracleCatalog).GetComponent<RectTransform>().anchoredPosition.y);
			curSelectBtn = ((Component)btnMiracleCatalog).transform;
			((Behaviour)btnMiracleCatalog).enabled = false;
			fishCatalogObject.SetActive(false);
			treasureCatalogObject.SetActive(false);
			friendCatalogObject.SetActive(false);
			miracleCatalogObject.SetActive(true);
			curPage = 1;
			maxPage = 1;
			((Component)help).gameObject.SetActive(true);
			help.SetData(Main.config.Fg_language.GetLanguageText("L_990128"), Main.config.Fg_language.GetLanguageText("L_990129"));
			ShowMiracleCataLog();
		}

		/// <summary>
		/// Selects the friend tab, which pages by map in the same way as the fish tab.
		/// </summary>
		private void OnClickBtnFriendCatalog()
		{
			if (curSelectBtn != null)
			{
				((Component)curSelectBtn).GetComponent<Image>().sprite = noSelectBg;
				((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition = new Vector2(620f, ((Component)curSelectBtn).GetComponent<RectTransform>().anchoredPosition.y);
				((Behaviour)((Component)curSelectBtn).GetComponent<Button>()).enabled = true;
			}
			((Component)btnFriendCatalog).GetComponent<Image>().sprite = selectBG;
			((Component)btnFriendCatalog).GetComponent<RectTransform>().anchoredPosition = new Vector2(635f, ((Component)btnFriendCatalog).GetComponent<RectTransform>().anchoredPosition.y);
			curSelectBtn = ((Component)btnFriendCatalog).transform;
			((Behaviour)btnFriendCatalog).enabled = false;
			fishCatalogObject.SetActive(false);
			treasureCatalogObject.SetActive(false);
			friendCatalogObject.SetActive(true);
			miracleCatalogObject.SetActive(false);
			// Same page rule as the fish tab: the current map id modulo 1000 picks the spot page.
			curPage = Main.model.mapModel.curMapId % 1000;
			maxPage = 5 + (DLCManager.HasDLC2() ? 1 : 0);
			((Component)help).gameObject.SetActive(false);
			ShowFriendCataLog();
		}

		/// <summary>
		/// Steps back one page, wrapping from page 1 to maxPage, then redraws the active tab.
		/// </summary>
		private void OnClickBtnLeft()
		{
			if (curPage == 1)
			{
				curPage = maxPage;
			}
			else
			{
				curPage--;
			}
			// Dispatches on the selected tab button; the miracle tab matches no branch, so only
			// the page number changes and nothing is redrawn.
			if (curSelectBtn == ((Component)btnFishCatalog).transform)
			{
				ShowFishCataLog();
			}
			else if (curSelectBtn == ((Component)btnTreasureCatalog).transform)
			{
				ShowTreasureCatalog();
			}
			else if (curSelectBtn == ((Component)btnFriendCatalog).transform)
			{
				ShowFriendCataLog();
			}
		}

		/// <summary>
		/// Steps forward one page, wrapping from maxPage back to 1; this check uses equality, so
		/// curPage has to stay within 1..maxPage for the wrap to happen.
		/// </summary>
		private void OnClickBtnRight()
		{
			if (curPage == maxPage)
			{
				curPage = 1;
			}
			else
			{
				curPage++;
			}
			if (curSelectBtn == ((Component)btnFishCatalog).transform)
			{
				ShowFishCataLog();
			}
			else if (curSelectBtn == ((Component)btnTreasureCatalog).transform)
			{
				ShowTreasureCatalog();
			}
			else if (curSelectBtn == ((Component)btnFriendCatalog).transform)
			{
				ShowFriendCataLog();
			}
		}

		/// <summary>
		/// Draws one spot page: title, completion bar, reward state, DLC marker and the fish slots
		/// whose spot equals the page key.
		/// </summary>
		private void ShowFishCataLog()
		{
			pageText.text = curPage.ToString() + " / " + maxPage;
			List<Fg_fish> list = Main.config.Fg_fish.list;
			// The spot key is the page plus 2000, so page 1 maps to 2001; it is used both as an
			// unlockMap key and as the fish spot value.
			int num = curPage + 2000;
			int num2 = 0;
			// The spot name is read from the language table using the key only once that map is
			// unlocked; otherwise the title stays "???".
			if (Main.model.mapModel.unlockMap.ContainsKey(num))
			{
				((Component)spotTitle.Find("SpotNameLayout/SpotName")).GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_" + num);
			}
			else
			{
				((Component)spotTitle.Find("SpotNameLayout/SpotName")).GetComponent<Text>().text = "???";
			}
			Image component = ((Component)spotTitle.Find("slideBg/slide")).GetComponent<Image>();
			Text component2 = ((Component)spotTitle.Find("slideBg/percentage")).GetComponent<Text>();
			float spotCompletionRate = Common.Instance().GetSpotCompletionRate(num);
			component.fillAmount = spotCompletionRate;
			// The rate is treated as a 0..1 fraction: the bar fill takes it as is and the label
			// scales it, so 0.4567 shows "45.67%".
			component2.text = (spotCompletionRate * 100f).ToString("F2") + "%";
			// The gift shows as collected only when the spot is at least 99.9% complete (a small
			// tolerance for float rounding), its key is in rewardAlreadyCheck, and it is not the
			// reward still waiting to be collected.
			if (spotCompletionRate >= 0.999f && Main.model.backPackModel.businessmanInfo.rewardAlreadyCheck.Contains(num) && Main.model.backPackModel.businessmanInfo.rewardToBeCollected != num)
			{
				((Component)spotTitle.Find("slideBg/gift/gift")).gameObject.SetActive(false);
				((Component)spotTitle.Find("slideBg/gift/collected")).gameObject.SetActive(true);
			}
			else
			{
				((Component)spotTitle.Find("slideBg/gift/gift")).gameObject.SetActive(true);
				((Component)spotTitle.Find("slideBg/gift/collected")).gameObject.SetActive(false);
			}
			// Spot key 2006 is the only page with the DLC icon turned on.
			if (num == 2006)
			{
				((Component)spotTitle.Find("SpotNameLayout/DLCIcon")).gameObject.SetActive(true);
			}
			else
			{
				((Component)spotTitle.Find("SpotNameLayout/DLCIcon")).gameObject.SetActive(false);
			}
			// Walks the fish config in list order; only entries with a spot equal to the current
			// key and hidden not equal to 1 take a slot.
			for (int i = 0; i < list.Count; i++)
			{
				// Stops at the first id of 13000 or above, which relies on the config list being
				// sorted by id so that all spot fish come first.
				if (list[i].id >= 13000)
				{
					break;
				}
				if (list[i].hidden != 1 && list[i].spot == num)
				{
					// Slot n lives at child n + 1; once n + 1 reaches childCount the template is
					// cloned. With 5 children (template plus 4), n = 4 gives 4 > 3 and a new clone
					// is made.
					if (num2 > spotContent.childCount - 2)
					{
						item = UnityEngine.Object.Instantiate(spotContent.GetChild(0), spotContent);
						((Component)item).gameObject.SetActive(true);
					}
					else
					{
						item = spotContent.GetChild(num2 + 1);
						((Component)item).gameObject.SetActive(true);
					}
					// The slot is reactivated before it is filled, since a previous page may have
					// hidden it.
					SetFishItem(item, list[i]);
					num2++;
				}
			}
			// Starting after the last used child, every leftover slot from a longer earlier page
			// is hidden; children are never destroyed, so the pool only grows.
			for (int j = num2 + 1; j < spotContent.childCount; j++)
			{
				((Component)spotContent.GetChild(j)).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Fills one fish slot in one of three states: collected with a value, present in the
		/// collection with a null value, or absent.
		/// </summary>
		private void SetFishItem(Transform item, object data)
		{
			Fg_fish fg_fish = data as Fg_fish;
			Image component = ((Component)item.Find("Rarity")).GetComponent<Image>();
			// A rare of 0 is treated as 1, so the quality image and the Materials index (rare - 1)
			// never go below index 0.
			int num = ((fg_fish.rare == 0) ? 1 : fg_fish.rare);
			string path = "Assets/Images/Quality/bgQuality_" + num + ".png";
			Main.utils.SetImage(component, path);
			component.material = Materials[num - 1];
			Image fishImage = ((Component)item.Find("fish")).GetComponent<Image>();
			Image glitterImage = ((Component)item.Find("fish_glitter")).GetComponent<Image>();
			Text component2 = ((Component)item.Find("name")).GetComponent<Text>();
			Button component3 = ((Component)item).GetComponent<Button>();
			// Slots are reused across pages, so any flip listener added for an earlier fish is
			// removed before this fish's state decides whether to add a new one.
			component3.onClick.RemoveAllListeners();
			GameObject rev = ((Component)item.Find("btnReversal")).gameObject;
			// Collected state: real art in normal colour, the localized name, a full tip, and
			// badge and new marks taken from the stored record.
			if (Main.model.playerModel.collection.TryGetValue(fg_fish.id, out var value) && value != null)
			{
				string path2 = "Assets/Images/Fishs/fish_" + fg_fish.id + ".png";
				// The glitter image path is the fish id followed by the digit 1 before the
				// extension.
				string path3 = "Assets/Images/Fishs/fish_" + fg_fish.id + "1.png";
				Main.utils.SetImage(fishImage, path2);
				Main.utils.SetImage(glitterImage, path3);
				fishImage.material = null;
				fishImage.color = Color.white;
				component2.text = Main.config.Fg_language.GetLanguageText(fg_fish.fish_name);
				component3.onClick.RemoveAllListeners();
				((Component)fishImage).gameObject.SetActive(true);
				((Component)glitterImage).gameObject.SetActive(false);
				// Only fish whose glitter form is unlocked get the flip button; the click plays
				// the slot animation and swaps the two images partway through.
				if (value.glitterUnlocked)
				{
					rev.SetActive(true);
					component3.onClick.AddListener(delegate
					{
						((Component)item).GetComponent<Animation>().Play();
						// The swap waits in a coroutine so that it happens while the flip
						// animation has the slot edge-on rather than at the moment of the click.
						StartCoroutine(CheckItemScaleIE(item, ((Component)fishImage).gameObject, ((Component)glitterImage).gameObject));
					});
				}
				else
				{
					rev.SetActive(false);
				}
				((Component)item).GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(fg_fish.fish_name), Main.config.Fg_language.GetLanguageText(fg_fish.description) + "\n", GetFishCatalogTipText(fg_fish));
				((Selectable)((Component)item).GetComponent<Button>()).interactable = true;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = true;
				// The badge image is picked by how many goals are done, for example 2 completed
				// goals load Badge2.
				Image component4 = ((Component)item.Find("badge")).GetComponent<Image>();
				if (value.goalsCompleted.Count > 0)
				{
					((Component)component4).gameObject.SetActive(true);
					string path4 = "Assets/Images/Score/Badge" + value.goalsCompleted.Count + ".png";
					Main.utils.SetImage(component4, path4);
					if (value.newBadge)
					{
						((Component)component4).GetComponent<Animation>().Play();
						if (!stampAudio.isPlaying)
						{
							stampAudio.Play();
						}
						// Clearing newBadge after the stamp plays means the next redraw shows the
						// badge statically instead of replaying the animation and sound.
						value.newBadge = false;
					}
				}
				else
				{
					((Component)component4).gameObject.SetActive(false);
				}
				// New entries show the New mark and give the record to the DiableNewSign component
				// on the slot.
				if (value.isNew)
				{
					((Component)item.Find("New")).gameObject.SetActive(true);
					((Component)item).GetComponent<DiableNewSign>().SetBtnData(value, DiableNewSign.NewSignDataType.FishCataLogInfo);
				}
				else
				{
					((Component)item.Find("New")).gameObject.SetActive(false);
				}
			}
			else if (Main.model.playerModel.collection.ContainsKey(fg_fish.id) && value == null)
			{
				// Present-with-null state: the real fish art is drawn with the dark material and
				// rarity colour, the name stays "???", and the tip uses the shorter info text
				// without weight or catch count.
				string path5 = "Assets/Images/Fishs/fish_" + fg_fish.id + ".png";
				Main.utils.SetImage(fishImage, path5);
				((Component)fishImage).gameObject.SetActive(true);
				((Component)glitterImage).gameObject.SetActive(false);
				fishImage.material = mat;
				fishImage.color = Common.Instance().GetDarkTextColorByFisnInfo(fg_fish.rare);
				component2.text = "???";
				rev.SetActive(false);
				((Selectable)((Component)item).GetComponent<Button>()).interactable = true;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = true;
				((Component)item).GetComponent<ItemTipsBtn>().SetData("???", Main.config.Fg_language.GetLanguageText("L_990120"), GetFishCatalogInfoTipText(fg_fish));
				((Component)item.Find("New")).gameObject.SetActive(false);
				((Component)item.Find("badge")).gameObject.SetActive(false);
			}
			else
			{
				// Absent state: a generic fish_0 image with the dark material, and the button and
				// tip both disabled so the slot cannot be opened.
				string path6 = "Assets/Images/Fishs/fish_0.png";
				Main.utils.SetImage(fishImage, path6);
				rev.SetActive(false);
				((Component)item.Find("badge")).gameObject.SetActive(false);
				fishImage.material = mat;
				fishImage.color = Common.Instance().GetDarkTextColorByFisnInfo(fg_fish.rare);
				component2.text = "???";
				((Component)fishImage).gameObject.SetActive(true);
				((Component)glitterImage).gameObject.SetActive(false);
				((Selectable)((Component)item).GetComponent<Button>()).interactable = false;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = false;
				((Component)item.Find("New")).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Polls once per frame until the slot's x scale is exactly zero, then toggles the plain
		/// and glitter images; the swap therefore depends on the flip animation passing through a
		/// zero x scale.
		/// </summary>
		private IEnumerator CheckItemScaleIE(Transform item, GameObject fish, GameObject giltterFish)
		{
			while (item.localScale.x != 0f)
			{
				yield return null;
			}
			// Both images are toggled rather than set, so each flip alternates between the plain
			// and glitter art.
			fish.SetActive(!fish.activeSelf);
			giltterFish.SetActive(!giltterFish.activeSelf);
		}

		/// <summary>
		/// Builds the full tip for a collected fish: level, weather, time of day, spot (rarity 6
		/// only), baits, price, best weight and catch count, one line each.
		/// </summary>
		private string GetFishCatalogTipText(Fg_fish fishCfg)
		{
			string text = "";
			text = text + Main.config.Fg_language.GetLanguageText("L_990108") + " ";
			text += fishCfg.level;
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990103") + " ";
			FishCataLogInfo fishCataLogInfo;
			// A first weather code of 0 is treated as "any weather" and replaces the whole list
			// with one text; otherwise codes 1 to 6 each map to a label.
			if (fishCfg.weather_limit[0] == 0)
			{
				text += Main.config.Fg_language.GetLanguageText("L_990119");
			}
			else
			{
				for (int i = 0; i < fishCfg.weather_limit.Length; i++)
				{
					if (fishCfg.weather_limit[i] == 1)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990111");
					}
					else if (fishCfg.weather_limit[i] == 2)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990112");
					}
					else if (fishCfg.weather_limit[i] == 3)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990113");
					}
					else if (fishCfg.weather_limit[i] == 4)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990123");
					}
					else if (fishCfg.weather_limit[i] == 5)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990124");
					}
					else if (fishCfg.weather_limit[i] == 6)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990125");
					}
					// Separators go between entries only, so the codes {1, 3} give the first
					// label, ", ", then the third label; a code outside 1..6 adds no label but
					// still gets its separator.
					if (i != fishCfg.weather_limit.Length - 1)
					{
						text += ", ";
					}
				}
			}
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990104") + " ";
			// Only the first row of time_limit is read, and a leading 0 there means any time.
			if (fishCfg.time_limit[0][0] == 0)
			{
				text += Main.config.Fg_language.GetLanguageText("L_990118");
			}
			else
			{
				for (int j = 0; j < fishCfg.time_limit[0].Length; j++)
				{
					if (fishCfg.time_limit[0][j] == 1)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990114");
					}
					else if (fishCfg.time_limit[0][j] == 2)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990115");
					}
					else if (fishCfg.time_limit[0][j] == 3)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990116");
					}
					else if (fishCfg.time_limit[0][j] == 4)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990117");
					}
					if (j != fishCfg.time_limit[0].Length - 1)
					{
						text += ", ";
					}
				}
			}
			// Only fish with rare 6 list their spot, using the spot number as the language key
			// suffix.
			if (fishCfg.rare == 6)
			{
				text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990105") + " " + Main.config.Fg_language.GetLanguageText("L_" + fishCfg.spot);
			}
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990106") + " ";
			for (int k = 0; k < fishCfg.bait.Length; k++)
			{
				// Each bait id is turned into a language key by prefixing "L_".
				text += Main.config.Fg_language.GetLanguageText("L_" + fishCfg.bait[k]);
				if (k != fishCfg.bait.Length - 1)
				{
					text += ", ";
				}
			}
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990107") + " " + fishCfg.price;
			if (Main.model.playerModel.collection.TryGetValue(fishCfg.id, out fishCataLogInfo))
			{
				// The best weight is shown with two decimals and coloured by the score that
				// GetFishScore gives for that weight, written into a rich-text color tag as hex
				// RGB.
				text = text + "\n\n" + Main.config.Fg_language.GetLanguageText("L_990109") + " <color=\"#" + ColorUtility.ToHtmlStringRGB(Common.Instance().GetQualityTextColorByFishScore(Common.Instance().GetFishScore(fishCataLogInfo.maxWeight, fishCfg))) + "\">" + fishCataLogInfo.maxWeight.ToString("F2") + "KG  </color>";
			}
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990110") + " " + fishCataLogInfo.gotNum;
			return text;
		}

		/// <summary>
		/// Builds the shorter tip used for fish present with a null value: the same level, weather,
		/// time, spot and bait lines as the full tip, but starting with a newline and without
		/// price, weight or catch count.
		/// </summary>
		private string GetFishCatalogInfoTipText(Fg_fish fishCfg)
		{
			string text = "";
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990108") + " ";
			text += fishCfg.level;
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990103") + " ";
			if (fishCfg.weather_limit[0] == 0)
			{
				text += Main.config.Fg_language.GetLanguageText("L_990119");
			}
			else
			{
				for (int i = 0; i < fishCfg.weather_limit.Length; i++)
				{
					if (fishCfg.weather_limit[i] == 1)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990111");
					}
					else if (fishCfg.weather_limit[i] == 2)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990112");
					}
					else if (fishCfg.weather_limit[i] == 3)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990113");
					}
					else if (fishCfg.weather_limit[i] == 4)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990123");
					}
					else if (fishCfg.weather_limit[i] == 5)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990124");
					}
					else if (fishCfg.weather_limit[i] == 6)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990125");
					}
					if (i != fishCfg.weather_limit.Length - 1)
					{
						text += ", ";
					}
				}
			}
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990104") + " ";
			if (fishCfg.time_limit[0][0] == 0)
			{
				text += Main.config.Fg_language.GetLanguageText("L_990118");
			}
			else
			{
				for (int j = 0; j < fishCfg.time_limit[0].Length; j++)
				{
					if (fishCfg.time_limit[0][j] == 1)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990114");
					}
					else if (fishCfg.time_limit[0][j] == 2)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990115");
					}
					else if (fishCfg.time_limit[0][j] == 3)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990116");
					}
					else if (fishCfg.time_limit[0][j] == 4)
					{
						text += Main.config.Fg_language.GetLanguageText("L_990117");
					}
					if (j != fishCfg.time_limit[0].Length - 1)
					{
						text += ", ";
					}
				}
			}
			if (fishCfg.rare == 6)
			{
				text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990105") + " " + Main.config.Fg_language.GetLanguageText("L_" + fishCfg.spot);
			}
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990106") + " ";
			for (int k = 0; k < fishCfg.bait.Length; k++)
			{
				text += Main.config.Fg_language.GetLanguageText("L_" + fishCfg.bait[k]);
				if (k != fishCfg.bait.Length - 1)
				{
					text += ", ";
				}
			}
			return text;
		}

		/// <summary>
		/// Draws the single miracle page from config ids 13000 to 16999, in list order, into pooled
		/// slots under miracleContent.
		/// </summary>
		private void ShowMiracleCataLog()
		{
			pageText.text = curPage.ToString() + " / " + maxPage;
			List<Fg_fish> list = Main.config.Fg_fish.list;
			int num = 0;
			for (int i = 0; i < list.Count; i++)
			{
				// Ids below 13000 are skipped and the loop stops at the first id of 17000 or
				// above, so the range again depends on the list being sorted by id.
				if (list[i].id < 13000)
				{
					continue;
				}
				if (list[i].id >= 17000)
				{
					break;
				}
				Image component = ((Component)miracleTitle.Find("slideBg/slide")).GetComponent<Image>();
				Text component2 = ((Component)miracleTitle.Find("slideBg/percentage")).GetComponent<Text>();
				// The rate does not depend on the loop entry; it is recomputed and written to the
				// bar for each miracle entry found.
				float miracleCompletionRate = Common.Instance().GetMiracleCompletionRate();
				component.fillAmount = miracleCompletionRate;
				component2.text = (miracleCompletionRate * 100f).ToString("F2") + "%";
				// The reward key for this tab is 1000; when the rate is at least 0.999, the key
				// has been checked and it is not the pending reward, the gift is switched to
				// collected before the slot is filled.
				if (!(miracleCompletionRate >= 0.999f) || !Main.model.backPackModel.businessmanInfo.rewardAlreadyCheck.Contains(1000) || Main.model.backPackModel.businessmanInfo.rewardToBeCollected == 1000)
				{
					// Same pooling rule as the fish page: entry n uses child n + 1 and the
					// template is cloned once the children run out.
					if (num > miracleContent.childCount - 2)
					{
						item = UnityEngine.Object.Instantiate(miracleContent.GetChild(0), miracleContent);
						((Component)item).gameObject.SetActive(true);
					}
					else
					{
						item = miracleContent.GetChild(num + 1);
					}
					SetMiracleItem(item, list[i]);
					num++;
					continue;
				}
				((Component)miracleTitle.Find("slideBg/gift/gift")).gameObject.SetActive(false);
				((Component)miracleTitle.Find("slideBg/gift/collected")).gameObject.SetActive(true);
				if (num > miracleContent.childCount - 2)
				{
					item = UnityEngine.Object.Instantiate(miracleContent.GetChild(0), miracleContent);
					((Component)item).gameObject.SetActive(true);
				}
				else
				{
					item = miracleContent.GetChild(num + 1);
				}
				SetMiracleItem(item, list[i]);
				num++;
			}
		}

		/// <summary>
		/// Fills one miracle slot using the same three collection states as fish slots, with a
		/// score icon and an FX overlay in place of rarity and glitter.
		/// </summary>
		private void SetMiracleItem(Transform item, object data)
		{
			Fg_fish fg_fish = data as Fg_fish;
			Image component = ((Component)item.Find("fish")).GetComponent<Image>();
			Text component2 = ((Component)item.Find("name")).GetComponent<Text>();
			Image component3 = ((Component)((Component)component).transform.Find("FX")).GetComponent<Image>();
			if (Main.model.playerModel.collection.TryGetValue(fg_fish.id, out var value) && value != null)
			{
				string path = "Assets/Images/Fishs/fish_" + fg_fish.id + ".png";
				Main.utils.SetImage(component, path);
				component.material = null;
				component.color = Color.white;
				component2.text = Main.config.Fg_language.GetLanguageText(fg_fish.fish_name);
				((Component)component).gameObject.SetActive(true);
				((Component)item).GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(fg_fish.fish_name), Main.config.Fg_language.GetLanguageText(fg_fish.description) + "\n", GetFishCatalogTipText(fg_fish));
				((Selectable)((Component)item).GetComponent<Button>()).interactable = true;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = true;
				Image component4 = ((Component)item.Find("badge")).GetComponent<Image>();
				FishScore fishScore = Common.Instance().GetFishScore(value.maxWeight, fg_fish);
				// The score icon index is the FishScore value plus one, so a value of 0 loads
				// iconScore01.
				string path2 = "Assets/Images/Score/iconScore0" + ((int)(fishScore + 1)) + ".png";
				((Component)component4).gameObject.SetActive(true);
				Main.utils.SetImage(component4, path2);
				((Component)component3).gameObject.SetActive(true);
				// The FX overlay image is loaded per fish id and is shown only in the collected
				// state.
				string path3 = "Assets/Images/Fishs/fishFX_" + fg_fish.id + ".png";
				Main.utils.SetImage(component3, path3);
				if (value.isNew)
				{
					((Component)item.Find("New")).gameObject.SetActive(true);
					((Component)item).GetComponent<DiableNewSign>().SetBtnData(value, DiableNewSign.NewSignDataType.FishCataLogInfo);
				}
				else
				{
					((Component)item.Find("New")).gameObject.SetActive(false);
				}
			}
			else if (Main.model.playerModel.collection.ContainsKey(fg_fish.id) && value == null)
			{
				// Present-with-null state: real art under the dark material, "???" name and the
				// shorter info tip, with badge, New mark and FX hidden.
				string path4 = "Assets/Images/Fishs/fish_" + fg_fish.id + ".png";
				Main.utils.SetImage(component, path4);
				((Component)component).gameObject.SetActive(true);
				component.material = mat;
				component.color = Common.Instance().GetDarkTextColorByFisnInfo(fg_fish.rare);
				component2.text = "???";
				((Selectable)((Component)item).GetComponent<Button>()).interactable = true;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = true;
				((Component)item).GetComponent<ItemTipsBtn>().SetData("???", Main.config.Fg_language.GetLanguageText("L_990120"), GetFishCatalogInfoTipText(fg_fish));
				((Component)item.Find("New")).gameObject.SetActive(false);
				((Component)item.Find("badge")).gameObject.SetActive(false);
				((Component)component3).gameObject.SetActive(false);
			}
			else
			{
				// Absent state: placeholder art with the button and tip disabled.
				string path5 = "Assets/Images/Fishs/fish_0.png";
				Main.utils.SetImage(component, path5);
				((Component)item.Find("badge")).gameObject.SetActive(false);
				component.material = mat;
				component.color = Common.Instance().GetDarkTextColorByFisnInfo(fg_fish.rare);
				component2.text = "???";
				((Component)component).gameObject.SetActive(true);
				((Selectable)((Component)item).GetComponent<Button>()).interactable = false;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = false;
				((Component)item.Find("New")).gameObject.SetActive(false);
				((Component)component3).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Collects the visible treasures and sets the treasure progress bar and gift state; it
		/// appends to treasureList without clearing it and is called once from Start.
		/// </summary>
		private void InitializeTreasureList()
		{
			Image component = ((Component)treasureTitle.Find("slideBg/slide")).GetComponent<Image>();
			Text component2 = ((Component)treasureTitle.Find("slideBg/percentage")).GetComponent<Text>();
			float treasuresCompletionRate = Common.Instance().GetTreasuresCompletionRate();
			List<Fg_fish> list = Main.config.Fg_fish.list;
			for (int i = 0; i < list.Count; i++)
			{
				// Treasure ids run from 17000 up to 19000 inclusive; as in the other loops, the
				// break relies on ascending ids.
				if (list[i].id < 17000)
				{
					continue;
				}
				if (list[i].id > 19000)
				{
					break;
				}
				// Entries with hidden equal to 1 are left out, and dlc_group 2 entries are kept
				// only when HasDLC2 returns true, so maxPage follows the DLC state at the time the
				// list is built.
				if (list[i].hidden != 1 && (list[i].dlc_group != 2 || DLCManager.HasDLC2()))
				{
					treasureList.Add(list[i]);
				}
			}
			component.fillAmount = treasuresCompletionRate;
			component2.text = (treasuresCompletionRate * 100f).ToString("F2") + "%";
			// The reward key for the treasure tab is 2000, with the same 0.999 and pending-reward
			// rule as the other tabs; when it does not hold, the gift objects are left as they are
			// in the scene.
			if (treasuresCompletionRate >= 0.999f && Main.model.backPackModel.businessmanInfo.rewardAlreadyCheck.Contains(2000) && Main.model.backPackModel.businessmanInfo.rewardToBeCollected != 2000)
			{
				((Component)treasureTitle.Find("slideBg/gift/gift")).gameObject.SetActive(false);
				((Component)treasureTitle.Find("slideBg/gift/collected")).gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Draws one page of 18 treasure slots, hiding the slots that fall past the end of the
		/// list.
		/// </summary>
		private void ShowTreasureCatalog()
		{
			pageText.text = curPage.ToString() + " / " + maxPage;
			// The page's first list index is (curPage - 1) * 18; for example with 40 treasures,
			// page 3 starts at index 36, fills 4 slots and hides the other 14.
			int num = (curPage - 1) * 18;
			int num2 = 0;
			for (int i = num; i < num + 18; i++)
			{
				if (num2 > treasureContent.childCount - 2)
				{
					// The pool grows to a full 18 slots even on a short last page, because slots
					// are cloned before the bounds check; clones past the list end are then
					// hidden.
					item = UnityEngine.Object.Instantiate(treasureContent.GetChild(0), treasureContent);
				}
				else
				{
					item = treasureContent.GetChild(num2 + 1);
				}
				if (i < treasureList.Count)
				{
					((Component)item).gameObject.SetActive(true);
					// Only indexes inside the list are activated and filled.
					SetTreasureItem(item, treasureList[i]);
				}
				else
				{
					((Component)item).gameObject.SetActive(false);
				}
				num2++;
			}
		}

		/// <summary>
		/// Fills one treasure slot with its rarity frame, DLC mark and either the collected view or
		/// a locked placeholder.
		/// </summary>
		private void SetTreasureItem(Transform item, Fg_fish treasureCfg)
		{
			Image component = ((Component)item.Find("Rarity")).GetComponent<Image>();
			int num = ((treasureCfg.rare == 0) ? 1 : treasureCfg.rare);
			string path = "Assets/Images/Quality/bgQuality_" + num + ".png";
			Main.utils.SetImage(component, path);
			component.material = Materials[num - 1];
			Image image = ((Component)item.Find("fish")).GetComponent<Image>();
			Text component2 = ((Component)item.Find("name")).GetComponent<Text>();
			// Ids above 18100 are the ones that get the DLC icon.
			if (treasureCfg.id > 18100)
			{
				((Component)item.Find("DLCIcon")).gameObject.SetActive(true);
			}
			else
			{
				((Component)item.Find("DLCIcon")).gameObject.SetActive(false);
			}
			// Unlike fish, a treasure has only two states: a non-null collection value shows the
			// real art and tip; anything else shows the locked placeholder.
			if (Main.model.playerModel.collection.TryGetValue(treasureCfg.id, out var value) && value != null)
			{
				string path2 = "Assets/Images/Fishs/fish_" + treasureCfg.id + ".png";
				Main.utils.SetImage(image, path2);
				image.material = null;
				image.color = Color.white;
				component2.text = Main.config.Fg_language.GetLanguageText(treasureCfg.fish_name);
				((Component)item).GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(treasureCfg.fish_name), Main.config.Fg_language.GetLanguageText(treasureCfg.description) + "\n", GetTreasureCatalogTipText(treasureCfg));
				((Selectable)((Component)item).GetComponent<Button>()).interactable = true;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = true;
				if (value.isNew)
				{
					((Component)item.Find("New")).gameObject.SetActive(true);
					((Component)item).GetComponent<DiableNewSign>().SetBtnData(value, DiableNewSign.NewSignDataType.FishCataLogInfo);
				}
				else
				{
					((Component)item.Find("New")).gameObject.SetActive(false);
				}
			}
			else
			{
				string path3 = "Assets/Images/Fishs/fish_0.png";
				Main.utils.SetImage(image, path3);
				image.material = mat;
				image.color = Common.Instance().GetDarkTextColorByFisnInfo(treasureCfg.rare);
				component2.text = "???";
				((Selectable)((Component)item).GetComponent<Button>()).interactable = false;
				((Behaviour)((Component)item).GetComponent<ItemTipsBtn>()).enabled = false;
				((Component)item.Find("New")).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Builds the treasure tip: level and spot always, then price and catch count unless the id
		/// falls in the 18000 block.
		/// </summary>
		private string GetTreasureCatalogTipText(Fg_fish treasureCfg)
		{
			string text = "";
			text = text + Main.config.Fg_language.GetLanguageText("L_990108") + " ";
			text += treasureCfg.level;
			text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990105") + " " + Main.config.Fg_language.GetLanguageText("L_" + treasureCfg.spot);
			// Integer division picks the thousand block, for example 17005 / 1000 = 17 keeps the
			// price line and 18020 / 1000 = 18 drops it.
			if (treasureCfg.id / 1000 != 18)
			{
				text = text + "\n" + Main.config.Fg_language.GetLanguageText("L_990107") + " " + treasureCfg.price;
				if (Main.model.playerModel.collection.TryGetValue(treasureCfg.id, out var value))
				{
					// The catch count appears only when the id is a collection key, after a blank
					// line.
					text = text + "\n\n" + Main.config.Fg_language.GetLanguageText("L_990110") + " " + value.gotNum;
				}
			}
			return text;
		}

		/// <summary>
		/// Draws the friend page: an overall friendship bar over all unlocked maps, then the two
		/// friends of the map for the current page.
		/// </summary>
		private void ShowFriendCataLog()
		{
			Image component = ((Component)friendTitle.Find("slideBg/slide")).GetComponent<Image>();
			Text component2 = ((Component)friendTitle.Find("slideBg/percentage")).GetComponent<Text>();
			float num = 0f;
			// Every unlocked map except 2006 adds to the bar; each befriended NPC (favorability
			// above 0 or level above 1) adds 0.04 and each of its three unlocked items adds 0.02,
			// so one such NPC with two items adds 0.08, shown as "8.00%".
			foreach (MapInfo value2 in Main.model.mapModel.unlockMap.Values)
			{
				if (value2.mapId == 2006)
				{
					continue;
				}
				foreach (NpcInfo value3 in value2.unlockNpc.Values)
				{
					if (value3.favorabilityLevel > 0 || value3.level > 1)
					{
						num += 0.04f;
						if (value3.item1Unlocked)
						{
							num += 0.02f;
						}
						if (value3.item2Unlocked)
						{
							num += 0.02f;
						}
						if (value3.item3Unlocked)
						{
							num += 0.02f;
						}
					}
				}
			}
			component.fillAmount = num;
			component2.text = (num * 100f).ToString("F2") + "%";
			pageText.text = curPage.ToString() + " / " + maxPage;
			// Page keys match the fish tab, so page 6 gives key 2006.
			int key = curPage + 2000;
			if (Main.model.mapModel.unlockMap.TryGetValue(key, out var value))
			{
				// The map config stores friend entries one digit longer than the NPC key, so
				// integer division by 10 gives the key, for example 3051 / 10 = 305.
				int num2 = value.mapCfg.initial_friend / 10;
				NpcInfo value5;
				// A friend is shown only when present in the map's unlockNpc and befriended;
				// otherwise the slot gets null and displays the question mark.
				if (value.unlockNpc.TryGetValue(num2, out var value4) && (value4.favorabilityLevel > 0 || value4.level > 1))
				{
					SetFriendItem(friendContent.GetChild(0), value4);
				}
				else
				{
					SetFriendItem(friendContent.GetChild(0), null);
				}
				num2 = value.mapCfg.secondary_friend / 10;
				if (value.unlockNpc.TryGetValue(num2, out value5) && (value5.favorabilityLevel > 0 || value5.level > 1))
				{
					SetFriendItem(friendContent.GetChild(1), value5);
				}
				else
				{
					SetFriendItem(friendContent.GetChild(1), null);
				}
			}
			else
			{
				// A locked map shows both friend slots as question marks.
				SetFriendItem(friendContent.GetChild(0), null);
				SetFriendItem(friendContent.GetChild(1), null);
			}
			// Both friend slots show the DLC icon only on the 2006 page.
			if (key == 2006)
			{
				((Component)friendContent.GetChild(0).Find("DLCIcon")).gameObject.SetActive(true);
				((Component)friendContent.GetChild(1).Find("DLCIcon")).gameObject.SetActive(true);
			}
			else
			{
				((Component)friendContent.GetChild(0).Find("DLCIcon")).gameObject.SetActive(false);
				((Component)friendContent.GetChild(1).Find("DLCIcon")).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Fills one friend card; a null npcInfo shows only the question mark and returns before
		/// any lookup.
		/// </summary>
		private void SetFriendItem(Transform item, NpcInfo npcInfo)
		{
			if (npcInfo == null)
			{
				((Component)item.Find("npc")).gameObject.SetActive(false);
				((Component)item.Find("questionMark")).gameObject.SetActive(true);
				return;
			}
			((Component)item.Find("npc")).gameObject.SetActive(true);
			((Component)item.Find("questionMark")).gameObject.SetActive(false);
			// The portrait path, name key and birthday key all come from the NPC id; the birthday
			// key is the name key with a trailing 1.
			string path = $"Assets/Images/Friends/friend_{npcInfo.id}.png";
			Main.utils.SetImage(((Component)item.Find("npc/Image")).GetComponent<Image>(), path);
			((Component)item.Find("npc/name")).GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_" + npcInfo.id);
			((Component)item.Find("npc/birthday")).GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_" + npcInfo.id + "1");
			Transform transform = item.Find("npc/favorability");
			// Favorability icons up to level - 1 are full, the icon at level - 1 is filled by
			// favorabilityLevel / condition, and later icons are hidden; level 3 with 2 of 4 gives
			// two full icons, one half icon and the rest hidden.
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				Image component = ((Component)child.GetChild(0)).GetComponent<Image>();
				if (i < npcInfo.level - 1)
				{
					((Component)child).gameObject.SetActive(true);
					component.fillAmount = 1f;
				}
				else if (i == npcInfo.level - 1)
				{
					((Component)child).gameObject.SetActive(true);
					component.fillAmount = (float)npcInfo.favorabilityLevel / (float)npcInfo.condition;
				}
				else
				{
					((Component)child).gameObject.SetActive(false);
				}
			}
			Text component2 = ((Component)item.Find("npc/wish/curWish")).GetComponent<Text>();
			string text;
			// A special task with no special dialog takes priority and is drawn in orange;
			// otherwise a current daily task is drawn in blue; otherwise a default wish text is
			// shown in the third colour.
			if (npcInfo.specialTask != 0 && npcInfo.specialDialog == 0)
			{
				Fg_task value = Main.config.Fg_task.GetValue(npcInfo.specialTask);
				string[] array = new string[value.inquiry_text_param.Length];
				for (int j = 0; j < value.inquiry_text_param.Length; j++)
				{
					array[j] = Main.config.Fg_language.GetLanguageText(value.inquiry_text_param[j]);
				}
				// Each inquiry parameter is localized first and the array is passed to the
				// localized inquiry text.
				text = Main.config.Fg_language.GetLanguageText(value.inquiry_text, array);
				((Graphic)component2).color = new Color(0.8867924f, 0.5064522f, 0f);
			}
			else if (npcInfo.curDailyTask != 0)
			{
				Fg_task value2 = Main.config.Fg_task.GetValue(npcInfo.curDailyTask);
				string[] array2 = new string[value2.inquiry_text_param.Length];
				for (int k = 0; k < value2.inquiry_text_param.Length; k++)
				{
					array2[k] = Main.config.Fg_language.GetLanguageText(value2.inquiry_text_param[k]);
				}
				text = Main.config.Fg_language.GetLanguageText(value2.inquiry_text, array2);
				((Graphic)component2).color = new Color(0.289854f, 0.720095f, 0.8679245f);
			}
			else
			{
				((Graphic)component2).color = new Color(0.6784314f, 85f / 255f, 56f / 255f, 1f);
				text = Main.config.Fg_language.GetLanguageText("L_990132");
			}
			component2.text = text;
			((Component)item.Find("npc/brief")).GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_" + npcInfo.id + "0");
			Transform transform2 = item.Find("npc/treasureGroup");
			if (npcInfo.item1Unlocked)
			{
				((Component)transform2.GetChild(0).Find("QuestionMark")).gameObject.SetActive(false);
				Image component3 = ((Component)transform2.GetChild(0).Find("icon")).GetComponent<Image>();
				((Component)component3).gameObject.SetActive(true);
				// The first reward slot shows the gift of the Fg_friends row at id * 10 + 2; for
				// NPC 305 that is row 3052.
				string path2 = string.Format("Assets/Images/Items/item_{0}.png", Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 2).gift);
				Main.utils.SetImage(component3, path2);
			}
			else
			{
				((Component)transform2.GetChild(0).Find("QuestionMark")).gameObject.SetActive(true);
				((Component)transform2.GetChild(0).Find("icon")).gameObject.SetActive(false);
			}
			if (npcInfo.item2Unlocked)
			{
				((Component)transform2.GetChild(1).Find("QuestionMark")).gameObject.SetActive(false);
				Image component4 = ((Component)transform2.GetChild(1).Find("icon")).GetComponent<Image>();
				((Component)component4).gameObject.SetActive(true);
				// The second slot shows a fish: the first requirement of the special task named in
				// the same id * 10 + 2 row.
				string path3 = string.Format("Assets/Images/Fishs/fish_{0}.png", Main.config.Fg_task.GetValue(Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 2).special_task).requirements[0]);
				Main.utils.SetImage(component4, path3);
			}
			else
			{
				((Component)transform2.GetChild(1).Find("QuestionMark")).gameObject.SetActive(true);
				((Component)transform2.GetChild(1).Find("icon")).gameObject.SetActive(false);
			}
			if (npcInfo.item3Unlocked)
			{
				((Component)transform2.GetChild(2).Find("QuestionMark")).gameObject.SetActive(false);
				Image component5 = ((Component)transform2.GetChild(2).Find("icon")).GetComponent<Image>();
				((Component)component5).gameObject.SetActive(true);
				// The third slot shows the gift of the row at id * 10 + 4, for example 3054 for
				// NPC 305.
				string path4 = string.Format("Assets/Images/Items/item_{0}.png", Main.config.Fg_friends.GetValue(npcInfo.id * 10 + 4).gift);
				Main.utils.SetImage(component5, path4);
			}
			else
			{
				((Component)transform2.GetChild(2).Find("QuestionMark")).gameObject.SetActive(true);
				((Component)transform2.GetChild(2).Find("icon")).gameObject.SetActive(false);
			}
		}
	}
}
