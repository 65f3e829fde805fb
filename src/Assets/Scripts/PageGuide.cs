/*
 * Shows a multi-page tutorial popup for one guide id. Each page is a sprite loaded asynchronously
 * by path, plus a set of positioned text labels from config. The Next button advances the page
 * index; after the last page the guide id is recorded as completed and the popup closes itself.
 * Labels are pooled between pages, and loaded sprites are tracked so they are released when the
 * popup is disabled or when a load finishes after the page changed.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class PageGuide : BaseScriptPopup
    {
        public Image image;
        public Button btnNext;
        /// <summary>
        /// Sprites received from the asset manager for this popup; OnDisable releases each of them.
        /// </summary>
        private List<Sprite> sprites = new List<Sprite>();

        public Transform BaseText;
        public Transform textContent;
        /// <summary>
        /// Label pool: useTexts are shown on the current page, and hidden idleTexts are reused
        /// before BaseText is cloned again.
        /// </summary>
        private List<Transform> useTexts = new List<Transform>();
        private List<Transform> idleTexts = new List<Transform>();

        private int index;
        private Fg_guide guideCfg;
        /// <summary>
        /// data[0] must be the guide id as an int. The image stays hidden until the first sprite
        /// arrives, and the page index restarts at 0.
        /// </summary>
        public override void Init(object[] data)
        {
            base.Init(data);
            image.gameObject.SetActive(false);
            sprites.Clear();

            int guideId = (int)data[0];
            index = 0;
            ClearTexts();
            guideCfg = Main.config.Fg_guide.GetValue(guideId);

            ShowImage();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            btnNext.onClick.AddListener(OnClickBtnNext);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnNext.onClick.RemoveListener(OnClickBtnNext);
            // Walks backwards so removing from the list does not skip entries, returning every
            // tracked sprite to the asset manager.
            for (int i = sprites.Count - 1; i >= 0; i--)
            {
                var sprite = sprites[i];
                sprites.Remove(sprite);
                Main.assetMgr.Release(sprite);
            }
        }

        private void ShowImage()
        {
            // The path is built from the current page's image name, so a name "3" gives
            // Assets/Images/Tutorial/Tutorial_3.png.
            string imagePath = "Assets/Images/Tutorial/Tutorial_" + guideCfg.images[index] + ".png";
            SetImage(image, imagePath);
        }

        private void OnClickBtnNext()
        {
            index++;
            // Once index runs past the last image, the guide id goes into completedGuides before
            // the popup closes. texts needs one array per image, since ShowText reads it with the
            // same index.
            if (index < guideCfg.images.Length)
            {
                ShowImage();
            }
            else
            {
                Main.model.guideModel.completedGuides.Add(guideCfg.id);
                Main.popMgr.CloseGuidePopup(Main.prefabPaths.PageGuide, gameObject);
            }
        }

        /// <summary>
        /// 设置某个图片的贴图
        /// </summary>
        private void SetImage(Image image, string url, bool isNativeSize = false)
        {
            // The page number is captured at request time. If Next was pressed or the Image
            // destroyed before the load completes, the sprite is released instead of shown. Texts
            // are rebuilt only when the picture appears, so a page's labels show together with its
            // image.
            int page = index;
            Main.assetMgr.LoadAssetAsync<Sprite>(url, (sprite, path, data) => {
                if (sprite != null && image != null && page == index)
                {
                    image.gameObject.SetActive(true);
                    image.sprite = sprite as Sprite;
                    sprites.Add(image.sprite);
                    if (isNativeSize)
                    {
                        image.SetNativeSize();
                    }

                    ClearTexts();
                    ShowText();
                }
                else if (sprite != null)
                {
                    //已翻页或已关闭，不再显示，释放
                    Main.assetMgr.Release(sprite);
                }
            });
        }
        
        private void ShowText()
        {
            // Ids missing from Fg_guide_text are skipped; pos supplies the local x and y of each
            // label.
            int[] textIds = guideCfg.texts[index];
            for (int i = 0; i < textIds.Length; i ++)
            {
                var textCfg = Main.config.Fg_guide_text.GetValue(textIds[i]);
                if (textCfg != null)
                {
                    Transform showText = null;
                    if (idleTexts.Count > 0)
                    {
                        showText = idleTexts[0];
                        idleTexts.RemoveAt(0);
                    }
                    else
                    {
                        // Clones are parented with worldPositionStays false, so their local
                        // position and scale are kept relative to textContent.
                        showText = GameObject.Instantiate(BaseText.gameObject).transform;
                        showText.SetParent(textContent, false);
                    }
                    useTexts.Add(showText);
                    showText.gameObject.SetActive(true);
                    showText.localPosition = new Vector3(textCfg.pos[0], textCfg.pos[1], 0);
                    Text text = showText.GetComponent<Text>();
                    text.text = Main.config.Fg_language.GetLanguageText(textCfg.text);
                    //对齐方式 alignment_LR：1 左；2 中；其他 右    alignment_UD：1 上；2 中；其他 下
                    if (textCfg.alignment_LR == 1)
                    {
                        if (textCfg.alignment_UD == 1)
                        {
                            text.alignment = TextAnchor.UpperLeft;
                        }
                        else if (textCfg.alignment_UD == 2)
                        {
                            text.alignment = TextAnchor.MiddleLeft;
                        }
                        else
                        {
                            text.alignment = TextAnchor.LowerLeft;
                        }

                    }
                    else if (textCfg.alignment_LR == 2)
                    {
                        if (textCfg.alignment_UD == 1)
                        {
                            text.alignment = TextAnchor.UpperCenter;
                        }
                        else if (textCfg.alignment_UD == 2)
                        {
                            text.alignment = TextAnchor.MiddleCenter;
                        }
                        else
                        {
                            text.alignment = TextAnchor.LowerCenter;
                        }
                    }
                    else
                    {
                        if (textCfg.alignment_UD == 1)
                        {
                            text.alignment = TextAnchor.UpperRight;
                        }
                        else if (textCfg.alignment_UD == 2)
                        {
                            text.alignment = TextAnchor.MiddleRight;
                        }
                        else
                        {
                            text.alignment = TextAnchor.LowerRight;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏所有文本
        /// </summary>
        private void ClearTexts()
        {
            // Hides every shown label and moves it to the idle pool; iterating backwards keeps
            // Remove from skipping items.
            for (int i = useTexts.Count - 1; i >= 0; i--)
            {
                Transform t = useTexts[i];
                t.gameObject.SetActive(false);
                useTexts.Remove(t);
                idleTexts.Add(t);
            }            
        }
    }
}
