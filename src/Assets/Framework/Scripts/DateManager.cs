/*
 * Converts between DateTime values and millisecond counts since the Unix epoch, and reads the
 * calendar parts of such counts in local time. The instance is a lazily created singleton, handed
 * out only while the application is playing. Every Get method goes through UnixTimeToDateTime, so
 * they all report local-time fields of the timestamp.
 */
using System;
using UnityEngine;

namespace Framework
{
    public class DateManager
    {
        /// <summary>
        /// Epoch expressed in 100-nanosecond ticks. Subtracting it and dividing by
        /// TicksPerMillisecond gives milliseconds.
        /// </summary>
        private readonly long epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        //Instance
        private static DateManager instance;
        public static DateManager Instance()
        {
            // Outside play mode callers receive null and must check for it.
            if (!Application.isPlaying)//在编辑器模式下不会创建实例
            {
                return null;
            }
            if (instance == null) //当全局的数组管理器没有被创建时，新创建一个
            {
                instance = new DateManager();
            }
            return instance;
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns></returns>
        public long Now()
        {
            long utc = (DateTime.UtcNow.Ticks - epoch) / TimeSpan.TicksPerMillisecond;
            return utc;
        }

        public long GetTimeLong(DateTime dateTime)
        {
            // Local values are converted to UTC first. Utc and Unspecified values are used
            // unchanged, so an Unspecified value is treated as UTC.
            if (dateTime.Kind == DateTimeKind.Local)
            {
                dateTime = dateTime.ToUniversalTime();
            }
            long utc = (dateTime.Ticks - epoch) / TimeSpan.TicksPerMillisecond;
            return utc;
        }

        /// <summary>
        /// 将指定的时间戳转换为.NET CLR类型的时间
        /// </summary>
        /// <param name="time">时间戳</param>
        /// <returns>.NET CLR类型的时间</returns>
        public DateTime UnixTimeToDateTime(long time)
        {
            // A negative timestamp throws instead of giving a time before the epoch.
            if (time < 0)
                throw new ArgumentOutOfRangeException("time is out fo range");

            var epoch = new DateTime(1970, 1, 1);
            // The epoch is shifted into the local zone before the milliseconds are added, so the
            // result is local time. For example, in a UTC+8 zone, time 0 gives 08:00 on the epoch
            // day.
            epoch = TimeZoneInfo.ConvertTimeFromUtc(epoch, TimeZoneInfo.Local);
            return epoch.AddMilliseconds(time);
        }

        public int GetYear(long time)
        {
            return UnixTimeToDateTime(time).Year;
        }
        public int GetMonth(long time)
        {
            return UnixTimeToDateTime(time).Month;
        }
        public int GetDay(long time)
        {
            return UnixTimeToDateTime(time).Day;
        }

        /// <summary>
        /// 取得星期几
        /// </summary>
        /// <returns></returns>
        public int GetWeek(long time)
        {
            var weekday = UnixTimeToDateTime(time);
            // DayOfWeek numbers Sunday as 0, so mapping it to 7 gives Monday=1 through Sunday=7.
            if (weekday.DayOfWeek != 0)
            {
                return (int)weekday.DayOfWeek;
            }
            else
            {
                return 7;
            }
        }



        public int GetHour(long time)
        {
            return UnixTimeToDateTime(time).Hour;
        }
        public int getMin(long time)
        {
            return UnixTimeToDateTime(time).Minute;
        }
        public int getSecond(long time)
        {
            return UnixTimeToDateTime(time).Second;
        }


    }


}
