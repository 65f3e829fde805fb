/*
 * Builds the text of a hover tip for the in-game clock: a time-of-day label from the current game
 * hour, a comma, then a label for the current map's weather. When the backpack holds prop 6010, it
 * also fills a forecast panel inside the tip with one row per forecast day and four weather icons
 * per row. The base ItemTipsBtn handler then shows, lays out and positions the tip, after this
 * content is filled in.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

namespace ProjectCode
{
    /// <summary>
    /// Listing IPointerEnterHandler again makes the interface map to the new OnPointerEnter below,
    /// so the event system calls it in place of the base method, which is not virtual.
    /// </summary>
    public class ClockTips : ItemTipsBtn, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {

        new public void OnPointerEnter(PointerEventData eventData)
        {
            int hour = GameTime.Instance().gameHour;
            string timestr = "";
            // Hours 4–8, 9–15 and 16–20 each get their own label; every other hour (21–23 and 0–3)
            // falls into the last branch.
            if (hour > 3 && hour < 9)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990114");
            }
            else if (hour >= 9 && hour < 16)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990115");
            }
            else if (hour >= 16 && hour < 21)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990116");
            }
            else
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990117");
            }

            timestr += ", ";
            // Weather types 1–6 each append a label; any other value appends nothing, so the text
            // ends in the separator.
            int type = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);
            if (type == 1)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990111");
            }
            else if (type == 2)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990112");
            }
            else if (type == 3)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990113");
            }
            else if (type == 4)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990123");
            }
            else if (type == 5)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990124");
            }
            else if (type == 6)
            {
                timestr += Main.config.Fg_language.GetLanguageText("L_990125");
            }
            Transform forecast = showTips.transform.Find("weatherForecast");
            // With a null description, the base handler falls through to the name-only overload
            // and shows this string as the tip's name, as long as des2Str is also null.
            SetData(timestr, null);
            // Forecast visibility is set before base.OnPointerEnter activates the tip and rebuilds
            // its layout, so the computed size includes or excludes the forecast correctly.
            if (!Main.model.backPackModel.propHold.ContainsKey(6010))
            {
                forecast.gameObject.SetActive(false);
            }
            else
            {
                forecast.gameObject.SetActive(true);
                Dictionary<int, List<int>> dic = GameTime.Instance().GetWeatherForecast();
                int index = 0;
                List<int> l = dic.Keys.ToList<int>();
                // Dictionary key order is not guaranteed, so the day keys are sorted to list them
                // in ascending order.
                l.Sort();
                foreach (int day in l)
                {
                    GameObject g;
                    // Existing rows are reused by index; when there are more days than rows, row 0
                    // is cloned under the same parent, so the panel needs at least one child row.
                    if (index > forecast.childCount-1)
                    {
                        g = GameObject.Instantiate(forecast.GetChild(0).gameObject, forecast);
                    }
                    else
                    {
                        g = forecast.GetChild(index).gameObject;
                    }
                    // Row child 0 holds the day label, looked up as "L_" plus the day key; child 1
                    // holds icons named weather0 to weather3.
                    g.transform.GetChild(0).GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_" + day);
                    Transform p = g.transform.GetChild(1);
                    // Exactly four entries are read per day, so every forecast list needs at least
                    // four values, or the list indexer throws.
                    for (int i = 0; i < 4; i++)
                    {
                        string path = "Assets/Images/Weather/Weather_";
                        // Codes 1–6 pick an icon file; any other code leaves the path as the bare
                        // prefix.
                        switch (dic[day][i])
                        {
                            case 1:
                                path += "Sunny.png";
                                break;
                            case 2:
                                path += "Cloudy.png";
                                break;
                            case 3:
                                path += "Rainy.png";
                                break;
                            case 4:
                                path += "Snowy.png";
                                break;
                            case 5:
                                path += "Aurora.png";
                                break;
                            case 6:
                                path += "Glowing.png";
                                break;
                        }
                        Main.utils.SetImage(p.Find("weather"+i).GetComponent<Image>(), path);
                    }

                    index++;
                }
            }
            base.OnPointerEnter(eventData);
        }
    }
}
