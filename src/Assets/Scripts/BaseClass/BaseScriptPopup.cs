/*
 * Base component for popup and tip prefabs. While enabled, it wires OnClickClose to the Button of
 * every descendant that carries the close-button tag, and it plays an optional sound. PopManager
 * passes open data to it through Init, and OnClickClose returns the object's name to
 * PopManager.ClosePopup.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    public class BaseScriptPopup : MonoBehaviour
    {
        /// <summary>
        /// Played through AudioManager each time the object is enabled; null or empty means no
        /// sound.
        /// </summary>
        public string soundName;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void OnEnable()
        {
            AddListenerWithTag(transform, Main.consts.TAG_BTN_CLOSE);
            if (!string.IsNullOrEmpty(soundName))
            {
                AudioManager.Instance.PlayAudio(soundName);
            }
        }

        protected virtual void OnDisable()
        {
            // Undoes the add in OnEnable, so a pooled instance that is enabled again does not pick
            // up a second listener on each close button.
            RemoveListenerWithTag(transform, Main.consts.TAG_BTN_CLOSE);
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnGUI()
        {
        }

        protected virtual void FixedUpdate()
        {
        }

        public virtual void Init(object[] data)
        {
        }

        public virtual void OnClickClose()
        {
            // PopManager renames each popup to its prefab path, so the object name is the
            // dictionary key it was registered under.
            Main.popMgr.ClosePopup(gameObject.name);
        }

        /// <summary>
        /// Walks the whole hierarchy depth-first, starting with tran itself; every tagged transform
        /// must have a Button, or GetComponent returns null and the call throws.
        /// </summary>
        private void AddListenerWithTag(Transform tran, string tag)
        {
            if (tran.CompareTag(tag))
            {
                tran.GetComponent<Button>().onClick.AddListener(OnClickClose);
            }

            for (var i = 0; i < tran.childCount; i++) AddListenerWithTag(tran.GetChild(i), tag);
        }

        private void RemoveListenerWithTag(Transform tran, string tag)
        {
            if (tran.CompareTag(tag))
            {
                tran.GetComponent<Button>().onClick.RemoveListener(OnClickClose);
            }

            for (var i = 0; i < tran.childCount; i++) RemoveListenerWithTag(tran.GetChild(i), tag);
        }
    }
}
