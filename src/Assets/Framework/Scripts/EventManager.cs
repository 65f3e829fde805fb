/*
 * Dispatches events by EventType to callbacks, each registered under a listener object. The
 * registry is a static dictionary, so every EventManager shares it, and the accessor hands out an
 * instance only while the application is playing. On adds one callback per listener per type, Off
 * removes a listener's entry, and Send calls every callback registered for the type with the data
 * array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class EventManager
    {
        /// <summary>
        /// Callbacks receive the array passed to Send as it is, which is null when Send is called
        /// without data.
        /// </summary>
        public delegate void Callback(object[] data);

        /// <summary>
        /// Maps each event type to a dictionary from listener to its callback.
        /// </summary>
        static Dictionary<EventType, Dictionary<object, Callback>> eventDic = new Dictionary<EventType, Dictionary<object, Callback>>();

        //Instance
        private static EventManager instance;
        public static EventManager Instacnce()
        {
            if (!Application.isPlaying)//在编辑器模式下不会创建实例
            {
                return null;
            }
            if (instance == null) //当全局的数组管理器没有被创建时，新创建一个
            {
                instance = new EventManager();
            }

            return instance;
        }
        /// <summary>
        /// 监听事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <param name="callback">回调方法</param>
        /// <param name="func">谁接受消息</param>
        public void On(EventType eventType, Callback callback, object func) //监听事件
        {
            if (eventDic.TryGetValue(eventType, out var fn)) //如果字典中已经存在事件类型
            {
                // A listener already registered for this type keeps its first callback, and the
                // new one is ignored rather than replacing it.
                if (fn.ContainsKey(func)) return; //防止重复注册同一方法
                fn.Add(func, callback); //事件以及对应方法添加对字典中
            }
            else
            {
                Dictionary<object, Callback> newFn = new Dictionary<object, Callback>();
                eventDic.Add(eventType, newFn);
                newFn.Add(func, callback);
            }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <param name="callback">回调方法</param>
        /// <param name="func">谁接受消息</param>
        public void Off(EventType eventType, Callback callback, object func)
        {
            // Removal is by listener key alone, and unknown types or listeners are ignored.
            if (eventDic.TryGetValue(eventType, out var fn))
            {
                if (fn.ContainsKey(func))
                {
                    fn.Remove(func);
                }
            }
        }

        /// <summary>
        /// 发送事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <param name="data">传递的数据</param>
        public void Send(EventType eventType, object[] data = null)
        {
            if (eventDic.TryGetValue(eventType, out var fn))
            {
                if (fn.Count < 0)
                {
                    return;
                }
                // Iterating a snapshot lets callbacks call On or Off for this type during the
                // send. Callbacks added meanwhile aren't called until the next send, and ones
                // removed meanwhile are still called this time.
                foreach (Callback callback in new List<Callback>(fn.Values)) //回调中可能注册或取消监听
                {
                    callback(data);
                }
            }
        }

        /// <summary>
        /// Wraps the values in a two-element array, so data1 arrives as null when it isn't given.
        /// </summary>
        public void Send(EventType eventType, object data0, object data1 = null)
        {
            Send(eventType, new object[] { data0, data1 });
        }
    }
}
