/*
 * Wraps Addressables loading behind a lazily created singleton that remembers one operation handle
 * per key in handleMap. Each load, whether by a single path, a list of keys joined into one
 * string, or a label, first releases any handle already stored under that key and then stores the
 * new one, so a key never holds two handles. On completion the result goes to the caller's
 * callback, or a failure is logged and the callback is skipped. Release and ReleaseInstance go
 * straight to Addressables without touching handleMap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Framework
{
    public class AssetManager
    {
        private Dictionary<string, AsyncOperationHandle> handleMap = new Dictionary<string, AsyncOperationHandle>();
        
        private Dictionary<string, List<string>> labelToPaths = new Dictionary<string, List<string>>();

        private static AssetManager instance;
        public static AssetManager Instance()
        {
            // Outside play mode no instance is made and callers get null; Main's static fields
            // capture that null.
            if (!Application.isPlaying)
            {
                return null;
            }

            if (instance == null)
            {
                instance = new AssetManager();
            }

            return instance;
        }
        public delegate void Callback(Object asset, string path, object[] data);
        public void LoadAssetAsync<T>(string path, Callback callback, object[] data = null)
        {
            var handle = Addressables.LoadAssetAsync<T>(path);
            // The new load starts before the old handle for the same path is released, so
            // Addressables' reference count on that asset does not drop to zero in between.
            ReleaseByKey(path); //同一路径再次加载时释放之前的句柄
            handleMap[path] = handle;

            handle.Completed += (h) =>
            {
                if (h.Status == AsyncOperationStatus.Succeeded && h.Result != null)
                {
                    T asset = h.Result;
                    // Object resolves to UnityEngine.Object, so a T that is not a Unity object
                    // arrives as null; data passes through untouched, null when omitted.
                    callback.Invoke(asset as Object, path, data);
                }
                else
                {
                    Debug.LogError("路径为:" + path + " 的资源加载失败");
                }
            };
        }

        public void LoadAssetAsync<T>(string path, Callback callback, object data0, object data1 = null)
        {
            // Always builds a two-element array, so data1 is present as null when not given.
            LoadAssetAsync<T>(path, callback, new object[] { data0, data1 });
        }

        ///借助设置的标签批量加载
        public void LoadAssetsAsync<T>(List<string> keys, System.Action<List<T>> callback)
        {
            var handle = Addressables.LoadAssetsAsync<T>(keys, null);
            // The handleMap key joins the keys with '|': ["a", "b"] becomes "a|b", so the same
            // keys in another order get a separate slot.
            string newKey = string.Join("|",keys);
            ReleaseByKey(newKey);
            handleMap[newKey] = handle;

            handle.Completed += (h) =>
            {
                if (h.Status == AsyncOperationStatus.Succeeded && h.Result != null)
                {
                    List<T> result = h.Result.ToList();
                    callback.Invoke(result);
                }
                else
                {
                    Debug.LogError("键为:" + newKey + " 的资源批量加载失败");
                }
            };
            
           
        }

        
        public void LoadAssetsAsync<T>(string label, System.Action<List<T>> callback)
        {
            var handle = Addressables.LoadAssetsAsync<T>(label,null);
            ReleaseByKey(label);
            handleMap[label] = handle;

            handle.Completed += (h) =>
            {
                if (h.Status == AsyncOperationStatus.Succeeded && h.Result != null)
                {
                    List<T> result = h.Result.ToList();
                    callback.Invoke(result);
                }
                else
                {
                    Debug.LogError("标签为:" + label + " 的资源批量加载失败");
                }
            };
        }

        /// <summary>
        /// Unknown keys are ignored; a known key is removed from handleMap even when its handle is
        /// no longer valid.
        /// </summary>
        public void ReleaseByKey(string key)
        {
            if (handleMap.TryGetValue(key, out var handle))
            {
                // 检查 handle 是否有效
                if (handle.IsValid())
                {
                    Addressables.Release(handle);
                }
                handleMap.Remove(key);
            }
        }
        
        public void Release(Object asset)
        {
            Addressables.Release(asset);
        }
        
        public void ReleaseAll()
        {
            foreach (var kv in handleMap)
            {
                var h = kv.Value;
                if (h.IsValid())
                {
                    Addressables.Release(h);
                }
            }
            // The map is emptied in one step after the loop, since removing entries inside the
            // foreach would break the enumeration.
            handleMap.Clear();
        }

        public void ReleaseInstance(GameObject instance)
        {
            Addressables.ReleaseInstance(instance);  
        }
    }
}
