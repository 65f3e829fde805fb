/*
 * Drives the fishing cat's visuals and sounds, reachable through the static Instance. Callers set
 * the caught fish with SetFishImage, as one config or as a list cloned into fishContainer, then
 * reveal them and call FishIntoBasketAni as each lands. The state methods write
 * Game.curFishingState. Decorations for the back, front, middle and basket slots, and the hat
 * material, are loaded from the backpack model on enable and updated per OnCatDecChange. Basket
 * glow effects follow the highest rarity in the fish basket, refreshed on enable and on each fish
 * count change.
 */
using Framework;
using ProjectCode;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventType = Framework.EventType;

public class CatAnimatorCtrl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one reachable.
    /// </summary>
    [HideInInspector]
    public static CatAnimatorCtrl Instance = null;
    public Animator anim = null;
    public Animator basket = null;
    public SpriteRenderer fishImage = null;
    public GameObject glitter = null;
    public GameObject basketFx1;
    public GameObject basketFx2;
    public GameObject basketFx3;
    public GameObject basketFx4;
    public GameObject exclamation = null;
    public GameObject Shine = null;

    public SpriteRenderer decBack = null;
    public SpriteRenderer decFront = null;
    public SpriteRenderer decMiddle = null;
    public SpriteRenderer decBasket = null;

    /// <summary>
    /// Indexed by catDecHat - 7150; for example, hat 7152 uses index 2. The material is applied to
    /// both the cat sprite and its CatTransition child.
    /// </summary>
    public List<Material> hatMaterials = new List<Material>();

    /// <summary>
    /// The template's scale is captured once, and each fish is scaled from it by tank_size, so
    /// scales never compound.
    /// </summary>
    Vector3 fishSize;
    /// <summary>
    /// Parent of the template fish image, which is child 0; clones for multiple catches are added
    /// here.
    /// </summary>
    Transform fishContainer;
    List<FishInfo> fishList;
    Fg_fish fishCfg;
    /// <summary>
    /// multiple chooses whether FishIntoBasketAni reads fishList[index] or isRarity; index advances
    /// once per fish landed.
    /// </summary>
    bool multiple;
    int index;
    bool isRarity;

    void Awake()
    {
        Instance = this;
        fishSize = fishImage.transform.localScale;
        fishContainer = fishImage.transform.parent;
    }

    void OnEnable()
    {
        Main.evtMgr.On(EventType.OnShowBtnAid, OnRevShowBtnAid, this);
        Main.evtMgr.On(EventType.OnHideBtnAid, OnRevHideBtnAid, this);
        Main.evtMgr.On(EventType.OnFishCountChange, OnRevFishCountChange, this);
        Main.evtMgr.On(EventType.OnCatDecChange, OnRevCatDecChange, this);
        // Refreshed directly on enable because events sent while disabled are not received.
        OnRevFishCountChange(null);
        SetDecorations();
    }

    void OnDisable()
    {
        Main.evtMgr.Off(EventType.OnShowBtnAid, OnRevShowBtnAid, this);
        Main.evtMgr.Off(EventType.OnHideBtnAid, OnRevHideBtnAid, this);
        Main.evtMgr.Off(EventType.OnFishCountChange, OnRevFishCountChange, this);
        Main.evtMgr.Off(EventType.OnCatDecChange, OnRevCatDecChange, this);
    }

    /// <summary>
    /// For each slot, id 0 clears the sprite, except the basket, which falls back to dec_7000. Back
    /// and front decorations whose config has animation 1 enable their Animator and play state
    /// "dec_&lt;id&gt;"; other decorations load "dec_&lt;id&gt;.png", or the DLC1 folder for the
    /// DLC ids. The middle slot never animates.
    /// </summary>
    void SetDecorations()
    {
        if (Main.model.backPackModel.curCatDec.catDecBack == 0)
        {
            decBack.sprite = null;
        }
        else
        {
            if (Main.config.Fg_catdec.GetValue(Main.model.backPackModel.curCatDec.catDecBack).animation == 1)
            {
                Animator animator = decBack.GetComponent<Animator>();
                animator.enabled = true;
                animator.Play(string.Format("dec_{0}", Main.model.backPackModel.curCatDec.catDecBack));
            }
            else
            {
                string path = "";
                if (Main.model.backPackModel.curCatDec.catDecBack == DLCManager.DLC1_UMBRELLA)
                {
                    path = string.Format("Assets/DLCAssets/DLC1/dec_{0}.png", DLCManager.DLC1_UMBRELLA);
                }
                else
                {
                    path = "Assets/Images/Decorations/dec_" + (Main.model.backPackModel.curCatDec.catDecBack).ToString() + ".png";
                }
                Main.utils.SetImage(decBack, path);
            }
        }
        if (Main.model.backPackModel.curCatDec.catDecFront == 0)
        {
            decFront.sprite = null;
        }
        else
        {
            if (Main.config.Fg_catdec.GetValue(Main.model.backPackModel.curCatDec.catDecFront).animation == 1)
            {
                Animator animator = decFront.GetComponent<Animator>();
                animator.enabled = true;
                animator.Play(string.Format("dec_{0}", Main.model.backPackModel.curCatDec.catDecFront));
            }
            else
            {
                string path = "Assets/Images/Decorations/dec_" + (Main.model.backPackModel.curCatDec.catDecFront).ToString() + ".png";
                Main.utils.SetImage(decFront, path);
            }          
        }
        if (Main.model.backPackModel.curCatDec.catDecMiddle == 0)
        {
            decMiddle.sprite = null;
        }
        else
        {
            string path = "Assets/Images/Decorations/dec_" + (Main.model.backPackModel.curCatDec.catDecMiddle).ToString() + ".png";
            Main.utils.SetImage(decMiddle, path);
        }
        if (Main.model.backPackModel.curCatDec.catDecBasket == 0)
        {
            string path = "Assets/Images/Decorations/dec_7000.png";
            Main.utils.SetImage(decBasket, path);
        }
        else
        {
            string path = "";
            if (Main.model.backPackModel.curCatDec.catDecBasket == DLCManager.DLC1_BASKET)
            {
                path = string.Format("Assets/DLCAssets/DLC1/dec_{0}.png", DLCManager.DLC1_BASKET);
            }
            else
            {
                path = "Assets/Images/Decorations/dec_" + (Main.model.backPackModel.curCatDec.catDecBasket).ToString() + ".png";
            }
            Main.utils.SetImage(decBasket, path);
        }

        // For example, catDecHat 7150 gives index 0, the first material.
        int hatIndex = Main.model.backPackModel.curCatDec.catDecHat - 7150;
        GetComponent<SpriteRenderer>().material = hatMaterials[hatIndex];
        transform.Find("CatTransition").GetComponent<SpriteRenderer>().material = hatMaterials[hatIndex];
    }

    /// <summary>
    /// data[0] is the Fg_catdec; type selects the slot, with 1 back, 2 front, 3 middle, 4 basket
    /// and 5 hat. Unlike SetDecorations, clearing a slot or switching it to a still image rebinds
    /// and disables the Animator, so an earlier animated decoration stops playing.
    /// </summary>
    void OnRevCatDecChange(object[] data)
    {
        Fg_catdec fg_catdec = (Fg_catdec)data[0];
        if (fg_catdec.type == 1)
        {
            Animator animator = decBack.GetComponent<Animator>();
            if (fg_catdec.id == 0)
            {
                animator.Rebind();
                animator.enabled = false;
                decBack.sprite = null;
            }
            else
            {
                if (Main.config.Fg_catdec.GetValue(fg_catdec.id).animation == 1)
                {
                    animator.enabled = true;
                    animator.Play(string.Format("dec_{0}", fg_catdec.id));
                }
                else
                {
                    animator.Rebind();
                    animator.enabled = false;
                    string path = "";
                    if(fg_catdec.id == DLCManager.DLC1_UMBRELLA)
                    {
                        path = string.Format("Assets/DLCAssets/DLC1/dec_{0}.png", DLCManager.DLC1_UMBRELLA);
                    }
                    else
                    {
                        path = string.Format("Assets/Images/Decorations/dec_{0}.png", fg_catdec.id);
                    }                   
                    Main.utils.SetImage(decBack, path);
                }
            }
        }
        else if (fg_catdec.type == 2)
        {
            Animator animator = decFront.GetComponent<Animator>();
            if (fg_catdec.id == 0)
            {
                animator.Rebind();
                animator.enabled = false;
                decFront.sprite = null;
            }
            else
            {
                if (Main.config.Fg_catdec.GetValue(fg_catdec.id).animation == 1)
                {
                    animator.enabled = true;
                    animator.Play(string.Format("dec_{0}", fg_catdec.id));
                }
                else
                {
                    animator.Rebind();
                    animator.enabled = false;
                    string path = "Assets/Images/Decorations/dec_" + (fg_catdec.id).ToString() + ".png";
                    Main.utils.SetImage(decFront, path);
                }
            }
        }
        else if (fg_catdec.type == 3)
        {
            if (fg_catdec.id == 0)
            {
                decMiddle.sprite = null;
            }
            else
            {
                string path = "Assets/Images/Decorations/dec_" + (fg_catdec.id).ToString() + ".png";
                Main.utils.SetImage(decMiddle, path);
            }
        }
        else if (fg_catdec.type == 4)
        {
            if (fg_catdec.id == 0)
            {
                string path = "Assets/Images/Decorations/dec_" + (7000).ToString() + ".png";
                Main.utils.SetImage(decBasket, path);
            }
            else
            {
                string path = "";
                if (fg_catdec.id == DLCManager.DLC1_BASKET)
                {
                    path = string.Format("Assets/DLCAssets/DLC1/dec_{0}.png", DLCManager.DLC1_BASKET);
                }
                else
                {
                    path = "Assets/Images/Decorations/dec_" + (Main.model.backPackModel.curCatDec.catDecBasket).ToString() + ".png";
                }
                Main.utils.SetImage(decBasket, path);
            }
        }
        else if (fg_catdec.type == 5)
        {
            // The hat index is read from the model, not from the event's config, so the model must
            // be updated before this event is sent.
            int hatIndex = Main.model.backPackModel.curCatDec.catDecHat - 7150;
            GetComponent<SpriteRenderer>().material = hatMaterials[hatIndex];
            transform.Find("CatTransition").GetComponent<SpriteRenderer>().material = hatMaterials[hatIndex];
        }
    }

    public void SetAction(string action)
    {
        anim.SetTrigger(action);
    }

    /// <summary>
    /// Hides the first six Shine children, then shows child rarity - 1; for example, rarity 3 shows
    /// child 2. Rarity must be between 1 and 6.
    /// </summary>
    public void SetShineColor(int rarity)
    {
        for (int i = 0; i < 6; i++)
        {
            Shine.transform.GetChild(i).gameObject.SetActive(false);
        }
        Shine.transform.GetChild(rarity - 1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Single-fish mode clears multiple. The rare variant loads "&lt;id&gt;1.png" and shows
    /// glitter. A null config only clears the sprite, leaving glitter and scale as they were.
    /// </summary>
    public void SetFishImage(Fg_fish fishCfg, bool isRatity = false)
    {
        this.fishCfg = fishCfg;
        multiple = false;
        isRarity = isRatity;
        if (fishCfg != null)
        {
            string path;
            if (!isRatity)
            {
                path = "Assets/Images/Fishs/fish_" + (fishCfg.id).ToString() + ".png";
                glitter.SetActive(false);
            }
            else
            {
                path = "Assets/Images/Fishs/fish_" + (fishCfg.id).ToString() + "1.png";
                glitter.SetActive(true);
            }
            Main.utils.SetImage(fishImage, path);
            fishImage.transform.localScale = fishSize * fishCfg.tank_size;
        }
        else
        {
            fishImage.sprite = null;
        }
    }

    /// <summary>
    /// List mode resets index to 0 for FishIntoBasketAni. The container must have at least one
    /// child per fish, and surplus children are left untouched.
    /// </summary>
    public void SetFishImage(List<FishInfo> fishList)
    {
        this.fishList = fishList;
        multiple = true;
        index = 0;

        int num = fishContainer.childCount;

        // For example, 2 children and 5 fish make 3 clones; when the difference is zero or
        // negative, the loop adds none.
        for (int i = 0; i < fishList.Count - num; i++)
        {
            Instantiate(fishImage.gameObject, fishContainer);
        }
        
        for (int i = 0; i < fishList.Count; i++)
        {
            Transform item = fishContainer.GetChild(i);
            SpriteRenderer spr = item.GetComponent<SpriteRenderer>();
            // Each fish's first child, the glitter, shows for any version other than Normal, which
            // also uses the "1.png" image.
            item.GetChild(0).gameObject.SetActive(fishList[i].fishVersion == FishVersion.Normal ? false : true);
            string path = "Assets/Images/Fishs/fish_" + (fishList[i].fishCfgId).ToString() + (fishList[i].fishVersion == FishVersion.Normal ? ".png" : "1.png");
            Main.utils.SetImage(spr, path);
            item.localScale = fishSize * fishList[i].fishCfg.tank_size;
        }
    }

    /// <summary>
    /// Only child 0, the template, is revealed.
    /// </summary>
    public void PlaySingleFishAni()
    {
        Transform transform = fishContainer.GetChild(0);

        transform.gameObject.SetActive(true);
    }  
    
    public void PlayMultipleFishesAni()
    { 
        StartCoroutine(PlayMultipleFishesAniIE());
    }

    /// <summary>
    /// Reveals one fish every 0.166 s in list order; for example, 3 fish are all shown after about
    /// 0.33 s.
    /// </summary>
    IEnumerator PlayMultipleFishesAniIE()
    {
        var interval = new WaitForSeconds(0.166f);
        for (int i = 0; i < fishList.Count; i++)
        {
            fishContainer.GetChild(i).gameObject.SetActive(true);
            yield return interval;
        }     
    }

    public void PlayBasketFullAni(bool on = true)
    {
        if (on)
            basket.Play("BasketFull");
        else
            basket.Play("BasketDefault");
    }

    /// <summary>
    /// Each of these state methods only writes the global fishing state, which other code reads.
    /// </summary>
    public void LiftAniStart()
    {
        Game.curFishingState = FishingState.Lifting;
    }

    /// <summary>
    /// In list mode each call advances index, so calls must match the list's length and order; a
    /// glitter fish adds the glitter sound.
    /// </summary>
    public void FishIntoBasketAni()
    {
        Game.curFishingState = FishingState.Successing;
        basket.SetTrigger("Full");

        AudioManager.Instance.PlayAudio("sfx_enter_basket", false);
        if (multiple)
        {
            if(fishList[index].fishVersion == FishVersion.Glitter)
            {
                AudioManager.Instance.PlayAudio("sfx_glitter", false);
            }
            index++;
        }
        else
        {
            if (isRarity)
            {
                AudioManager.Instance.PlayAudio("sfx_glitter", false);
            }
        }
    }

    public void SlackOffAni()
    {
        Game.curFishingState = FishingState.SlackingOff;
    }

    public void ThrowAni()
    {
        Game.curFishingState = FishingState.Throwing;
    }

    void OnRevShowBtnAid(object[] data)
    {
        exclamation.SetActive(true);
    }

    void OnRevHideBtnAid(object[] data)
    {
        exclamation.SetActive(false);
    }

    /// <summary>
    /// Starts at 2, so a basket of rarities up to 2, or an empty basket, shows no effect. Rarity 3
    /// shows fx1, 4 fx2, 5 fx3 and 6 fx4; all effects are hidden first.
    /// </summary>
    void OnRevFishCountChange(object[] data)
    {
        int maxRareNum = 2;
        foreach (FishInfo item in Main.model.backPackModel.fishBasket)
        {
            if(item.fishCfg.rare > maxRareNum)
                maxRareNum = item.fishCfg.rare;
        }

        basketFx1.SetActive(false);
        basketFx2.SetActive(false);
        basketFx3.SetActive(false);
        basketFx4.SetActive(false);
        if (maxRareNum == 5)
        {
            basketFx3.SetActive(true);
        }
        else if (maxRareNum == 4)
        {
            basketFx2.SetActive(true);
        }
        else if (maxRareNum == 3)
        {
            basketFx1.SetActive(true);
        }
        else if (maxRareNum == 6)
        {
            basketFx4.SetActive(true);
        }
    }

    public void PlayThrowSfx()
    {
        AudioManager.Instance.PlayAudio("sfx_throw", false);
    }

    /// <summary>
    /// Picks one of the two lift sounds with roughly even odds.
    /// </summary>
    public void PlayLiftRepeatSfx()
    {
        if(UnityEngine.Random.value > 0.5)
            AudioManager.Instance.PlayAudio("sfx_lift_repeat_1", false);
        else
            AudioManager.Instance.PlayAudio("sfx_lift_repeat_2", false);
    }

    public void PlayLiftEndSfx()
    {
        AudioManager.Instance.PlayAudio("sfx_lift_end", false);
    }
}
