/*
 * Owns the five data models. Init creates any model that is still missing and keeps the ones
 * already assigned. ReSet resets the player, map, backpack and guide data but leaves settings
 * alone, and needs Init to have run first.
 */
using UnityEngine;

namespace Framework
{
    public class Model
    {
        public PlayerModel playerModel;
        public MapModel mapModel;
        public BackPackModel backPackModel;
        public SettingModel settingModel;
        public GuideModel guideModel;
        public void Init()
        {
            if (playerModel == null)
            {
                playerModel = new PlayerModel();
            }
            if (mapModel == null)
            {
                mapModel = new MapModel();
            }
            if (backPackModel == null)
            {
                backPackModel = new BackPackModel();
            }
            if (settingModel == null)
            {
                settingModel = new SettingModel();   //若setting模块为空则初始化
            }
            if(guideModel == null)
            {
                guideModel = new GuideModel();       
            }
        }

        public void ReSet()
        {
            playerModel.ReSet();
            mapModel.ReSet();
            backPackModel.ReSet();
            guideModel.ReSet();
        }
    }
}
