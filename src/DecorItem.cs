/*
 * Lets the player select, move, flip and remove a decor item placed in a tank.
 * Tank.DecorModeEnabled decides whether the item receives pointer events at all. A click is
 * reported to Tank, which calls SetSelected to show or hide the outline and the control panel.
 * Dragging works only when it starts on the move button. The position is clamped to the parent's
 * collider on every drag frame and saved through Tank once, on release. Flipping and removing also
 * go through the Tank singleton.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProjectCode
{
    public class DecorItem : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public int id;
        public string instanceId; // 装饰物唯一ID
        /// <summary>
        /// Selects the vertical clamping branch in ClampPositionInTank; wall decor may sit 20 units
        /// below the tank's lower bound.
        /// </summary>
        public bool wallDecor;

        // UI控制元素
        [Header("References")]
        public Image decorImage;
        public GameObject selectionOutline;
        public GameObject controlPanel;
        public Button moveButton;
        public Button flipButton;
        public Button removeButton;

        // 拖拽相关
        private RectTransform rectTransform;
        private Camera uicamera;
        private Collider2D tankBounds;
        private Collider2D decorCollider; // 装饰物碰撞器

        private CanvasGroup canvasGroup;

        // 控制按钮相对位置
        private Vector3 buttonOffset = new Vector3(0, 150, 0);

        /// <summary>
        /// The start values are kept so that each OnDrag measures the total offset from the press
        /// point instead of adding per-frame deltas, so clamping in one frame never shifts the
        /// frames after it.
        /// </summary>
        private Vector2 dragStartPosition; // 拖拽起始位置（屏幕坐标）
        private Vector3 decorStartPosition; // 装饰物起始位置（世界坐标）
        private bool isDragging = false;
        private bool isSelected = false; // 是否被选中

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            uicamera = GameObject.Find("UICamera").GetComponent<Camera>();
            decorCollider = GetComponent<Collider2D>(); // 获取装饰物碰撞器
            canvasGroup = GetComponent<CanvasGroup>();

            // Runs the mode check at once so that a decor created while edit mode is off starts
            // unclickable and unselected; this needs canvasGroup, selectionOutline and
            // controlPanel already assigned.
            UpdateInteractionState();

            flipButton.onClick.AddListener(OnFlipButtonClicked);
            removeButton.onClick.AddListener(OnRemoveButtonClicked);
        }

        void Start()
        {
            // The tank bounds come from the parent's collider; until Start has run, or if the
            // parent has no collider, ClampPositionInTank leaves positions unclamped.
            tankBounds = transform.parent.GetComponent<Collider2D>();
        }

        public void UpdateInteractionState()
        {
            bool isEditMode = Tank.DecorModeEnabled;

            // 装饰模式关闭时禁用射线
            canvasGroup.blocksRaycasts = isEditMode;

            // 关闭装饰模式时，取消所有选择
            if (!isEditMode)
            {
                SetSelected(false);
            }
        }

        public void SetSelected(bool selected)
        {
            isSelected = selected;
            selectionOutline.SetActive(selected);
            controlPanel.SetActive(selected);

            if (selected)
            {
                // 选中时移到最前面
                rectTransform.SetAsLastSibling();
                // The nested Canvas is added only once per panel. overrideSorting on sorting layer
                // UI1 with order 100 draws the panel above sibling UI, and the GraphicRaycaster
                // lets the panel's buttons still take clicks on their own canvas. Layer 5 is
                // Unity's built-in UI layer.
                if (controlPanel.GetComponent<Canvas>() == null)
                {
                    controlPanel.layer = 5;
                    var canvas = controlPanel.AddComponent<Canvas>();
                    canvas.overrideSorting = true;
                    controlPanel.AddComponent<GraphicRaycaster>();
                    var render = controlPanel.GetComponent<Renderer>();
                    if (render != null)
                    {
                        render.sortingLayerName = "UI1";
                        render.sortingOrder = 100;
                    }
                    canvas.sortingLayerName = "UI1";
                    canvas.sortingOrder = 100;
                }
            }
        }

        public bool IsFlipped()
        {
            // The flip state is read from the sign of the image's x scale, which
            // OnFlipButtonClicked toggles.
            return decorImage.transform.localScale.x < 0;
        }

        /// <summary>
        /// Every click goes to Tank with the screen position, whether selected or not; this method
        /// changes no selection itself.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // 通知Tank管理器被点击（无论是否选中状态）
            Tank.Instance.OnDecorClicked(this, eventData.position);
        }

        void OnFlipButtonClicked()
        {
            // Negating x mirrors the image, and z is forced to 1; the new scale is saved through
            // Tank right after.
            decorImage.transform.localScale = new Vector3(
                -decorImage.transform.localScale.x,
                decorImage.transform.localScale.y,
                1
            );
            Tank.Instance.SaveDecorPosition(this);
        }

        void OnRemoveButtonClicked()
        {
            Tank.Instance.RemoveDecor(this);
        }

        // 拖拽开始（绑定到MoveButton）
        public void OnBeginDrag(PointerEventData eventData)
        {
            // 检查鼠标是否在按钮上
            if (!RectTransformUtility.RectangleContainsScreenPoint(
                moveButton.GetComponent<RectTransform>(),
                eventData.position,
                uicamera))
                return;

            // A drag only starts when the press lies inside moveButton's rect; otherwise
            // isDragging stays false and OnDrag and OnEndDrag do nothing. The button is greyed
            // while dragging.
            isDragging = true;
            dragStartPosition = eventData.position;
            decorStartPosition = transform.position; // 记录装饰物初始位置
            moveButton.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
        }

        // 拖拽中
        public void OnDrag(PointerEventData eventData)
        {
            // Both screen points are projected at the decor's distance from the camera, so the
            // world delta matches the decor's depth. For example, moving the pointer from
            // (100,100) to (160,100) adds the world-space width of 60 pixels at that depth to
            // decorStartPosition before clamping.
            if (!isDragging) return;

            // 将屏幕位移量转换为世界空间位移
            Vector3 worldDelta =
                uicamera.ScreenToWorldPoint(new Vector3(eventData.position.x,
                                                        eventData.position.y,
                                                        transform.position.z - uicamera.transform.position.z)) -
                uicamera.ScreenToWorldPoint(new Vector3(dragStartPosition.x,
                                                        dragStartPosition.y,
                                                        transform.position.z - uicamera.transform.position.z));

            // 目标位置 = 初始位置 + 位移量
            Vector3 targetPos = decorStartPosition + worldDelta;

            // 应用边界限制
            transform.position = ClampPositionInTank(targetPos);
        }

        // 拖拽结束
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!isDragging) return;
            isDragging = false;
            // The position is saved only once, on release, and the button colour is restored.
            Tank.Instance.SaveDecorPosition(this);
            moveButton.GetComponent<Image>().color = Color.white;
        }

        // 视口边界限制
        private Vector3 ClampPositionInTank(Vector3 targetPos)
        {
            // Without a tank collider the target passes through unchanged.
            if (tankBounds == null)
                return targetPos;

            Bounds tankBoundsMap = tankBounds.bounds; // 边界

            if (!wallDecor)
            {
                Bounds decorBounds = decorCollider.bounds; // 装饰物

                // 计算有效边界（考虑装饰物尺寸）
                float minX = tankBoundsMap.min.x + decorBounds.extents.x;
                // X is kept half the decor's width in from each side so the collider stays inside
                // the tank horizontally; e.g. tank x from -5 to 5 with extents.x 1 gives x in [-4,
                // 4].
                float maxX = tankBoundsMap.max.x - decorBounds.extents.x;

                // 特殊处理：只检查顶部边界
                float minY = tankBoundsMap.min.y;
                // Y runs from the tank's bottom to its top minus the decor's full height (2 ×
                // extents.y); e.g. tank y from -5 to 5 with extents.y 1 gives y in [-5, 3].
                float maxY = tankBoundsMap.max.y - 2 * decorBounds.extents.y;

                // 限制位置（保持底部不出底部，顶部不出顶部）
                targetPos.x = Mathf.Clamp(targetPos.x, minX, maxX);
                targetPos.y = Mathf.Clamp(targetPos.y, minY, maxY);
            }
            else
            {
                Bounds decorBounds = decorCollider.bounds; // 装饰物

                // 计算有效边界（考虑装饰物尺寸）
                float minX = tankBoundsMap.min.x + decorBounds.extents.x;
                float maxX = tankBoundsMap.max.x - decorBounds.extents.x;

                float minY = tankBoundsMap.min.y;
                float maxY = tankBoundsMap.max.y - 2 * decorBounds.extents.y;

                // 限制位置（保持底部不出底部，顶部不出顶部）
                targetPos.x = Mathf.Clamp(targetPos.x, minX, maxX);
                // Wall decor uses the same limits, except that y may go 20 units below the tank's
                // bottom.
                targetPos.y = Mathf.Clamp(targetPos.y, minY - 20, maxY);
                Debug.Log(minY.ToString() + ", " + maxY.ToString());
            }


            return targetPos;
        }
    }
}
