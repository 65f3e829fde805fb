// Stand-in for UnityEngine.AddressableAssets.Addressables (Addressables): loads on a later frame from the host's registered objects, then the files under PlayerHost.contentRoot.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly string[] s_PictureExtensions = { ".png", ".jpg", ".psd", ".tga" };
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes" };

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            ResourceOperation op = new ResourceOperation();
            PlayerHost.NextFrame(() =>
            {
                object asset = LoadAsset(key as string, typeof(TObject));
                op.Complete(asset, asset != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
            });
            return new AsyncOperationHandle<TObject>(op);
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            ResourceOperation op = new ResourceOperation();
            PlayerHost.NextFrame(() =>
            {
                List<string> labels = key is string ? new List<string> { (string)key } : ((IEnumerable)key).Cast<string>().ToList();
                bool picture = IsPictureType(typeof(TObject));
                List<TObject> result = new List<TObject>();
                foreach (string file in labels.SelectMany(LabelFiles).Distinct())
                {
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    object asset = (picture ? s_PictureExtensions : s_TextExtensions).Contains(extension) ? LoadFile(file, typeof(TObject)) : null;
                    if (asset is TObject)
                    {
                        result.Add((TObject)asset);
                    }
                }
                // An empty picture load succeeds with an empty list here, whereas Addressables
                // fails for a key with no matching locations.
                if (result.Count == 0 && !picture)
                {
                    op.Complete(null, AsyncOperationStatus.Failed);
                    return;
                }
                if (callback != null)
                {
                    result.ForEach(callback);
                }
                op.Complete(result, AsyncOperationStatus.Succeeded);
            });
            return new AsyncOperationHandle<IList<TObject>>(op);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            ResourceOperation op = new ResourceOperation();
            string name = key as string;
            PlayerHost.NextFrame(() =>
            {
                PlayerHost.LoadScene(name, loadMode == LoadSceneMode.Single);
                // activateOnLoad and priority are ignored and the load always succeeds here,
                // unlike Addressables, which fails for an unknown scene key.
                op.Complete(new SceneInstance { Scene = new Scene(name) }, AsyncOperationStatus.Succeeded);
            });
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        /// <summary>
        /// Empty here; Addressables decrements the asset's reference count and can unload it.
        /// </summary>
        public static void Release<TObject>(TObject obj)
        {
        }

        public static void Release(AsyncOperationHandle handle)
        {
            // Only flags the operation here; Addressables releases the handle's reference and may
            // unload its assets.
            handle.m_Op.released = true;
        }

        public static bool ReleaseInstance(GameObject instance)
        {
            // Destroys any object and returns true here; Addressables returns false for an
            // instance it did not create.
            Object.Destroy(instance);
            return true;
        }

        internal static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent)
        {
            ResourceOperation op = new ResourceOperation();
            PlayerHost.NextFrame(() =>
            {
                Object asset;
                PlayerHost.TryGetRegistered(key as string, out asset);
                GameObject prefab = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
                if (prefab == null)
                {
                    op.Complete(null, AsyncOperationStatus.Failed);
                    return;
                }
                op.Complete(parent != null ? Object.Instantiate(prefab, parent) : Object.Instantiate(prefab), AsyncOperationStatus.Succeeded);
            });
            return new AsyncOperationHandle<GameObject>(op);
        }

        static object LoadAsset(string address, Type type)
        {
            if (address == null)
            {
                return null;
            }
            Object registered;
            if (PlayerHost.TryGetRegistered(address, out registered))
            {
                GameObject go = registered as GameObject ?? (registered is Component ? ((Component)registered).gameObject : null);
                if (go != null && type == typeof(GameObject))
                {
                    return go;
                }
                if (go != null && typeof(Component).IsAssignableFrom(type))
                {
                    return go.GetComponent(type);
                }
                return type.IsInstanceOfType(registered) ? registered : null;
            }
            string root = PlayerHost.contentRoot;
            return LoadFile(root != null ? Path.Combine(root, address) : address, type);
        }

        static object LoadFile(string path, Type type)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(path);
            Object asset = null;
            if (File.Exists(path) && s_TextExtensions.Contains(extension))
            {
                asset = new TextAsset(File.ReadAllText(path));
            }
            else if (type == typeof(Texture2D))
            {
                // A Texture2D is made here even when no file exists, unlike Addressables, which
                // fails for an unknown address.
                asset = new Texture2D();
            }
            else if (IsPictureType(type) || s_PictureExtensions.Contains(extension))
            {
                asset = new Sprite();
            }
            if (asset == null || !type.IsInstanceOfType(asset))
            {
                return null;
            }
            asset.name = name;
            return asset;
        }

        static bool IsPictureType(Type type)
        {
            return type == typeof(Sprite) || type == typeof(Texture2D);
        }

        static IEnumerable<string> LabelFiles(string label)
        {
            string assets = PlayerHost.contentRoot != null ? Path.Combine(PlayerHost.contentRoot, "Assets") : null;
            if (assets == null || !Directory.Exists(assets))
            {
                return new string[0];
            }
            string folder = Directory.GetDirectories(assets).FirstOrDefault(d => string.Equals(Path.GetFileName(d), label, StringComparison.OrdinalIgnoreCase));
            if (folder == null)
            {
                return new string[0];
            }
            return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal);
        }
    }
}
