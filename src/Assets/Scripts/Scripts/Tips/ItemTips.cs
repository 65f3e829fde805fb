/*
 * Holds the three text fields of a tooltip panel and fills them through overloads. Each overload
 * writes only the fields it takes, so any field it skips keeps its earlier text.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ProjectCode
{
    public class ItemTips : MonoBehaviour
    {
        public Text nameText;
        public Text des1Text;
        public Text des2Text;

        public void SetData(string name, string des)
        {
            nameText.text = name;
            des1Text.text = des;
        }

        public void SetData(string name, string des1, string des2)
        {
            nameText.text = name;
            des1Text.text = des1;
            des2Text.text = des2;
        }

        public void SetData(string name)
        {
            nameText.text = name;
        }
    }
}
