using UnityEngine;

namespace ProjectCode
{
    // Coins a tank fish leaves after a meal; the tank adds them when it closes.
    public class FishGift : MonoBehaviour
    {
        public int num;
    }
}
