/*
 * Manages a set of Pool objects keyed by prefab path and moves objects between them and callers.
 * The singleton is created on demand as a persistent GameObject, and only while the application is
 * playing. A pool is built either from a given prefab or when an Addressables load completes, so
 * TryGet fails for a path until that load has finished. pathDic maps each pooled instance's ID to
 * its path. Put uses it to find the right pool, and objects missing from it are destroyed instead
 * of pooled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AddressableAssets;

namespace Framework
{
    public class PoolManager : MonoBehaviour
    {
        private static PoolManager instance;
        /// <summary>
        /// Maps each path to its pool, with at most one pool per path.
        /// </summary>
        public Dictionary<string, Pool> poolDic = new Dictionary<string, Pool>();

        //存地址的
        public Dictionary<int, string> pathDic = new Dictionary<int, string>();

        //Instance
        public static PoolManager Instance()
        {
            if (!Application.isPlaying)//在编辑器模式下不会创建实例
            {
                return null;
            }
            if (instance == null) //当全局的数组管理器没有被创建时，新创建一个
            {
                GameObject go = new GameObject("PoolManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PoolManager>();
            }

            return instance;
        }

        //单独创建对象池
        public void InitPool(GameObject obj, string path, int num = 1)
        {
            //如果对象池容器没有对应对象池
            if (!poolDic.ContainsKey(path))
            {
                // If a pool already exists for the path, the call is ignored, including its obj
                // and num.
                Pool pool = new Pool(obj, path, num);
                //将池子做一个分类
                poolDic.Add(path, pool);
            }
        }

        //此方法已经修改支持addressable加载模式
        public void InitPool(string path, int num = 1)
        {
            //如果对象池容器没有对应对象池
            if (!poolDic.ContainsKey(path))
            {
                // The pool is created only in the Completed callback. Two calls before the first
                // load completes start two loads, and the callback's second ContainsKey check
                // keeps only the first result.
                Addressables.LoadAssetAsync<GameObject>(path).Completed += (handle) =>
                {
                    if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
                    {
                        if (handle.Result != null && !poolDic.ContainsKey(path))
                        {
                            Pool pool = new Pool(handle.Result as GameObject, path, num);
                            //将池子做一个分类
                            poolDic.Add(path, pool);
                        }
                        else
                        {
                            //资源为空，或同一路径的池子已由先完成的加载建好：释放这次加载的资源
                            Addressables.Release(handle);
                        }
                    }
                    else
                    {
                        // On failure nothing is added, so a later InitPool call with this path
                        // tries the load again.
                        Debug.LogError("加载路径为：" + path + " 的资源失败");
                    }
                };
            }
        }


        //从对象池中获取
        public bool TryGet(string prefabPath, out GameObject obj)
        {
            // A true result only means a pool exists. obj comes from Pool.Get, which returns null
            // for a pool without a prefab.
            obj = null;
            if (poolDic.ContainsKey(prefabPath))
            {
                Pool pool = poolDic[prefabPath];
                obj = pool.Get();
                return true;
            }
            return false;
        }

        //放入对象池
        public void Put(GameObject obj)
        {
            //拿到从对象池取出来的池子
            //判断从对象池取出来的对象是否为空,空返回
            if (obj == null)
            {
                return;
            }
            //获取对象id
            int id = obj.GetInstanceID();
            // Objects that no pool created have no pathDic entry and are destroyed.
            if (pathDic.ContainsKey(id))
            {
                //拿到地址
                string path = pathDic[id];
                //如果对象池容器 包含一个叫 池子的名字
                if (poolDic.ContainsKey(path))
                {
                    poolDic[path].Put(obj);
                    // The object is reparented under this manager without keeping its world
                    // position, then deactivated. It waits in the stack until the next Get.
                    obj.transform.SetParent(this.transform, false);
                    obj.SetActive(false);
                }
                else
                {
                    // The object's pool has been removed, so the object is destroyed and its ID
                    // dropped.
                    Destroy(obj);
                    pathDic.Remove(id);
                }
            }
            else
            {
                Destroy(obj);
            }
        }

        //清空池子
        public void ClearAll()
        {

            // Each pool destroys its free objects and releases its prefab, then both maps are
            // emptied. Objects still in use are therefore destroyed, not pooled, when they are Put
            // back.
            foreach (var item in poolDic.Values)
            {
                item.clear(); // 调用每个池子对象的 clear 方法
            }
            poolDic.Clear(); // 清空池子字典
            pathDic.Clear(); // 清空地址字典
        }

        public void Clear(string path)
        {
            // pathDic is left as it is, so objects from this pool that are still in use keep their
            // entries. If a pool for the same path is created later, those objects go into it when
            // Put back.
            if (poolDic.TryGetValue(path, out var values))
            {
                values.clear(); // 调用每个池子对象的 clear 方法
                poolDic.Remove(path); // 清空池子字典
            }
        }


        // 添加一个用于释放资源的方法
        public void Release(string path)
        {
            // Runs the same steps as Clear(path).
            if (poolDic.TryGetValue(path, out var pool))
            {
                // 调用每个池子对象的 clear 方法
                pool.clear();
                // 清空池子字典
                poolDic.Remove(path);
            }
        }
    }
}
