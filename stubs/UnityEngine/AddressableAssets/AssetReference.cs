// Stand-in for UnityEngine.AddressableAssets.AssetReference (Addressables): a key; InstantiateAsync copies the object the host registered under it, on a later frame.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        public string AssetGUID;

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            AssetGUID = guid;
        }

        public object RuntimeKey
        {
            get { return AssetGUID; }
        }

        public AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null)
        {
            return Addressables.InstantiateAsync(RuntimeKey, parent);
        }
    }
}
