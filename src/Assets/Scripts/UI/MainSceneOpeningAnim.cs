/*
 * Ends the opening sequence: it clears the first-opening flag, hides this object and opens
 * tutorial guide 9801 unless that guide is already completed.
 */
using Framework;
using UnityEngine;

namespace ProjectCode
{
    public class MainSceneOpeningAnim : MonoBehaviour
    {
        public void AnimFinish()
        {
            if (Main.model.guideModel.isFirstOpeningGame)
            {
                Main.model.guideModel.isFirstOpeningGame = false;
            }
            gameObject.SetActive(false);
            
            if (!Main.model.guideModel.IsCompletedGuid(9801))
            {
                Main.popMgr.OpenGuidePopup(Main.prefabPaths.PageGuide, 9801);
            }
        }
    }
}
