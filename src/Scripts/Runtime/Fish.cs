/*
 * Drives one tank fish each frame. A fish that is not hungry moves at a fixed speed toward a
 * random target and picks a new one on arrival, while a hungry one heads for the nearest active
 * bait under Tank.Instance.baitContent. Eating returns the bait to the pool, stamps lastEatTime
 * and drops a pooled FishGift that carries the fish's tankIncome. SetData must be called first;
 * until then Update does nothing.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    // A fish in the tank: wanders in its water layer; a hungry fish swims to the nearest bait, eats it and leaves a gift.
    public class Fish : MonoBehaviour
    {
        public Image fishImage;

        /// <summary>
        /// Local units per second, scaled by Time.deltaTime.
        /// </summary>
        private const float SPEED = 120f;
        /// <summary>
        /// A fish this close to its bait eats it, even when this frame's step is shorter.
        /// </summary>
        private const float EAT_DISTANCE = 40f;
        private const float TANK_HALF_WIDTH = 1000f;

        private FishInfo fishInfo;
        private Vector3 target;

        public void SetData(FishInfo _fishInfo)
        {
            fishInfo = _fishInfo;
            // Glitter appends a 1 to the name: fish 12 loads fish_12.png or fish_121.png.
            string path = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + (fishInfo.fishVersion == FishVersion.Glitter ? "1" : "") + ".png";
            Main.utils.SetImage(fishImage, path, true);
            target = NewTarget();
        }

        private void Update()
        {
            if (fishInfo == null)
            {
                return;
            }
            Transform bait = IsHungry() ? FindNearestBait() : null;
            // The bait's world position is converted into the parent's local space so it can be
            // compared with localPosition and the target.
            Vector3 goal = bait != null ? transform.parent.InverseTransformPoint(bait.position) : target;
            Vector3 offset = goal - transform.localPosition;
            float step = SPEED * Time.deltaTime;

            // Arrival is when the remaining distance fits in this frame's step, or lies within
            // EAT_DISTANCE of a bait; at 60 fps the step is 120 / 60 = 2 units.
            if (offset.magnitude <= Mathf.Max(step, bait != null ? EAT_DISTANCE : 0f))
            {
                if (bait != null)
                {
                    Eat(bait);
                }
                else
                {
                    // Snapping to the goal keeps the fish from overshooting it.
                    transform.localPosition = goal;
                    target = NewTarget();
                }
                return;
            }

            transform.localPosition = transform.localPosition + offset.normalized * step;
            Transform body = transform.GetChild(0);
            Vector3 scale = body.localScale;
            // The first child's x scale is made negative when moving right and positive otherwise,
            // so the image flips with the direction of travel.
            scale.x = Mathf.Abs(scale.x) * (offset.x > 0 ? -1 : 1);
            body.localScale = scale;
        }

        // the fish has not eaten for FISH_HUNGRY_TIME minutes
        private bool IsHungry()
        {
            // A lastEatTime of 0 means never fed. Times are in milliseconds, so a FISH_HUNGRY_TIME
            // of 30 needs 1,800,000 ms since the last meal.
            return fishInfo.lastEatTime == 0 || Main.dateMgr.Now() - fishInfo.lastEatTime >= Main.consts.FISH_HUNGRY_TIME * 60 * 1000L;
        }

        private Transform FindNearestBait()
        {
            Transform nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (Transform bait in Tank.Instance.baitContent)
            {
                if (!bait.gameObject.activeSelf)
                {
                    continue;
                }
                // Squared distances order the baits without a square root; inactive baits are
                // skipped, and null is returned when none are active.
                float distance = (bait.position - transform.position).sqrMagnitude;
                if (distance < nearestDistance)
                {
                    nearest = bait;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        private void Eat(Transform bait)
        {
            Main.poolMgr.Put(bait.gameObject);
            fishInfo.lastEatTime = Main.dateMgr.Now();
            // If the pool yields no gift, the meal still counts but no coins are dropped.
            if (Main.poolMgr.TryGet(Main.prefabPaths.FishGift, out GameObject gift))
            {
                gift.SetActive(true);
                gift.transform.SetParent(Tank.Instance.giftContent, false);
                // The world position is set after parenting with worldPositionStays false, so the
                // gift appears where the fish is.
                gift.transform.position = transform.position;
                gift.GetComponent<FishGift>().num = fishInfo.tankIncome;
            }
            target = NewTarget();
        }

        // a point in the fish's water layer, as Tank places it
        private Vector3 NewTarget()
        {
            Fg_fish fishCfg = fishInfo.fishCfg;
            float x = Random.Range(-TANK_HALF_WIDTH, TANK_HALF_WIDTH);
            float y = 0;
            // Order matters: type 1 with a depth stays within 60 of tank_depth, type 2 or a zero
            // depth roams 350 up or down, types 3 and 4 sit at -500, and anything else swims at 0.
            // For example, type 3 with depth 0 takes the second branch.
            if (fishCfg.animation_type == 1 && fishCfg.tank_depth != 0)
            {
                y = fishCfg.tank_depth + Random.Range(-60f, 60f);
            }
            else if (fishCfg.animation_type == 2 || fishCfg.tank_depth == 0)
            {
                y = Random.Range(-350f, 350f);
            }
            else if (fishCfg.animation_type == 3 || fishCfg.animation_type == 4)
            {
                y = -500;
            }
            return new Vector3(x, y, 0);
        }
    }
}
