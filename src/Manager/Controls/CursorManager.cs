/*
 * Lazily created singleton that switches the hardware cursor between the default, interact and
 * per-spot bait images. Show skips a request for the current path, uses a cached texture when one
 * is already loaded, and otherwise loads the texture through Main.assetMgr and caches it when it
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class CursorManager
    {
        private static CursorManager instance;
        public static CursorManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CursorManager();
                }
                return instance;
            }
        }

        private const string DEFAULT_PATH = "Assets/Images/Cursor/cursor_default.png";
        private const string INTERACT_PATH = "Assets/Images/Cursor/cursor_interact.png";
        // one bait cursor per spot, "empty" when the spot has no chum left
        private const string BAIT_PATH = "Assets/Images/Cursor/cursor_bait_{0}.png";

        /// <summary>
        /// Textures cached by path; filled only in the load callback and never cleared.
        /// </summary>
        private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        private string curPath;

        public void ShowDefaultTexture()
        {
            Show(DEFAULT_PATH);
        }

        public void ShowInteractTexture()
        {
            Show(INTERACT_PATH);
        }

        public void ShowBaitTexture(int index)
        {
            // A negative index picks the empty image: -1 gives cursor_bait_empty.png and 2 gives
            // cursor_bait_2.png.
            Show(string.Format(BAIT_PATH, index < 0 ? "empty" : index.ToString()));
        }

        private void Show(string path)
        {
            if (path == curPath)
            {
                return;
            }
            // Setting curPath before loading turns a second request for the same path during its
            // load into a no-op.
            curPath = path;
            if (textures.TryGetValue(path, out Texture2D texture))
            {
                // The hotspot sits at the image's top-left corner.
                Cursor.SetCursor(texture, Vector2.zero, CursorMode.Auto);
                return;
            }
            Main.assetMgr.LoadAssetAsync<Texture2D>(path, (asset, loadedPath, data) =>
            {
                textures[loadedPath] = asset as Texture2D;
                // only the last asked cursor is shown
                if (loadedPath == curPath)
                {
                    Cursor.SetCursor(textures[loadedPath], Vector2.zero, CursorMode.Auto);
                }
            });
        }
    }
}
