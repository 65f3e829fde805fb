/*
 * Keeps inactive instances of one prefab in a stack for reuse. Each instance it creates is
 * recorded in Main.poolMgr.pathDic under its instance ID with this pool's prefabPath, and that
 * entry is how PoolManager.Put routes a returned object back here. Get pops a free instance, or
 * instantiates a new one when the stack is empty. Put only pushes, leaving deactivation and
 * reparenting to the caller. clear destroys the free instances, drops their IDs and releases the
 * prefab through Addressables.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Framework
{
    public class Pool
    {
        public string prefabPath;
        //用来存储 池子的
        private GameObject poolObj;
        //用来装对象的   栈
        private Stack<GameObject> freeStack = new Stack<GameObject>();

        public Pool(GameObject obj, string path, int num)
        {
            prefabPath = path;
            InitPool(obj, num);
        }

        /// <summary>
        /// The prefab is taken only on the first call, so later calls add num more copies of that
        /// same prefab.
        /// </summary>
        public void InitPool(GameObject _obj, int num)
        {
            //判断是否为空,如果为空才赋值
            if (poolObj == null)
            {
                poolObj = _obj;
            }

            //初始化对象
            for (int i = 0; i < num; i++)
            {
                // Pre-created copies start inactive under the pool manager's transform.
                GameObject obj = GameObject.Instantiate(poolObj);
                obj.transform.SetParent(Main.poolMgr.transform);
                //初始化失活
                obj.SetActive(false);

                int id = obj.GetInstanceID();
                Main.poolMgr.pathDic.Add(id, prefabPath);

                //放入池子中
                freeStack.Push(obj);
            }

        }

        //对象池 使用
        public GameObject Get()
        {
            //判断池子是否存在 使用前必须执行InitPool方法初始化池子资源
            if (poolObj == null)
            {
                Debug.LogError("使用对象池请先InitPool");
                return null;
            }

            GameObject obj;
            //首先从池子栈中查看是否存在对象 存在 则使用 并从栈中移除
            //如果栈中没有该对象 则通过 克隆方式创建一个新对象
            if (freeStack.Count > 0)
            {
                // A popped object comes back in the state it was stored in.
                obj = freeStack.Pop();
            }
            else
            {
                obj = GameObject.Instantiate(poolObj);
                int id = obj.GetInstanceID();

                Main.poolMgr.pathDic.Add(id, prefabPath);
            }

            return obj;

        }

        //对象池 方法： 放入
        public void Put(GameObject obj)
        {
            //将对象压入栈中
            freeStack.Push(obj);
        }



        // 添加一个用于清空对象池的方法
        public void clear()
        {
            while (freeStack.Count > 0)
            {
                // 从栈中取出一个对象
                var obj = freeStack.Pop();

                // 调用对象的 GetInstanceID 方法
                var id = obj.GetInstanceID();

                // 从 pathDic 中移除该对象
                Main.poolMgr.pathDic.Remove(id);

                // 销毁对象的 GameObject
                Object.Destroy(obj);
            }
            // Only instances in the stack were destroyed. Ones still handed out stay alive and
            // keep their pathDic entries.
            Addressables.Release(poolObj);

        }
    }
}
