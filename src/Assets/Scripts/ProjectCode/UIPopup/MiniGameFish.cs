/*
 * Collision handler for one minigame fish. Touching the bar's trigger stops the fish and reports a
 * catch, and hitting the fail line reports a miss. Bouncing off a wall turns the sprite to face
 * its new velocity. Reports go through MiniGame's static events and pass this fish's own collider.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class MiniGameFish : MonoBehaviour
    {
        private Animation animation;     
        private Rigidbody2D rigidbody;
        private Image image;
        private int failNum;
        private int maxFailNum;
        // Start is called before the first frame update
        void Start()
        {
            animation = GetComponent<Animation>();
            image = transform.GetComponentInChildren<Image>();
            rigidbody = GetComponent<Rigidbody2D>();

            // When the backpack holds prop 6023, a fish survives its first fail-line hit and fails
            // on the second; otherwise the first hit fails it.
            maxFailNum = Main.model.backPackModel.propHold.ContainsKey(6023) ? 1 : 0;
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {          
            if (collision.gameObject.name == "SlideBarTrigger")
            {
                // Putting the body to sleep halts it, so it stays in place while the result
                // animation plays.
                rigidbody.Sleep();
                MiniGame.TriggerFishSucess(rigidbody.GetComponent<Collider2D>());
                if (!animation.isPlaying)
                {
                    animation.Play("FishSuccess");
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.name == "FailLine")
            { 
                failNum += 1;
                if (failNum > maxFailNum)
                {
                    rigidbody.Sleep();
                    MiniGame.TriggerFishFail(rigidbody.GetComponent<Collider2D>());
                    if (!animation.isPlaying)
                    {
                        animation.Play("FishFail");
                    }
                }
            }

            if (collision.gameObject.CompareTag("Wall"))
            {
                transform.GetChild(0).rotation = Quaternion.FromToRotation(Vector2.left, rigidbody.velocity);
            }
        }

        /// <summary>
        /// Hides the fish rather than destroying it.
        /// </summary>
        public void SelfDestroy()
        {
            this.gameObject.SetActive(false);
        }
    }
}
