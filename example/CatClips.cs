using Framework;
using ProjectCode;
using UnityEngine;

namespace Example
{
    // Calls the cat's clip events as its Animator's clips would: the stand-in Animator plays no clips,
    // so after each frame this reads the triggers CatAnimatorCtrl.SetAction set and answers them.
    // A new cat's Animator starts with a cast; an NPC's Leave clip takes the figure away.
    public class CatClips
    {
        private CatAnimatorCtrl lastCat;
        private int seen;
        private bool needThrow;

        public void Drive()
        {
            CatAnimatorCtrl cat = CatAnimatorCtrl.Instance;
            if (cat == null)
            {
                return;
            }
            if (cat != lastCat)
            {
                lastCat = cat;
                seen = 0;
                needThrow = true;
            }
            foreach (Animator npc in cat.transform.parent.GetComponentsInChildren<Animator>())
            {
                if (npc.triggers.Remove("Leave"))
                {
                    npc.gameObject.SetActive(false);
                }
            }
            var triggers = cat.anim.triggers;
            for (; seen < triggers.Count; seen++)
            {
                switch (triggers[seen])
                {
                    case "TakeTheBait":
                        cat.LiftAniStart();
                        break;
                    case "CatLiftSuccess":
                    case "CatLiftFail":
                    case "CatLiftSuccessMultiple":
                        cat.FishIntoBasketAni();
                        needThrow = true;
                        break;
                    case "Rest":
                        cat.SlackOffAni();
                        needThrow = false;
                        break;
                    case "RestOver":
                    case "Startle":
                        needThrow = true;
                        break;
                }
            }
            if (needThrow && Game.curFishingState != FishingState.Successing)
            {
                needThrow = false;
                cat.ThrowAni();
            }
        }

        // Steps frames for that much game time, answering the clips after each.
        public void Run(float seconds, float deltaTime = 0.1f)
        {
            for (float t = 0; t < seconds; t += deltaTime)
            {
                PlayerHost.Step(deltaTime);
                Drive();
            }
        }
    }
}
