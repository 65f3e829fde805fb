/*
 * Timed fish-catching minigame popup. Init receives a list of fish configs, creates one physics
 * body per fish, and widens the player's bar by how far strength exceeds the map difficulty. Play
 * begins only after the player holds the cursor over the bar for a short countdown. Fish are then
 * launched one by one, and the bar follows the mouse: Update computes a smoothed target speed and
 * FixedUpdate applies the force. MiniGameFish reports catches and misses through the static
 * events; when every fish has ended, the result is shown and OnAidFinish is sent with the caught
 * configs. If play has not started 30 seconds after Start, the popup closes with an empty result.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class MiniGame : BaseScriptPopup
    {
        public Transform fishesContainer;
        public Rigidbody2D fish;
        public Rigidbody2D slideBar;
        public Collider2D slideBarTrigger;
        public Text result;
        public Image startStress;
        public GameObject splash;
        public RectTransform startCountDownBar;
        public Image zoneBg;
        public Image border;
        public Image resultImage;
        public List<Color> colors;
        public AudioSource audioSource;

        /// <summary>
        /// Seconds the cursor must stay on the bar before play starts.
        /// </summary>
        private const float maxStartCountDown = 0.35f;
        private List<FishObject> fishList;
        private List<Fg_fish> successFishList;
        private List<FishObject> endFishList;
        private RectTransform barRectTransform;
        /// <summary>
        /// Starts as true, so Update and FixedUpdate do not steer the bar until MiniGameStart
        /// clears it.
        /// </summary>
        private bool finished = true;
        private bool started;
        private float startCountDown = maxStartCountDown;
        private int relativeDiff; // 差值
        private Canvas canvas;
        private float horizontalLimit; // 横轴限制
        private Vector2 targetVelocity;
        private Vector2 currentVelocity;
        /// <summary>
        /// Handle to the 30-second timeout coroutine. Start keeps it so it can restart the timeout,
        /// and MiniGameStart keeps it so it can cancel it.
        /// </summary>
        private System.Collections.IEnumerator waitStartGame;

        /// <summary>
        /// The events are static so MiniGameFish can raise them without a reference to the popup.
        /// An enabled MiniGame subscribes in OnEnable and unsubscribes in OnDisable.
        /// </summary>
        public static event Action<Collider2D> OnFishSucess;

        public static void TriggerFishSucess(Collider2D collider)
        {
            OnFishSucess?.Invoke(collider);
        }

        public static event Action<Collider2D> OnFishFail;

        public static void TriggerFishFail(Collider2D collider)
        {
            OnFishFail?.Invoke(collider);
        }

        [Header("Movement Settings")]
        [SerializeField] private float maxSpeed = 10f;
        [SerializeField] private float acceleration = 25f;
        [SerializeField] private float movementSmoothing = 0.02f;

        protected override void OnEnable()
        {
            base.OnEnable();
            OnFishSucess += HandleSuccess;
            OnFishFail += HandleFail;
            barRectTransform = slideBar.GetComponent<RectTransform>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            OnFishSucess -= HandleSuccess;
            OnFishFail -= HandleFail;
        }

        public override void Init(object[] data)
        {
            base.Init(data);

            Log.Info("打开小游戏！");

            // data[0] must be a List<Fg_fish>; each entry gets one fish body.
            List<Fg_fish> fishList1 = data[0] as List<Fg_fish>;

            successFishList = new List<Fg_fish>();
            endFishList = new List<FishObject>();
            fishList = new List<FishObject>();

            for (int i = 0; i < fishList1.Count; i++)
            {
                Rigidbody2D fishRb;
                // The first fish reuses the template body and the rest are cloned into
                // fishesContainer. HandleSuccess and HandleFail look up a fish's entry by its
                // sibling index, so the container's child order must match fishList.
                if (i == 0)
                {
                    fishRb = fish;
                }
                else
                {
                    fishRb = Instantiate(fish, fishesContainer);
                }
                fishList.Add(new FishObject()
                {
                    rigidbody = fishRb,
                    fishCfg = fishList1[i]
                });
                string path = @$"Assets/Images/Fishs/fish_{fishList1[i].id}.png";
                Main.utils.SetImage(fishRb.transform.Find("GameObject/Image").GetComponent<Image>(), path);
                // The tint is chosen by rarity, which is 1-based: rare 1 uses colors[0].
                fishRb.transform.Find("GameObject/Image").GetComponent<Image>().color = colors[fishList1[i].rare - 1];
            }

            relativeDiff = Main.model.playerModel.strengthCfg.value - Main.model.mapModel.curMapInfo.mapCfg.difficulty; // 差值
            // relativeDiff is clamped to 0..200, so the bar grows by up to double its width.
            // Example: with strength 50 above difficulty, a 300-wide bar becomes 300 × 1.25 = 375.
            // A negative difference leaves the width unchanged.
            float barX = barRectTransform.sizeDelta.x * (1 + Mathf.Clamp(relativeDiff, 0, 200) / 200f); // 滑条长度
            barRectTransform.sizeDelta = new Vector2(barX, barRectTransform.sizeDelta.y);
        }

        protected override void Start()
        {
            base.Start();
            canvas = GetComponentInParent<Canvas>();
            horizontalLimit = 800;
            // Both colliders are resized to the bar's width after Init has widened it, so catches
            // match the visible bar.
            slideBar.GetComponent<BoxCollider2D>().size = new Vector2(barRectTransform.rect.width, slideBar.GetComponent<BoxCollider2D>().size.y);
            slideBarTrigger.GetComponent<BoxCollider2D>().size = new Vector2(barRectTransform.rect.width, slideBar.GetComponent<BoxCollider2D>().size.y);
            slideBar.transform.localPosition = new Vector2( 0,slideBar.transform.localPosition.y);
            // Update holds the start countdown until guide 9805 is completed.
            if (!Main.model.guideModel.IsCompletedGuid(9805))
            {
                Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, new object[] { 9805 });           
            }
            // Any previous timeout is stopped first so only one runs.
            if (waitStartGame != null)
            {
                StopCoroutine(waitStartGame);
            }
            waitStartGame = WaitStartGame();
            StartCoroutine(waitStartGame);
        }

        protected override void Update()
        {
            base.Update();
            if (!started)
            {
                if (!Main.model.guideModel.IsCompletedGuid(9805)) return;
                Vector2 mousePosition = Input.mousePosition;
                // Maps the bar's local rect to pixel offsets from the screen centre, assuming a
                // 2560×1440 layout, and tests whether the cursor is inside. Example: a bar at x 0
                // with width 300 on a 1920-wide screen spans 960 ± 112.5 pixels.
                if (mousePosition.x - Screen.width / 2f > ((float)barRectTransform.localPosition.x + barRectTransform.rect.xMin) / 2560f * Screen.width &&
                    mousePosition.x - Screen.width / 2f < ((float)barRectTransform.localPosition.x + barRectTransform.rect.xMax) / 2560f * Screen.width &&
                    mousePosition.y - Screen.height / 2f > ((float)barRectTransform.localPosition.y + barRectTransform.rect.yMin) / 1440f * Screen.height &&
                    mousePosition.y - Screen.height / 2f < ((float)barRectTransform.localPosition.y + barRectTransform.rect.yMax) / 1440f * Screen.height)
                {
                    startCountDown -= Time.deltaTime;
                    startStress.gameObject.SetActive(false);
                    if (startCountDown <= 0)
                    {
                        started = true;
                        StartCoroutine(MiniGameStart());
                    }
                }
                else
                {
                    // Leaving the bar resets the countdown and shows the prompt again. The
                    // countdown bar's height shows the fraction of time still remaining.
                    startCountDown = 0.35f;
                    startStress.gameObject.SetActive(true);
                }
                startCountDownBar.localScale = new Vector3(1, startCountDown / 0.35f, 1);
                return;
            }


            // Steering stops once all fish have ended.
            if (finished) return;

            // 计算鼠标当前位置和滑动条之间的距离
            Vector2 mousePositionInBar;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), Input.mousePosition, canvas.worldCamera, out mousePositionInBar);

            // The cursor is measured in the popup's local space and clamped to ±800, and its
            // offset from the bar is normalized to -1..1. Example: cursor at 400 with the bar at 0
            // gives 0.5, a target speed of 5 when maxSpeed is 10.
            float barOffsetFactor = Mathf.Clamp(mousePositionInBar.x, -horizontalLimit, horizontalLimit);
            float barDistacnce = barOffsetFactor - barRectTransform.localPosition.x;

            // 限制距离在一个合理的范围内
            float distanceFactor = Mathf.Clamp(barDistacnce / horizontalLimit, -1, 1);

            // 使用平滑阻尼算法逐渐调整滑动条的速度
            targetVelocity = Vector2.SmoothDamp(targetVelocity, new Vector2(distanceFactor * maxSpeed, 0), ref currentVelocity, movementSmoothing);
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if (started && !finished)
            {
                // The force is proportional to the gap between target and current speed, so the
                // bar eases toward the target; the clamp below then caps its speed at maxSpeed.
                float force = (targetVelocity.x - slideBar.velocity.x) * acceleration;

                // 应用力到Rigidbody以移动游戏对象
                slideBar.AddForce(new Vector2(force, 0));

                // 限制速度的大小以防止过快的加速
                slideBar.velocity = new Vector2(Mathf.Clamp(slideBar.velocity.x, -maxSpeed, maxSpeed), slideBar.velocity.y);
            }
        }

        private IEnumerator MiniGameStart()
        {
            yield return new WaitForSeconds(0.1f);
            // Cancelling the timeout here means it fires only if play never starts.
            StopCoroutine(waitStartGame);
            waitStartGame = null;
            finished = false;
            splash.SetActive(true);
            for (int i = 0; i < fishList.Count; i++)
            {
                fishList[i].rigidbody.gameObject.SetActive(true);
                // Random start position: x from -470 to 469 and y from 200 to 309, because integer
                // Random.Range excludes its upper bound.
                fishList[i].rigidbody.transform.localPosition = new Vector2(UnityEngine.Random.Range(-470, 470), UnityEngine.Random.Range(200, 310));
                // 运动速度
                float velocity = 0.0035f + fishList[i].fishCfg.rare * 0.00035f;
                // Half the fish head down and right, the rest down and left. The direction is
                // normalized, so only the rarity-based velocity sets the impulse strength; rare 3
                // gives 0.0035 + 3 × 0.00035 = 0.00455.
                if (UnityEngine.Random.value >= 0.5)
                {
                    Vector2 force = new Vector2(UnityEngine.Random.Range(3f, 6f), UnityEngine.Random.Range(-6f, -3f)).normalized;
                    fishList[i].rigidbody.AddForce(force * velocity, ForceMode2D.Impulse);
                }
                else
                {
                    Vector2 force = new Vector2(UnityEngine.Random.Range(-6f, -3f), UnityEngine.Random.Range(-6f, -3f)).normalized;
                    fishList[i].rigidbody.AddForce(force * velocity, ForceMode2D.Impulse);
                }

                //// 鱼的方向
                fishList[i].rigidbody.transform.GetChild(0).rotation = Quaternion.FromToRotation(Vector2.left, fishList[i].rigidbody.velocity);

                // Fish are released one at a time, 0.9 to 1.5 seconds apart.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.9f, 1.5f));
            }
        }

        private void HandleSuccess(Collider2D collider)
        {
            int index = collider.transform.GetSiblingIndex();
            // endFishList makes each fish count once, even if it touches the bar or the fail line
            // again.
            if (!endFishList.Contains(fishList[index]))
            {
                // The pitch rises a whole tone with each catch: the first catch plays at 2^(-2/6)
                // ≈ 0.79 and the third at 1.0.
                audioSource.pitch = Mathf.Pow(2, (successFishList.Count - 2) / 6f);
                audioSource.Play();
                successFishList.Add(fishList[index].fishCfg);
                endFishList.Add(fishList[index]);
                CheckFinished();
            }
        }

        private void HandleFail(Collider2D collider)
        {
            int index = collider.transform.GetSiblingIndex();
            if (!endFishList.Contains(fishList[index]))
            {
                endFishList.Add(fishList[index]);
                CheckFinished();
            }

        }

        /// <summary>
        /// The game ends once every fish has been caught or has failed; the result text is shown
        /// and the popup closes two seconds later.
        /// </summary>
        private void CheckFinished()
        {
            if (endFishList.Count == fishList.Count)
            {
                result.gameObject.SetActive(true);
                result.text = Main.config.Fg_language.GetLanguageText("L_991104", successFishList.Count);
                StartCoroutine(CloseMiniGame());
            }
        }

        private IEnumerator CloseMiniGame()
        {
            yield return new WaitForSeconds(2f);
            Main.evtMgr.Send(Framework.EventType.OnAidFinish, new object[] { successFishList });
            OnClickClose();
        }

        /// <summary>
        /// Fires 30 seconds after Start unless MiniGameStart cancels it. It then reports the
        /// still-empty catch list and closes the popup.
        /// </summary>
        private IEnumerator WaitStartGame()
        {
            yield return new WaitForSeconds(30);
            Main.evtMgr.Send(Framework.EventType.OnAidFinish, new object[] { successFishList });
            OnClickClose();
            waitStartGame = null;
        }

        private class FishObject
        {
            public Rigidbody2D rigidbody;
            public Fg_fish fishCfg;
        }
    }
}
