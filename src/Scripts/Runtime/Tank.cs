/*
 * Runs the fish-tank popup: it places pooled fish for the displayed tank, spawns bait while the
 * left mouse button is held, shows the income tank's hourly earnings and lets the player place,
 * select, flip and remove decorations. Index 0 is the income tank and any higher index n is
 * appreciateTanks[n-1]. Switching tanks swaps fishTankInfo and rebuilds fish, bait, gifts and
 * decorations. The fish pool is built once in Start, while the bait and gift pools are rebuilt on
 * every enable and cleared on disable. Decor mode sets a public static flag that stops bait
 * spawning. Changes to the selected decoration are written back to fishTankInfo.tankDecItems
 * whenever the selection changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Framework;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using DG.Tweening;

namespace ProjectCode
{
    public class Tank : BaseScriptPopup
    {
        /// <summary>
        /// Assigned in Awake, so it always points at the most recently awoken Tank.
        /// </summary>
        [HideInInspector]
        public static Tank Instance;

		public AssetReference FishReference;
        public Transform fishContent;
        public Button btnFishTank;
        public Text fishTankText;
		public Button btnDecor;
		public Button decorModeBg;

		public AssetReference BaitReference;
        public Transform baitContent;

		public AssetReference GiftReference;
        public Transform giftContent;
		public Animator lightAnimator;

		public Button btnMaximize;
		public Button btnShrink;
		public Button switchL;
		public Button switchR;
		public Transform tankName;

		public AudioSource audioSource;

		private Animator animator;
		private Camera uiCamera;
		/// <summary>
		/// 0 selects the income tank; n &gt;= 1 selects appreciateTanks[n-1] (see
		/// GetFishTankInfoByIndex).
		/// </summary>
		private int selectTankIndex = 0;
		/// <summary>
		/// Data of the tank on screen. It is replaced in OnChangeTank and read by every fish, light
		/// and decoration method.
		/// </summary>
		public static FishTankInfo fishTankInfo;
		/// <summary>
		/// Transforms of spawned fish. Each spawn in LoadAllFish or OnPutFishIntoTank appends to
		/// it, and OnEnable empties it.
		/// </summary>
		public static List<Transform> fishs = new List<Transform>();
		/// <summary>
		/// Hold state for the bait repeat in Update. pressTime accumulates time since the last
		/// repeat spawn.
		/// </summary>
		private bool isPress = false;
		private float pressTime = 0;

		public static bool DecorModeEnabled = false;
		public Transform decorContainer;
        public PageTankDecoration pageTankDecoration;
		public Image tankFrame;
		public Image tankSand;
		public Image tankWall;
		/// <summary>
		/// Decorations under the last click, sorted by ascending y. currentStackIndex picks which
		/// one is selected, so repeated clicks can cycle through overlapping items.
		/// </summary>
		private List<DecorItem> decorStack = new List<DecorItem>();
		private int currentStackIndex = -1;
		
		/// <summary>
		/// At most one decoration is selected. Its position and flip are saved back to tank data
		/// when it loses selection.
		/// </summary>
		private DecorItem selectedDecor;

		protected override void Awake()
		{
			Instance = this; 
		}

		protected override void Start()
		{
			base.Start();
			

			// The switch buttons are subscribed here in Start rather than in OnEnable, so they get
			// one listener per lifetime and are never unsubscribed.
			ShowTankBtn();

			// 先加载鱼预制体并初始化对象池
			FishReference.InstantiateAsync().Completed += (AsyncOperationHandle<GameObject> obj) =>
			{
				// The instantiated fish itself becomes the template handed to InitPool; it is
				// deactivated first so the template never shows in the tank.
				if (obj.Result != null)
				{
					GameObject asset = obj.Result.gameObject;
					asset.SetActive(false);
					// Fish can only be loaded after this pool exists, because LoadAllFish pulls
					// from it. The income tank is loaded, which matches selectTankIndex 0 at
					// start.
					Main.poolMgr.InitPool(asset, Main.prefabPaths.Fish, 5);

					// 预制体准备完成后加载鱼
					LoadAllFish(Main.model.backPackModel.incomeTank.fishInfos);
				}
			};

			// Set synchronously before any async completion, because the decoration loaders below
			// and the event handlers read fishTankInfo.
			fishTankInfo = GetFishTankInfoByIndex(selectTankIndex);
            List<FishInfo> fisInfos = fishTankInfo.fishInfos;
			// GenerateBait needs this camera to turn the mouse position into baitContent space, so
			// the scene must contain an object named "UICamera".
			uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

            if (Main.model.guideModel.IsCompletedGuid((int)GuideKey.ENTER_THE_TANK) == false)
            {
                //进入鱼缸
                Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, new object[] { (int)GuideKey.ENTER_THE_TANK });
            }

			LoadAllDecororations();
			LoadFixedDecororations();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();

			CursorManager.Instance.ShowDefaultTexture();
			animator = GetComponent<Animator>();
			// Each AddListener/On here has a matching Remove/Off in OnDisable, so handlers do not
			// stack when the popup is re-enabled.
			btnFishTank.onClick.AddListener(OnClickBtnFishTank);
			btnDecor.onClick.AddListener(OnClickBtnDecor);

			btnMaximize.onClick.AddListener(OnClickBtnMaximize);	
			btnShrink.onClick.AddListener(OnClickBtnShrink);	
			decorModeBg.onClick.AddListener(DeselectAllDecor);

			Main.evtMgr.On(Framework.EventType.OnPutFishIntoTank, OnPutFishIntoTank, this);
			Main.evtMgr.On(Framework.EventType.OnRemoveFishInTank, OnRemoveFishInTank, this);
			Main.evtMgr.On(Framework.EventType.OnHourlyEarningsChange, OnHourlyEarningsChange, this);

			fishs.Clear();
			// Bait and gift pools are created again on each enable because OnDisable clears them.
			BaitReference.InstantiateAsync().Completed += LoadBaitFinish;
			GiftReference.InstantiateAsync().Completed += LoadGiftFinish;
		}

		protected override void OnDisable()
		{
			base.OnDisable();			

			btnFishTank.onClick.RemoveListener(OnClickBtnFishTank);
			btnDecor.onClick.RemoveListener(OnClickBtnDecor);

			btnMaximize.onClick.RemoveListener(OnClickBtnMaximize);	
			btnShrink.onClick.RemoveListener(OnClickBtnShrink);	
			decorModeBg.onClick.RemoveListener(DeselectAllDecor);

			Main.evtMgr.Off(Framework.EventType.OnPutFishIntoTank, OnPutFishIntoTank, this);
			Main.evtMgr.Off(Framework.EventType.OnRemoveFishInTank, OnRemoveFishInTank, this);
			Main.evtMgr.Off(Framework.EventType.OnHourlyEarningsChange, OnHourlyEarningsChange, this);

			// ClearAllGift turns every gift still in the tank into coins before the gift pool is
			// cleared.
			ClearBaitPool();
			Main.poolMgr.Clear(Main.prefabPaths.Fish);
			ClearAllGift();
			Main.poolMgr.Clear(Main.prefabPaths.FishGift);
		}

		protected override void Update()
		{
			base.Update();

			// 装饰模式下禁用放饵料
			if (DecorModeEnabled)
				return;
			// A new press spawns one bait at once; while the button is held, one more spawns every
			// 0.25 s and the overshoot carries over. With 0.1 s frames, pressTime reaches 0.3 on
			// the third frame, spawns, and keeps 0.05.
			if (Input.GetMouseButton(0))     // 鼠标左键按下
			{
				if (!isPress)
				{
					isPress = true;
					GenerateBait();
				}
				else
				{
					pressTime = pressTime + Time.deltaTime;

					if (pressTime >= 0.25f)
					{
						GenerateBait();
						pressTime = pressTime - 0.25f;
					}
				}
			}
			// Resetting here makes the next press spawn immediately rather than wait out the old
			// timer.
			if (Input.GetMouseButtonUp(0))   // 鼠标左键抬起
			{
				isPress = false;
				pressTime = 0;
			}
		}

		public override void OnClickClose()
		{
			CloseTank();
		}

		private void CloseTank()
		{
			Main.popMgr.ClosePopup(name);
		}

		private void OnClickBtnMaximize()
		{
			animator.SetTrigger("Maximize");

			// In the TablePet window state the HUD animation is skipped. Otherwise the scene needs
			// a "UI/HUD/ani" object with an Animation component.
			if (Main.model.settingModel.windowState != WindowState.TablePet)
			{
				GameObject.Find("UI/HUD/ani").GetComponent<Animation>().Play("UIHide");
			}
		}

		private void OnClickBtnShrink()
		{
			animator.SetTrigger("NormalMode");

			if (Main.model.settingModel.windowState != WindowState.TablePet)
			{
				GameObject.Find("UI/HUD/ani").GetComponent<Animation>().Play("UIShow");
			}
		}

		private void OnPutFishIntoTank(object[] data)
		{
			// data[0] is the FishInfo and data[1] the tank index; events for tanks other than the
			// displayed one are ignored.
			if (selectTankIndex != (int)data[1])
			{
				return;
			}

			List<FishInfo> fishInfos = fishTankInfo.fishInfos;
			FishInfo fishInfo = (FishInfo)data[0];
			// If TryGet yields no pooled object, no fish appears, but the income label is still
			// refreshed below.
			if (Main.poolMgr.TryGet(Main.prefabPaths.Fish, out GameObject obj))
			{
				obj.SetActive(true);
				obj.transform.SetParent(fishContent, false);
				var ranX = UnityEngine.Random.Range(-1000, 1000);
				float ranY = 0;
				// Depth rule: type 1 with a nonzero tank_depth goes to tank_depth plus an integer
				// offset in [-60, 60). Type 2, or a depth of 0, goes to a random integer in [-350,
				// 350). Types 3 and 4 go to -500. Any other case stays at 0.
				if (fishInfo.fishCfg.animation_type == 1 && fishInfo.fishCfg.tank_depth != 0)
				{
					ranY = fishInfo.fishCfg.tank_depth + UnityEngine.Random.Range(-60, 60);
				}
				else if (fishInfo.fishCfg.animation_type == 2 || fishInfo.fishCfg.tank_depth == 0)
				{
					ranY = UnityEngine.Random.Range(-350, 350);
				}
				else if (fishInfo.fishCfg.animation_type == 3 || fishInfo.fishCfg.animation_type == 4)
				{
					ranY = -500;
				}
				obj.transform.localPosition = new Vector3(ranX, ranY, 0);
				fishs.Add(obj.transform);

				// Scale is tank_size times (1 + 0.3 × position within the fish's weight range). A
				// fish at weight[0] gets 1× tank_size; one at weight[1] gets 1.3×.
				obj.transform.GetChild(0).localScale = Vector3.one * Main.config.Fg_fish.GetValue(fishInfo.fishCfg.id).tank_size * (1 + (fishInfo.weight - fishInfo.fishCfg.weight[0]) / (fishInfo.fishCfg.weight[1] - fishInfo.fishCfg.weight[0]) * 0.3f);

				Fish fish = obj.GetComponent<Fish>();
				fish.SetData(fishInfo);
			}

			if (selectTankIndex == 0)
			{
				ShowTankIncome();
			}
		}

		private void OnRemoveFishInTank(object[] data)
		{
			if (selectTankIndex != (int)data[1])
			{
				return;
			}

			List<FishInfo> fishInfos = fishTankInfo.fishInfos;
			FishInfo fishInfo = (FishInfo)data[0];
			int index = fishInfos.FindIndex(fishInfo.Equals);
			// The fish object is found by the FishInfo's index in fishInfos, so this depends on
			// fishContent children staying in the same order as fishInfos.
			Transform obj = fishContent.GetChild(index);
			Main.poolMgr.Put(obj.gameObject);

			if (selectTankIndex == 0)
			{
				ShowTankIncome();
			}
		}

		private void OnHourlyEarningsChange(object[] data)
		{
			// Income is only displayed for the income tank.
			if (selectTankIndex == 0)
			{
				ShowTankIncome();
			}
		}

		/// <summary>
		/// Uses the same depth and scale rules as OnPutFishIntoTank for each entry. Entries for
		/// which the pool returns nothing are skipped.
		/// </summary>
		private void LoadAllFish(List<FishInfo> fishInfos)
		{
			for (int i = 0; i < fishInfos.Count; i++)
			{
				int index = i;
				if (Main.poolMgr.TryGet(Main.prefabPaths.Fish, out GameObject obj))
				{
					obj.SetActive(true);    
					obj.transform.SetParent(fishContent, false);
					var ranX = UnityEngine.Random.Range(-1000, 1000);
					float ranY = 0;
					if (fishInfos[i].fishCfg.animation_type == 1 && fishInfos[i].fishCfg.tank_depth != 0)
					{
						ranY = fishInfos[i].fishCfg.tank_depth + UnityEngine.Random.Range(-60, 60);
					}
					else if (fishInfos[i].fishCfg.animation_type == 2 || fishInfos[i].fishCfg.tank_depth == 0)
					{
						ranY = UnityEngine.Random.Range(-350, 350);
					}
					else if (fishInfos[i].fishCfg.animation_type == 3 || fishInfos[i].fishCfg.animation_type == 4)
					{
						ranY = -500;
					}
					obj.transform.localPosition = new Vector3(ranX, ranY, 0);
					fishs.Add(obj.transform);

					obj.transform.GetChild(0).localScale = Vector3.one * Main.config.Fg_fish.GetValue(fishInfos[index].fishCfg.id).tank_size * (1 + (fishInfos[index].weight - fishInfos[index].fishCfg.weight[0]) / (fishInfos[index].fishCfg.weight[1] - fishInfos[index].fishCfg.weight[0]) * 0.3f);
					Fish fish = obj.GetComponent<Fish>();
					fish.SetData(fishInfos[index]);
				}
			}
		}

		private void ClearAllFish()
		{
			// Iterates from the last child, so the indices of children not yet visited stay valid
			// if Put detaches them.
			for (int i = fishContent.childCount - 1; i >= 0; i--)
			{
				Main.poolMgr.Put(fishContent.GetChild(i).gameObject);
			}
		}

		private void OnClickBtnFishTank()
		{
			Main.popMgr.OpenPopup(Main.prefabPaths.PagefishTank, new object[] { selectTankIndex} );
		}

		private void ShowLight()
		{
			// Light 1 follows the game clock. The hour, minute and second become fractional hours,
			// and the clip starts at sum/24 of its length; 06:30:00 gives 6.5, so it starts at
			// about 0.271. Playback speed is 24 / LENGTH_OF_THE_DAY.
			if (fishTankInfo.currentLight == 1)
			{
				GameTime gt = GameTime.Instance();
				int h = gt.gameHour;
				float m =(float) gt.gameMinute / 60;
				float s = (float)gt.gameSecond / 3600;
				float sum =  h+m+s;
				lightAnimator.Play("Light_1", 0, sum / 24f);
				lightAnimator.speed = 24f / Consts.Instance().LENGTH_OF_THE_DAY;
			}
			else
			{
			// Every other light plays its "Light_<id>" state from the start at normal speed.
			string stateName = "Light_" + fishTankInfo.currentLight.ToString();
			lightAnimator.Play(stateName, 0, 0);  // 灯光常亮
			lightAnimator.speed = 1;
			}
		}

        //加载饵料和赠品预制体，并初始化对象池
        private void LoadGiftFinish(AsyncOperationHandle<GameObject> handle)
		{
			if (handle.Result != null)
			{
				// The gift pool shares its key with FishGift; ClearAllGift returns gift objects to
				// it.
				Main.poolMgr.InitPool(handle.Result, Main.prefabPaths.FishGift, 5);
			}
		}

        private void LoadBaitFinish(AsyncOperationHandle<GameObject> handle)
		{
			if (handle.Result != null)
			{
				Main.poolMgr.InitPool(handle.Result, Main.prefabPaths.Bait, 5);
			}
		}

		private void ClearBaitPool()
		{
			Main.poolMgr.Clear(Main.prefabPaths.Bait);
		}

		private void GenerateBait()
		{
			// Bait only spawns while the Tank is the top popup, and at most 40 bait objects exist
			// at once.
			if (Main.popMgr.IsTopPopop(Main.prefabPaths.Tank) == false)
			{
				return;
			}
			if (baitContent.childCount >= 40)
			{
				return;
			}
			// Converts the mouse position into baitContent local space. The bait is placed only
			// strictly inside x in (-1050, 1050) and y in (-450, 550).
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
					baitContent as RectTransform,
					Input.mousePosition,
					uiCamera,
					out Vector2 localPoint))
			{
				if (localPoint.x < 1050 && localPoint.x > -1050 && localPoint.y < 550 && localPoint.y > -450)
				{
					if (Main.poolMgr.TryGet(Main.prefabPaths.Bait, out GameObject obj))
					{
						obj.SetActive(true);
						obj.transform.SetParent(baitContent, false);
						obj.transform.localPosition = localPoint;

						// Pitch falls in [0.7, 1.1), so repeated drops sound slightly different.
						float ranPitch = UnityEngine.Random.Range(-0.3f, 0.1f);
						audioSource.pitch = 1 + ranPitch;
						audioSource.Play();
					}
				}
			}
		}

		private void ClearAllGift()
		{
			// Sums num over all gifts and credits it as coins in a single AddCoin call; with no
			// gifts it adds 0.
			int gold = 0;
			for (int i = giftContent.childCount - 1; i >= 0; i--)
			{
				gold += giftContent.GetChild(i).GetComponent<FishGift>().num;
				Main.poolMgr.Put(giftContent.GetChild(i).gameObject);
			}
			Main.model.backPackModel.AddCoin(gold);
		}

        private void ClearAllBait()
        {
            for (int i = baitContent.childCount - 1; i >= 0; i--)
            {
                Main.poolMgr.Put(baitContent.GetChild(i).gameObject);
            }
        }

        private void ShowTankBtn()
		{

			// ShowTankInfo then sets this label again based on selectTankIndex.
			tankName.GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990707");
			ShowTankInfo();
			switchL.onClick.AddListener(OnClickBtnSwitchL);
			switchR.onClick.AddListener(OnClickBtnSwitchR);
		}


		private void OnClickBtnSwitchL()
		{
			// The count includes the income tank. Left wraps from 0 to the last index: with 2
			// appreciate tanks the count is 3, so index 0 goes to 2.
			int tankCount = Main.model.backPackModel.appreciateTanks.Count + 1;
			if (tankCount == 1)
			{
				return;
			}

			int tarIndex = 0;
			if (selectTankIndex == 0)
			{
				tarIndex = tankCount - 1;
			}
			else
			{
				tarIndex = selectTankIndex - 1;
			}
			OnChangeTank(tarIndex);
		}

		private void OnClickBtnSwitchR()
		{
			int tankCount = Main.model.backPackModel.appreciateTanks.Count + 1;
			if (tankCount == 1)
			{
				return;
			}

			int tarIndex = 0;
			// Right wraps from the last index back to 0, the income tank.
			if (selectTankIndex == (tankCount - 1))
			{
				tarIndex = 0;
			}
			else
			{
				tarIndex = selectTankIndex + 1;
			}
			OnChangeTank(tarIndex);
		}

		private void OnChangeTank(int index)
		{
			if (index == selectTankIndex)
			{
				return;
			}

			// fishTankInfo must be replaced before the clears and loads, because they read it.
			// selectTankIndex changes only after them, and ShowTankInfo reads it. Switching also
			// cashes in any gifts through ClearAllGift.
			fishTankInfo = GetFishTankInfoByIndex(index);
			List<FishInfo> fisInfos = fishTankInfo.fishInfos;

			ClearAllFish();
			LoadAllFish(fisInfos);
			ClearAllBait();
			ClearAllGift();
			LoadAllDecororations();
			LoadFixedDecororations();
			selectTankIndex = index;
			
			ShowTankInfo();
		}

		private void ShowTankInfo()
		{
			// The income tank shows its name and the income child (index 1). Other tanks show the
			// second label plus their index, and the income child is hidden.
			if (selectTankIndex == 0)
			{
                tankName.GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990707");
                tankName.GetChild(1).gameObject.SetActive(true);
				ShowTankIncome();
			}
			else
			{
				tankName.GetComponentInChildren<Text>().text = Main.config.Fg_language.GetLanguageText("L_990708")+ selectTankIndex.ToString();
				tankName.GetChild(1).gameObject.SetActive(false);
			}
		}

		private void ShowTankIncome()
		{
			// Sums tankIncome over the income tank's fish, whichever tank is shown. It then
			// applies the GetFishAdd percentage and rounds up: 95 with a 10 bonus gives 104.5,
			// shown as "105 / h".
			float managementIncomeSpeed = 0;
			int fishNumber = 0;
			for (int i = 0; i < Main.model.backPackModel.incomeTank.fishInfos.Count; i++)
			{
				FishInfo fishInfo = Main.model.backPackModel.incomeTank.fishInfos[i];
				managementIncomeSpeed += fishInfo.tankIncome;
                
			}
			fishNumber = Common.Instance().GetFishAdd();
			managementIncomeSpeed = Mathf.CeilToInt(managementIncomeSpeed * (1 + fishNumber / (float)100));
            tankName.GetChild(1).GetComponentInChildren<Text>().text = managementIncomeSpeed.ToString()+" / h";
		}

		private FishTankInfo GetFishTankInfoByIndex(int index)
		{
			if (index == 0)
			{
				return Main.model.backPackModel.incomeTank;
			}
			else
			{
				// Any index n >= 1 maps to appreciateTanks[n-1].
				return Main.model.backPackModel.appreciateTanks[index - 1];
			}
		}
		
		private void OnClickBtnDecor()
		{
			// The static flag stops bait in Update. Each DecorItem then refreshes its interaction
			// state for the new mode.
			DecorModeEnabled = true;
			animator.SetTrigger("DecorMode");
			foreach (Transform child in decorContainer)
			{
				DecorItem item = child.GetComponent<DecorItem>();
				if (item != null)
				{
					item.UpdateInteractionState();
				}
			}
		}

		public void AddNewDecor(int decorId)
		{
			// Caps each tank at 100 decorations.
			if (fishTankInfo.tankDecItems.Count >= 100)
				return;
				
			string path = string.Format("Assets/Prefabs/TankDec/TankDec_{0}.prefab", decorId);
			// The tank info and id go through data, so the callback adds to the tank that was
			// shown when the load started; the lambda's local fishTankInfo shadows the field.
			Main.assetMgr.LoadAssetAsync<GameObject>(path, (obj, path, data) =>
			{
				if (obj != null)
				{
					FishTankInfo fishTankInfo = (FishTankInfo)data[0];
					GameObject decorObj = UnityEngine.Object.Instantiate(obj as GameObject);
					decorObj.SetActive(true);
					decorObj.transform.SetParent(decorContainer, false);
					
					DecorItem decorItem = decorObj.GetComponent<DecorItem>();
					// The new item appears at x in [-200, 200) and y in [-470, -450).
					int posX = UnityEngine.Random.Range(-200, 200);
					int posY = UnityEngine.Random.Range(-470, -450);
					decorObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);

					//如果有之前选中的物体
					if (selectedDecor != null)
					{
						// Saves and deselects the previous item before the new one takes the
						// selection.
						SaveDecorPosition(selectedDecor);
						selectedDecor.SetSelected(false);
						SortDecorationsByYPosition();
					}
					// 新生成的装饰默认为选中状态，并保存为当前选中物体
					decorItem.SetSelected(true);
					selectedDecor = decorItem;

					// 获取新装饰物的ID
					int decorId = (int)data[1];
					
					// 创建新的装饰物实例并添加到装饰物列表中
					TankDecItem newDecor = new TankDecItem(decorId, posX, posY);
					// Copying instanceId onto the component lets SaveDecorPosition and RemoveDecor
					// find this record later.
					decorItem.instanceId = newDecor.instanceId;
					decorItem.id = decorId;

					fishTankInfo.tankDecItems.Add(newDecor);

					// 更新背包中装饰物的持有数量
					Main.model.backPackModel.ChangeTankDecorHold(decorId, -1);
					pageTankDecoration.SetUI();
                    ShowTankIncome();
					// Reports the tank's new decoration count for the decoration achievement.
					AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.TankDecorations, fishTankInfo.tankDecItems.Count);
				}
			}, fishTankInfo, decorId);
		}

		public void ChangeTankFrame(int decorId)
		{	
			// The frame, sand, wall and light setters return early when nothing changed. Otherwise
			// they store the id on the tank, redraw it and refresh the decoration page.
			if (decorId == fishTankInfo.currentFrame)
			{
				// 当前鱼缸装饰框未改变
				return;
			}
			else
			{
				fishTankInfo.currentFrame = decorId;
				string spritePath ="";
				spritePath = "Assets/Images/Tank/Decorations/tankFrame_" + decorId.ToString() + ".png";
				Main.utils.SetImage(tankFrame, spritePath);
				pageTankDecoration.SetUI();
			}
		}
		
		public void ChangeTankSand(int decorId)
		{	
			if (decorId == fishTankInfo.currentSand)
			{
				// 当前鱼缸沙子未改变
				return;
			}
			else
			{
				fishTankInfo.currentSand = decorId;
				string spritePath = "Assets/Images/Tank/Decorations/Sand_" + fishTankInfo.currentSand.ToString() + ".png";
				Main.utils.SetImage(tankSand, spritePath);
				pageTankDecoration.SetUI();
			}
		}
		
		public void ChangeTankWall(int decorId)
		{	
			if (decorId == fishTankInfo.currentWall)
			{
				// 当前鱼缸墙面未改变
				return;
			}
			else
			{
				fishTankInfo.currentWall = decorId;
				string spritePath = "Assets/Images/Tank/Decorations/tankWall_" + fishTankInfo.currentWall.ToString() + ".png";
				Main.utils.SetImage(tankWall, spritePath);
				pageTankDecoration.SetUI();
			}
		}

		public void ChangeTankLight(int decorId)
		{	
			if (decorId == fishTankInfo.currentLight)
			{
				// 当前鱼缸灯光未改变
				return;
			}
			else
			{
				fishTankInfo.currentLight = decorId;
				ShowLight();
				pageTankDecoration.SetUI();
			}
		}

		private void LoadAllDecororations()
		{
			// Destroys the current decoration objects, then loads one prefab per record. Each load
			// completes on its own, and the list is re-sorted after each.
			for (int i = decorContainer.childCount - 1; i >= 0; i--)
			{
				GameObject.Destroy(decorContainer.GetChild(i).gameObject);
			}

            List<TankDecItem> decorations = fishTankInfo.tankDecItems;
			for (int i = 0; i < decorations.Count; i++)
			{
                //75000以上的ID为dlc内容，未获取dlc时不显示
                if (decorations[i].id > 75000 && DLCManager.HasDLC1() == false)
                {
                    continue;
                }
                
				//动态实例化
				string path = string.Format("Assets/Prefabs/TankDec/TankDec_{0}.prefab", decorations[i].id);
				Main.assetMgr.LoadAssetAsync<GameObject>(path, (obj, path, data) =>
				{
					if (obj != null)
					{
					
						// The record comes through data rather than the loop variable, so each
						// callback gets its own item.
						TankDecItem decorData = (TankDecItem)data[0];

						GameObject decorObj = UnityEngine.Object.Instantiate(obj as GameObject);
						decorObj.SetActive(true);
						decorObj.transform.SetParent(decorContainer, false);
						DecorItem decorItem = decorObj.GetComponent<DecorItem>();
						decorItem.id = decorData.id;
						decorItem.instanceId = decorData.instanceId;
						decorObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(decorData.posX, decorData.posY);

						// A flipped record mirrors the child "Image" by negating its x scale.
						if (decorData.flip){
							Transform imageObj = decorObj.transform.Find("Image");
							imageObj.localScale = new Vector3(-imageObj.localScale.x, imageObj.localScale.y, 1);
						}
						SortDecorationsByYPosition();	
					}
				}, decorations[i]);
			}
		}
		private void LoadFixedDecororations()
		{
			string spritePath = "";
			
			// Frame, sand and wall sprites are built from the tank's current ids; the light goes
			// through ShowLight.
			spritePath = "Assets/Images/Tank/Decorations/tankFrame_" + fishTankInfo.currentFrame.ToString() + ".png";
            Main.utils.SetImage(tankFrame, spritePath);

            spritePath = "Assets/Images/Tank/Decorations/Sand_" + fishTankInfo.currentSand.ToString() + ".png";
            Main.utils.SetImage(tankSand, spritePath);
			
			spritePath = "Assets/Images/Tank/Decorations/tankWall_" + fishTankInfo.currentWall.ToString() + ".png";
            Main.utils.SetImage(tankWall, spritePath);
			
			ShowLight();
			
			
		}

		public void OnDecorClicked(DecorItem decor, Vector2 clickPosition)
		{
			// Collects every DecorItem under the click, lowest y first.
			decorStack = GetDecorStackAtPosition(clickPosition);
			
			// Clicking a different item selects the first item of the stack, which may not be the
			// item clicked. Clicking the selected item again steps through the stack: with 3
			// items, index 2 wraps to 0.
			if (decor != selectedDecor)
			{
				currentStackIndex = 0;
			}
			else
			{
				currentStackIndex = (currentStackIndex + 1) % decorStack.Count;
			}

			// 如果之前有选中的物体，保存其位置信息
			if (selectedDecor != null)
			{
				SaveDecorPosition(selectedDecor);
				selectedDecor.SetSelected(false);
				SortDecorationsByYPosition();  // 排序现有的装饰物
			}
			//选中新的物体
			selectedDecor = decorStack[currentStackIndex];
			selectedDecor.SetSelected(true);
		}
		
		private List<DecorItem> GetDecorStackAtPosition(Vector2 position)
		{
			List<DecorItem> allDecors = new List<DecorItem>();
			// Raycasts through the EventSystem and keeps only hits whose own GameObject has a
			// DecorItem.
			PointerEventData pointerData = new PointerEventData(EventSystem.current);
			pointerData.position = position;

			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerData, results);

			foreach (RaycastResult result in results)
			{
				DecorItem decor = result.gameObject.GetComponent<DecorItem>();
				if (decor != null)
				{
					allDecors.Add(decor);
				}
			}

			allDecors.Sort((a, b) => 
				{
					Vector2 PosA = a.GetComponent<RectTransform>().anchoredPosition;
					Vector2 PosB = b.GetComponent<RectTransform>().anchoredPosition;
					return PosA.y.CompareTo(PosB.y);
				}
			);
			return allDecors;
		}

		public void SortDecorationsByYPosition()
		{
			List<DecorItem> allDecors = new List<DecorItem>();
			foreach (Transform child in decorContainer)
			{
				DecorItem decor = child.GetComponent<DecorItem>();
				if (decor != null)
				{
					allDecors.Add(decor);
				}
			}

			// The arguments are swapped, so this sorts by descending y. Higher items get lower
			// sibling indices and draw first, and lower items draw on top. For y = 100, -50, -300
			// the indices become 0, 1, 2.
			allDecors.Sort((a, b) => 
				{
					Vector2 PosA = b.GetComponent<RectTransform>().anchoredPosition;
					Vector2 PosB = a.GetComponent<RectTransform>().anchoredPosition;
					return PosA.y.CompareTo(PosB.y);
				}
			);
			
			for (int i = 0; i < allDecors.Count; i++)
			{
				// A wall decoration is moved to index 0, behind everything processed so far.
				if(allDecors[i].wallDecor)
				{
					allDecors[i].transform.SetSiblingIndex(0);
				}
				else{
					allDecors[i].transform.SetSiblingIndex(i);
				}
				
			}
		}
		
		public void RemoveDecor(DecorItem decor)
		{
			// 增加背包中装饰物数量
			Main.model.backPackModel.ChangeTankDecorHold(decor.id, 1);

			// The record is matched by instanceId, not by decoration id, since one tank can hold
			// several copies of the same id.
			TankDecItem tankDecItem = fishTankInfo.tankDecItems.Find(i => i.instanceId == decor.instanceId);

			if (tankDecItem == null)
			{
				Debug.LogError("找不到装饰物实例: " + decor.instanceId);
				return;
			}

			// 从fishTankInfo.tankDecItems列表中移除对应的装饰物实例
			fishTankInfo.tankDecItems.Remove(tankDecItem);

			//销毁/回收装饰物gameObject
			GameObject.Destroy(decor.gameObject);

			// Clearing the selection stops a later DeselectAllDecor from saving a destroyed item.
			if (selectedDecor == decor)
			{
				selectedDecor = null;
			}
			pageTankDecoration.SetUI();
            ShowTankIncome();
		}

		public void SaveDecorPosition(DecorItem decor)
		{
			// 在fishTankInfo.tankDecItems列表中保存其位置信息
			TankDecItem tankDecItem = fishTankInfo.tankDecItems.Find(i => i.instanceId == decor.instanceId);
			if (tankDecItem == null)
			{
				Debug.LogError("找不到装饰物实例: " + decor.instanceId);
				return;
			}
			RectTransform rectTransform = decor.GetComponent<RectTransform>();
			
			tankDecItem.posX = rectTransform.anchoredPosition.x;
			tankDecItem.posY = rectTransform.anchoredPosition.y;
			tankDecItem.flip = decor.IsFlipped();
		}

		public void ExitDecorMode()
		{
			animator.SetTrigger("NormalMode");
			// The flag is cleared before the items refresh, so they see normal mode.
			// DeselectAllDecor then saves the last selection.
			DecorModeEnabled = false;
			foreach (Transform child in decorContainer)
			{
				DecorItem item = child.GetComponent<DecorItem>();
				if (item != null)
				{
					item.UpdateInteractionState();
				}
			}
			DeselectAllDecor();
		}

		public void DeselectAllDecor()
		{
			if (selectedDecor != null)
			{
				SaveDecorPosition(selectedDecor);
				selectedDecor.SetSelected(false);
				selectedDecor = null;
				SortDecorationsByYPosition();  // 排序现有的装饰物
			}
		}
	}
}
