/*
 * Shared helpers reached through a lazily created instance that exists only in play mode. They
 * cover JSON and reflection access to objects, loading config text through Addressables into the
 * ConfigData cache and clearing the cached tables on Main.config, `%s` formatting, weighted random
 * picks, and asynchronous sprite assignment through Main.assetMgr. The rest are plain geometry and
 * number helpers and quitting the application.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine.AddressableAssets;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Object = UnityEngine.Object;

namespace Framework
{
    public class Utils
    {
        static Utils instance;
        /// <summary>
        /// Returns null outside play mode, so editor-time callers must check the result.
        /// </summary>
        public static Utils Instance()
        {

            if (!Application.isPlaying)
            {
                return null;
            }
            if (instance == null)
            {
                instance = new Utils();
            }
            return instance;
        }
        public T stringToT<T>(string str)
        {
            T t = JsonConvert.DeserializeObject<T>(str);
            return t;
        }

        /// <summary>
        /// Reads a public property by exact, case-sensitive name. It returns false, with value set
        /// to null, when obj is null or the property is not found.
        /// </summary>
        public bool TryGetValueByProperty(object obj, string property, out object value)
        {
            value = null;
            if (obj == null)
            {
                return false;
            }
            // Uses the runtime type, so properties declared on a derived type are found even when
            // obj is passed as a base type.
            Type type = obj.GetType();//多态下获取真实类型
            if (type == null)
                return false;
            PropertyInfo propertyInfo = type.GetProperty(property);
            if (propertyInfo == null)
                return false;
            value = propertyInfo.GetValue(obj);
            return true;
        }

        public void LoadConfigData(Action<object[]> callback = null, object[] data = null)
        {
            // Loads every TextAsset under the "configs" key and stores each text under its asset
            // name plus ".json", overwriting earlier entries. The callback runs only on success
            // with a non-null result.
            Addressables.LoadAssetsAsync<TextAsset>("configs", null).Completed += (handle) =>
            {
                if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
                {
                    if (handle.Result != null)
                    {
                        List<TextAsset> tas = handle.Result as List<TextAsset>;
                        for (int i = 0; i < tas.Count; i++)
                        {
                            ConfigData<object>.dataDic[tas[i].name + ".json"] = tas[i].text;
                        }
                        if (callback != null)
                        {
                            callback?.Invoke(data);
                        }

                    }
                }
            };
        }

        public void InitConfigDataMan()
        {
            //方便游戏重置，重新读取配置表
            Main.config._Fg_bait = null;
            Main.config._Fg_commodity = null;
            Main.config._Fg_const = null;
            Main.config._Fg_dialog = null;
            Main.config._Fg_fish = null;
            Main.config._Fg_friends = null;
            Main.config._Fg_guide = null;
            Main.config._Fg_guide_text = null;
            Main.config._Fg_item = null;
            Main.config._Fg_property = null;
            Main.config._Fg_spot = null;
            Main.config._Fg_task = null;

        }

        /// <summary>
        /// 用%s替换字符串中的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <param name="parm"></param>
        /// <returns></returns>
        public string StringFormat<T>(string str, T[] parm)
        {
            // Replaces each `%s` from left to right with the next element's ToString. Example: "%s
            // of %s" with [3, 5] gives "3 of 5". Extra elements are ignored; missing ones log an
            // error and leave the remaining `%s` in place.
            int num = 0;
            Regex regex = new Regex("%s");
            while (str.Contains("%s"))
            {
                if (num < parm.Length)
                {
                    str = regex.Replace(str, parm[num].ToString(), 1);
                    num++;
                }
                else
                {
                    Debug.LogError("参数少于需要替换的%s");
                    break;
                }
            }
            return str;
        }
        /// <summary>
        /// 根据权重来返回数据，[[数据，权重],[数据,权重]],要求权重为整数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int GetDataByWeight(int[][] data)
        {
            // Each entry's weight is added once to a running total. Random.Range with int
            // arguments excludes the maximum, so rand runs from 0 to total - 1. Example:
            // [[7,1],[8,3]] gives 7 for rand 0 and 8 for rand 1 to 3. A total of 0 matches nothing
            // and returns 0.
            int dNum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                dNum += data[i][1];
            }
            int random = 0;
            int rand = UnityEngine.Random.Range(0, dNum);
            for (int i = 0; i < data.Length; i++)
            {
                random += data[i][1];
                if (rand < random)
                {
                    return data[i][0];
                }
            }
            return 0;
        }
        /// <summary>
        /// 设置UI图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="url"></param>

        public void SetImage(Image image, string url, bool isNativeSize = false)
        {
            // The sprite arrives later, so image is checked again in the callback; a destroyed
            // Image compares equal to null. SetNativeSize resizes the rect to the sprite.
            Main.assetMgr.LoadAssetAsync<Sprite>(url, (Object sprite, string path, object[] data) =>
             {
                 if (sprite != null && image != null)
                 {
                     image.sprite = sprite as Sprite;
                     if (isNativeSize)
                         image.SetNativeSize();

                 }
             });
        }
        /// <summary>
        /// 设置image
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="url"></param>
        public void SetImage(SpriteRenderer sp, string url)
        {
            Main.assetMgr.LoadAssetAsync<Sprite>(url, (Object sprite, string path, object[] data) =>
            {
                if (sprite != null && sp != null)
                {
                    sp.sprite = sprite as Sprite;
                }
            });

        }
        /// <summary>
        /// 判断点是否在多边形内部
        /// </summary>
        /// <param name="point">需要比较的点</param>
        /// <param name="polygon">多边形组成的点集合</param>
        /// <returns></returns>
        public bool IsPointInPolygon(Vector2 point, Vector2[] polygon)
        {
            // Even-odd test: each edge that spans the point's y and crosses to the right of the
            // point toggles inside. Horizontal edges fail the first test, so && skips their
            // division.
            int nCount = polygon.Length;
            bool inside = false;
            for (int i = 0, j = nCount - 1; i < nCount; j = i++)
            {
                float X = point.x;
                float Y = point.y;
                float p1_x = polygon[j].x;
                float p1_y = polygon[j].y;
                float p2_x = polygon[i].x;
                float p2_y = polygon[i].y;
                inside ^= ((p2_y > Y) ^ (p1_y > Y)) && ((X - p2_x) < (Y - p2_y) * (p1_x - p2_x) / (p1_y - p2_y));// 判断条件
            }
            return inside;
        }
        /// <summary>
        /// 数值等比换成另一个区间内的相应数值
        /// </summary>
        /// <param name="oldValue">当前值</param>
        /// <param name="oldMin">old区间的最小值</param>
        /// <param name="oldMax">old区间的最大值</param>
        /// <param name="newMin">new区间的最小值</param>
        /// <param name="newMax">new区间的最大值</param>
        /// <returns></returns>
        public float GetValueChangeInterval(float oldValue, float oldMin, float oldMax, float newMin, float newMax)
        {
            // Linear remap. Example: 5 in [0, 10] to [100, 200] gives 150. Values outside the old
            // range extrapolate, and equal oldMin and oldMax divide by zero.
            return (oldValue - oldMin) * (newMax - newMin) / (oldMax - oldMin) + newMin;
        }
        /// <summary>
        /// 退出游戏
        /// </summary>
        public void ExitGame()
        {
            // Application.Quit has no effect in the editor.
            Application.Quit();
        }

    }
}
