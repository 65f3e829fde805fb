/*
 * Pops up a reward icon with its count at a given local position and closes itself through the
 * popup manager four seconds after each enable.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class AwardAni : BaseScriptPopup
    {
        public Image itemImage; 
        public Text number;
        protected override void OnEnable()
        {
			
            base.OnEnable();
			// Invoke finds the method by its string name, so renaming AnimationFinish without
			// updating this string stops the auto-close.
			Invoke("AnimationFinish", 4f);
        }

        public override void Init(object[] data)
        {
			Vector3 pos=(Vector3)data[1];
			transform.localPosition = pos;
            int[] awardData= (int[])data[0];
			string spritePath = "Assets/Images/Items/item_" + awardData[0].ToString() + ".png";
			// data[0] is read as {item id, count}. A count of exactly 1 leaves the label empty, so
			// 1 shows "" and 3 shows "3".
			if(awardData[1]==1)
			{
				number.text="";
			}
			else
			{
            number.text = awardData[1].ToString();
			}
            Main.utils.SetImage(itemImage, spritePath);
        }
        
        public void AnimationFinish()
        {
            Main.popMgr.CloseTip(Main.prefabPaths.AwardAni, this.gameObject);
        }
        
    }
}
