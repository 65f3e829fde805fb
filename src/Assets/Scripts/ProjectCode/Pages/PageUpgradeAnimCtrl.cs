using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    // The gear picture of an upgrade row: shows the new level's picture and plays the upgrade animation.
    public class PageUpgradeAnimCtrl : MonoBehaviour
    {
        public Image image;
        public Animator animator;

        /// <summary>
        /// Sets the new picture, then restarts "Upgrade" from time 0 even if already playing.
        /// </summary>
        public void PlayUpgradeAnim(string path)
        {
            Main.utils.SetImage(image, path, false);
            animator.Play("Upgrade", 0, 0);
        }
    }
}
