/*
 * Sets an NGUI sprite's width to _maxLen.z scaled by a clamped HP fraction, keeping x, y and
 * height from _maxLen.
 */
using UnityEngine;

public class HPProgressBar : MonoBehaviour {
	public UISprite hpBar;
	public Vector4 _maxLen = new Vector4();
	
	void Awake(){
	}
	
	public void setHPPercent(float percent){
		if (!!hpBar) {
			if(percent > 1.0f){
				percent = 1.0f;
			}else if(percent < 0.0f){ 
				percent = 0.0f;
			}
			hpBar.SetRect(_maxLen.x, _maxLen.y, _maxLen.z * percent, _maxLen.w);
		}
	}
}
