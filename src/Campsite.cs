/*
 * Runs the camp scene's clickable props and the merchant's dialogs. Each frame, unless the static
 * transition flag is set, it hit-tests the mouse against the PolygonCollider2D of each child of
 * clickItemContent. It outlines the hovered prop and shows the interact cursor. A press and
 * release over the same prop opens that prop's popup or sends its event. A coroutine opens an
 * automatic merchant dialog box on a timer, and dialog start and finish events toggle
 * isInManualDialog to block it. On enable, the decorations and medals are switched on from the
 * player's backpack, map and collection models.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventType = Framework.EventType;

public class Campsite : MonoBehaviour
{
    public Transform clickItemContent;
    /// <summary>
    /// Static, so it is shared by every Campsite; while true, Update skips both click and hover
    /// handling.
    /// </summary>
    public static bool isInTransition = false;

    public GameObject chatSign;
    public GameObject levelUpFx;

    /// <summary>
    /// Index 0 is the tank decoration. Indices from 1 match prop ids 6500+i, and unlock events use
    /// decId % 100 as the index.
    /// </summary>
    public List<GameObject> decorations;
    /// <summary>
    /// Indices 0 to 4 are spots 2001 to 2005 and index 5 is treasures, so CheckMedalShow needs at
    /// least six entries in both medal lists.
    /// </summary>
    public List<GameObject> silverMedals;
    public List<GameObject> goldMedals;

    /// <summary>
    /// True while the left button is held; hover highlighting runs only when it is false.
    /// </summary>
    private bool isMousePress;
    /// <summary>
    /// Prop hit while the button was held; a click fires only if the release hits this same prop.
    /// </summary>
    private Transform selectTransform;

    /// <summary>
    /// Whether the interact cursor is showing, so the default cursor is restored only once.
    /// </summary>
    bool interactble = false;
    Transform itemSelected;
    /// <summary>
    /// Set by clicking the merchant or by start events, and cleared by finish events. It blocks
    /// merchant clicks, merchant hover and auto dialogs.
    /// </summary>
    bool isInManualDialog = false;

    /// <summary>
    /// Kept so OnDisable can stop the coroutine started in OnEnable.
    /// </summary>
    private IEnumerator merchantAutoDialogIE;

    void Update()
    {
        if (!isInTransition)
            CheckClickItem();
    }

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so upgrades are still heard while the
        // object is disabled, unlike the OnEnable subscriptions.
        Main.evtMgr.On(EventType.OnBusinussManUpgrade, OnRecvOnBusinussManUpgrade, this);
        // A nonzero specialDialog shows the chat sign, and the level-up effect as well unless it
        // equals 8010090.
        if (Main.model.backPackModel.businessmanInfo.specialDialog == 0)
        {
            chatSign.gameObject.SetActive(false);
        }
        else
        {
            chatSign.gameObject.SetActive(true);
            if (Main.model.backPackModel.businessmanInfo.specialDialog != 8010090)
                levelUpFx.gameObject.SetActive(true);
        }


        // A pending reward or side story can only turn the sign on; it never hides a sign shown
        // above.
        if(Main.model.backPackModel.businessmanInfo.rewardToBeCollected != 0 ||
            Main.model.backPackModel.businessmanInfo.sideStoryDialog !=0)
        {
            chatSign.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        Main.evtMgr.Off(EventType.OnBusinussManUpgrade, OnRecvOnBusinussManUpgrade, this);
    }

    void Start()
    {
        // Start runs once per object, so guide 9802 is offered only on the first activation.
        if (!Main.model.guideModel.IsCompletedGuid(9802))
        {
            Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, new object[] { 9802 });
        }
    }

    void OnEnable()
    {
        // Reset on each enable so a press or dialog state from before the object was disabled does
        // not carry over.
        interactble = false;
        isMousePress = false;
        isInManualDialog = false;
        Main.evtMgr.On(EventType.OnStartManualDialog, OnRevStartManualDialog, this);
        Main.evtMgr.On(EventType.OnStartTaskDialog, OnRevStartManualDialog, this);
        Main.evtMgr.On(EventType.OnFinishManualDialog, OnRevFinishManualDialog, this);
        Main.evtMgr.On(EventType.OnFinishTaskDialog, OnRevFinishManualDialog, this);
        Main.evtMgr.On(EventType.OnCloseBtnChat, OnRecvCloseBtnChat, this);
        Main.evtMgr.On(EventType.OnUnlockDecoration, OnRecvUnlockDecoration, this);
        Main.evtMgr.On(EventType.OnUnlockTank, OnRecvUnlockTank, this);
        // A fresh enumerator is made each time because OnDisable stops the old one, so every
        // enable waits the initial 4 seconds again.
        merchantAutoDialogIE = MerchantAutoDialog();
        StartCoroutine(merchantAutoDialogIE);

        // Starts at 1 because index 0 is the tank, handled below. It only turns decorations on;
        // for example, i = 2 checks prop 6502.
        for(int i = 1; i<decorations.Count; i++)
        {
            if(!decorations[i].activeSelf)
            {
                if(Main.model.backPackModel.propHold.ContainsKey(6500+i))
                {
                    decorations[i].SetActive(true);
                }
            }
        }
        // For tank config 40599, both the tank decoration and the clickable "tank" are hidden.
        // Otherwise the clickable "tank" is re-shown only when decoration 0 was off.
        if(Main.model.playerModel.tankCfg.id == 40599)
        {
            decorations[0].SetActive(false);
            clickItemContent.Find("tank").gameObject.SetActive(false);
        }
        else
        {
            if (!decorations[0].activeSelf)
            {
                decorations[0].SetActive(true);
                clickItemContent.Find("tank").gameObject.SetActive(true);
            }
        }
        CheckMedalShow();
    }

    void OnDisable()
    {
        Main.evtMgr.Off(EventType.OnStartManualDialog, OnRevStartManualDialog, this);
        Main.evtMgr.Off(EventType.OnStartTaskDialog, OnRevStartManualDialog, this);
        Main.evtMgr.Off(EventType.OnFinishManualDialog, OnRevFinishManualDialog, this);
        Main.evtMgr.Off(EventType.OnFinishTaskDialog, OnRevFinishManualDialog, this);
        Main.evtMgr.Off(EventType.OnCloseBtnChat, OnRecvCloseBtnChat, this);
        Main.evtMgr.Off(EventType.OnUnlockDecoration, OnRecvUnlockDecoration, this);
        Main.evtMgr.Off(EventType.OnUnlockTank, OnRecvUnlockTank, this);
        // Rebind resets the Animator to its default pose so the next enable starts the animation
        // fresh.
        GetComponent<Animator>().Rebind();
        if (merchantAutoDialogIE != null)
            StopCoroutine(merchantAutoDialogIE);
    }
    void CheckClickItem()
    {
        // While the button is held, the selection is updated only on a hit with no popup open, so
        // dragging off a prop keeps the last one hit.
        if (Input.GetMouseButton(0))
        {
            isMousePress = true;
            Transform rayTransform = GetRaycastHit();
            if (rayTransform != null && !Main.popMgr.IsHaveOpenPopup())
            {
                selectTransform = rayTransform;
            }
        }
        // On release, the prop fires only if it is the one pressed, is not null and no popup is
        // open. The action is chosen by the child GameObject's name.
        if (Input.GetMouseButtonUp(0))
        {
            isMousePress = false;
            Transform curRayTransform = GetRaycastHit();

            if (selectTransform == curRayTransform && selectTransform != null && !Main.popMgr.IsHaveOpenPopup())
            {
                if (curRayTransform.name == "tank")
                {
                    Main.evtMgr.Send(EventType.OnClickTank, null);
                }
                else if (curRayTransform.name == "shop")
                {
                    Main.popMgr.OpenPopup(Main.prefabPaths.PageShop, null);
                    // Opening the shop also hides the level-up effect shown in Awake or on
                    // upgrade.
                    levelUpFx.gameObject.SetActive(false);
                }
                else if (curRayTransform.name == "map")
                {
                    Main.popMgr.OpenPopup(Main.prefabPaths.PageMap, null);
                }
                else if (curRayTransform.name == "upgrade")
                {
                    Main.popMgr.OpenPopup(Main.prefabPaths.PageUpgrade, null);
                }
                else if (curRayTransform.name == "merchant")
                {
                    if (!isInManualDialog)
                    {
                        // The outline, cursor and sign are cleared, and the flag is set before the
                        // dialog opens, so hover and auto dialogs are blocked at once.
                        curRayTransform.Find("outline").gameObject.SetActive(false);
                        CursorManager.Instance.ShowDefaultTexture();
                        chatSign.gameObject.SetActive(false);
                        Main.popMgr.CloseAllDialog();

                        isInManualDialog = true;
                        // A pending special or side-story dialog sends the story event and opens
                        // the box 0.7 s later. Invoke finds the method by its name string, so
                        // renaming MainStoryDialog breaks it.
                        if (Main.model.backPackModel.businessmanInfo.specialDialog != 0 || Main.model.backPackModel.businessmanInfo.sideStoryDialog !=0)
                        {
                            Main.evtMgr.Send(EventType.OnStartMainStoryDialog, null);
                            Invoke("MainStoryDialog", 0.7f);
                        }
                        else
                        {
                            // Converts the chat sign's world position to a screen point, then to a
                            // local point in the "UI" RectTransform through "UICamera", so the box
                            // appears over the sign.
                            Vector2 Pos = Camera.main.WorldToScreenPoint(chatSign.transform.position);
                            Vector2 Pos2;
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(GameObject.Find("UI").GetComponent<RectTransform>(), Pos, GameObject.Find("UICamera").GetComponent<Camera>(), out Pos2);
                            Main.popMgr.OpenTip(Main.prefabPaths.DialogBox, new object[] { Main.model.backPackModel.businessmanInfo, Pos2, DialogType.Manual });
                        }
                    }
                }
                else if (curRayTransform.name == "campfire")
                {
                    // Each click toggles the fire child on or off.
                    GameObject fire = curRayTransform.Find("fire").gameObject;
                    if (fire.activeSelf)
                        fire.SetActive(false);
                    else
                        fire.SetActive(true);
                }
                else if(curRayTransform.name == "newspaper")
                {
                    Main.popMgr.OpenPopup(Main.prefabPaths.PageWishlist, null);
                }
            }
            // Cleared on every release, whether or not a click fired.
            selectTransform = null;
        }
        // isMousePress is already false on the release frame, so hover is refreshed that same
        // frame.
        if (!isMousePress)
        {
            OnListenerMosueSuspension();
        }

    }

    /// <summary>
    /// The outline moves only when the hovered prop changes. While in a dialog, the merchant is
    /// skipped and the previous outline is left as it is.
    /// </summary>
    void OnListenerMosueSuspension()
    {
        Transform curRayTransform = GetRaycastHit();
        if(curRayTransform != null && itemSelected != curRayTransform && !Main.popMgr.IsHaveOpenPopup())
        {
            if (curRayTransform.name == "merchant" && isInManualDialog)
                return;
            CursorManager.Instance.ShowInteractTexture();
            interactble = true;
            if (itemSelected != null)
                itemSelected.Find("outline").gameObject.SetActive(false);
            itemSelected = curRayTransform;
            itemSelected.Find("outline").gameObject.SetActive(true);
        }
        // No hit or an open popup clears the outline, and interactble makes the cursor reset
        // happen only once.
        if (curRayTransform == null || Main.popMgr.IsHaveOpenPopup())
        {
            if (interactble)
            {
                CursorManager.Instance.ShowDefaultTexture();
                interactble = false;
                if(itemSelected != null)
                {
                    itemSelected.Find("outline").gameObject.SetActive(false);
                    itemSelected = null;
                }              
            }
        }
    }

    /// <summary>
    /// Children are tested in order and the first whose collider contains the mouse's world point
    /// wins, so child order settles overlaps. Each child needs a PolygonCollider2D, and the method
    /// returns null when nothing is hit.
    /// </summary>
    Transform GetRaycastHit()
    {
        for (int i = 0; i < clickItemContent.childCount; i++)
        {
            Transform item = clickItemContent.GetChild(i);
            PolygonCollider2D polygonCollider2D = item.GetComponent<PolygonCollider2D>();
            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (polygonCollider2D.OverlapPoint(point))
            { 
                return item;
            }       
        }
        return null;
    }

    /// <summary>
    /// Task dialogs share these handlers, so either kind of dialog blocks the merchant.
    /// </summary>
    void OnRevStartManualDialog(object[] data)
    {
        isInManualDialog = true;
    }
    void OnRevFinishManualDialog(object[] data)
    {
        isInManualDialog = false;
    }

    /// <summary>
    /// First tick after 4 s, then one every 30 s while enabled. A tick is skipped while a manual
    /// dialog is open or specialDialog equals 8010090. One WaitForSeconds is reused for every wait.
    /// </summary>
    IEnumerator MerchantAutoDialog()
    {
        yield return new WaitForSeconds(4);
        WaitForSeconds interval = new WaitForSeconds(30);
        while(true)
        {
            if (!isInManualDialog &&  Main.model.backPackModel.businessmanInfo.specialDialog!= 8010090)
            {
                Vector2 Pos = Camera.main.WorldToScreenPoint(chatSign.transform.position);
                Vector2 Pos2;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(GameObject.Find("UI").GetComponent<RectTransform>(), Pos, GameObject.Find("UICamera").GetComponent<Camera>(), out Pos2);
                Main.popMgr.OpenTip(Main.prefabPaths.DialogBox, new object[] { Main.model.backPackModel.businessmanInfo, Pos2, DialogType.Auto });
            }
            yield return interval;
        }
    }

    /// <summary>
    /// Mirrors the Awake logic but never hides the sign. A nonzero specialDialog returns early, so
    /// the reward and side-story check runs only when it is zero.
    /// </summary>
    void OnRecvOnBusinussManUpgrade(object[] data)
    {
        if (Main.model.backPackModel.businessmanInfo.specialDialog != 0)
        {
            chatSign.gameObject.SetActive(true);
            if (Main.model.backPackModel.businessmanInfo.specialDialog != 8010090)
                levelUpFx.gameObject.SetActive(true);
            return;
        }

        if (Main.model.backPackModel.businessmanInfo.rewardToBeCollected != 0 ||
            Main.model.backPackModel.businessmanInfo.sideStoryDialog != 0)
        {
            chatSign.gameObject.SetActive(true);
        }
    }

    void OnRecvCloseBtnChat(object[] data)
    {
        chatSign.gameObject.SetActive(false);
    }

    /// <summary>
    /// data[0] is the decoration id; for example, 6507 % 100 gives index 7.
    /// </summary>
    void OnRecvUnlockDecoration(object[] data)
    {
        int decId = (int)data[0];
        decorations[decId % 100].SetActive(true);
    }

    /// <summary>
    /// Shows both the tank decoration and its clickable prop, which OnEnable may have hidden.
    /// </summary>
    void OnRecvUnlockTank(object[] data)
    {
        decorations[0].SetActive(true);
        clickItemContent.Find("tank").gameObject.SetActive(true);
    }

    /// <summary>
    /// Called only through Invoke by name, after the 0.7 s delay set on the merchant click.
    /// </summary>
    void MainStoryDialog()
    {
        Vector2 Pos = Camera.main.WorldToScreenPoint(chatSign.transform.position);
        Vector2 Pos2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GameObject.Find("UI").GetComponent<RectTransform>(), Pos, GameObject.Find("UICamera").GetComponent<Camera>(), out Pos2);
        Main.popMgr.OpenTip(Main.prefabPaths.DialogBox, new object[] { Main.model.backPackModel.businessmanInfo, Pos2, DialogType.Manual });
    }


    /// <summary>
    /// Checks spots 2001 to 2005 in order and stops at the first one not unlocked, so later spots
    /// are not checked. Medals are only ever turned on here.
    /// </summary>
    void CheckMedalShow()
    {
        for (int i = 0; i < 5; i++) 
        { 
            int spotId = 2001 + i;
            if (!Main.model.mapModel.unlockMap.ContainsKey(spotId))
                break;
            // The cast truncates, so a rate of 0.99 gives 0; gold needs a full rate, and it
            // replaces any silver.
            if (!goldMedals[i].activeSelf && (int)Common.Instance().GetSpotCompletionRate(spotId) == 1)
            {              
                goldMedals[i].SetActive(true);
                silverMedals[i].SetActive(false);
            }
            
            if (!goldMedals[i].activeSelf && !silverMedals[i].activeSelf)
            {
                bool isSilver = true;
                // Silver needs a non-null collection entry for every fish configured at this spot
                // with id at most 13000. A spot with no such fish gets silver.
                foreach (Fg_fish fg_Fish in Main.config.Fg_fish.list)
                {
                    if (fg_Fish.spot == spotId && fg_Fish.id <= 13000)
                    {
                        if (!Main.model.playerModel.collection.TryGetValue(fg_Fish.id, out FishCataLogInfo fishCataLogInfo) || fishCataLogInfo == null)
                        {
                            isSilver = false;
                            break;
                        }
                    }
                }
                if (isSilver)
                {
                    silverMedals[i].SetActive(true);
                }
            }

        }

        // Treasures use a rate threshold instead: gold when the truncated rate is 1, else silver
        // from 0.5. For example, a rate of 0.6 gives silver.
        if (!goldMedals[5].activeSelf && (int)Common.Instance().GetTreasuresCompletionRate() == 1)
        {
            goldMedals[5].SetActive(true);
            silverMedals[5].SetActive(false);
        }
        else if(!goldMedals[5].activeSelf && !silverMedals[5].activeSelf && Common.Instance().GetTreasuresCompletionRate() >= 0.5)
        {
            silverMedals[5].SetActive(true);
        }
    }
}
