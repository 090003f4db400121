/*
 * Drives a scope crosshair whose size follows a zoom multiplier, cur_mul. Start fills a
 * UIStateManager with six named states. Each frame, Update steps the current state, rescales every
 * cross item from cur_mul, then casts a ray from the player camera and reports target changes to
 * that state. States move cur_mul through setMul and changeCurMul, shots reach them through
 * onShoot, and setCrossAim swaps the red and yellow crosshairs. The radius grows linearly from
 * minRadius at min_mul to maxRadius at max_mul, and getRealMaxMul gives the multiplier whose
 * radius is middleRadius.
 */
using UnityEngine;
using System.Collections.Generic;

public class SightRedCrossEX : MonoBehaviour
{
	// 十字线红黄状态控制，用于自动状态；shinkTime为变色计时
	public float shinkTime;

	// 玩家相机
	public Camera playerCamera;

	// 玩家红黄十字准星控制
	public GameObject redCross;
	public GameObject yellowCross;

	// 调试文字
	public UILabel labelState;
	public UILabel labelTag;

	public float min_mul = 0.5f;		// 最小放大倍数
	public float max_mul = 2f;			// 最大放大倍数
	public float cur_mul = 2f;			// 当前放大倍数
	public float recoilMul = 1.0f;		// 后座力放大倍数

	// 十字线大小
	public float minRadius = 48f;
	public float middleRadius = 100f;
	public float maxRadius = 193f;

	// 闲置情况下，十字线大小，缩放幅度
	public float idleScaleSpeed = 0.5f;
	public float shinkMulSpeed = 0.5f;		// 缩放速度
	public float shakeShinkMulSpeed = 0.6f;	// 抖动缩放速度

	// 十字线列表
	public List<UISightCrossItemEX> corssItemGroup = new List<UISightCrossItemEX>();

	// 十字线状态
	UIStateManager crossState = new UIStateManager();

	// 当前目标
	string _lastAimObject = string.Empty;

	#region 生命周期

	// Use this for initialization
	void Start ()
	{
		// These names must match the strings the state classes pass to changeState; an unknown
		// name leaves the manager with no current state.
		UISightCrossState idleState = new UISightCrossState_Idle();
		idleState.parent = this;
		crossState.addState("idle", idleState);
		
		UISightCrossState zoomInState = new UISightCrossState_ZoomIn();
		zoomInState.parent = this;
		crossState.addState("zoom_in", zoomInState);
		
		UISightCrossState zoomOutState = new UISightCrossState_ZoomOut();
		zoomOutState.parent = this;
		crossState.addState("zoom_out", zoomOutState);
		
		UISightCrossState aimState = new UISightCrossState_Aim();
		aimState.parent = this;
		crossState.addState("aim", aimState);
		
		UISightCrossState startShakeState = new UISightCrossState_StartShake();
		startShakeState.parent = this;
		crossState.addState("start_shake", startShakeState);
		
		UISightCrossState shakeState = new UISightCrossState_Shake();
		shakeState.parent = this;
		crossState.addState("shake", shakeState);

		// Entering idle shows the yellow crosshair and resets cur_mul to min_mul.
		crossState.changeState("idle");
	}

	#endregion

	#region 接口
	/// <summary>
	/// 刷新十字线
	/// </summary>
	public void refreshRadius()
	{
		float radiusScale = getCurRadiusScale();
		
		foreach (UISightCrossItemEX item in corssItemGroup)
		{
			if (item)
			{
				item.setRadius(radiusScale);
			}
		}
	}

	/// <summary>
	/// 设置放大倍数
	/// </summary>
	/// <param name="mul">设置放大倍数</param>
	public void setMul(float mul)
	{
		cur_mul = mul;
		// Unlike changeCurMul, this clamps to the full range, so a value up to max_mul is kept.
		cur_mul = Mathf.Clamp(cur_mul, min_mul, max_mul);
	}

	/// <summary>
	/// 改变调整放大倍数
	/// </summary>
	/// <param name="mul">改变调整放大倍数</param>
	public void changeCurMul(float mul)
	{
		cur_mul += mul;

		// 开枪的时候，可以看到 最大倍数 ～ max_mul 的红圈
		if (mul > 0)
		{
			// With the defaults, getRealMaxMul is about 1.038. A shot can therefore lift cur_mul
			// only that far, and a cur_mul already above it is pulled down to it.
			cur_mul = Mathf.Clamp(cur_mul, min_mul, getRealMaxMul());
		}
		else
		{
			// Negative steps come from the shrinking states, and the lower clamp stops exactly on
			// min_mul, which isMinMul depends on.
			cur_mul = Mathf.Clamp(cur_mul, min_mul, max_mul);
		}
	}

	/// <summary>
	/// 获取当前十字线大小,放大倍数与半径成线性关系
	/// </summary>
	/// <returns>当前十字线大小</returns>
	public float getCurRadius()
	{
		// y=k(x-min)+b
		if ((max_mul - min_mul) > 0)
		{
			// Worked example with the defaults (min_mul 0.5, max_mul 2, radii 48 to 193): cur_mul
			// 1.25 gives 48 + 0.75 / 1.5 × 145 = 120.5.
			float realRadius = minRadius + (cur_mul - min_mul) / (max_mul - min_mul) * (maxRadius - minRadius);
			
			return realRadius;
		}
		
		// Returns 0 when max_mul is not above min_mul, which keeps the division from running.
		return 0;
	}
	
	/// <summary>
	/// 获取当前十字线缩放大小
	/// </summary>
	/// <returns>当前十字线缩放大小</returns>
	public float getCurRadiusScale()
	{
		// Dividing by maxRadius turns the radius into a localScale factor, from 48 / 193 ≈ 0.25 at
		// min_mul up to 1 at max_mul.
		float scale = getCurRadius() / maxRadius;
		return scale;
	}

	/// <summary>
	/// 获取当前十字线缩放大小，需要按最大倍数
	/// </summary>
	/// <returns>当前十字线缩放大小，需要按最大倍数</returns>
	public float getCurRealRadiusScale()
	{
		// 直接设置最大倍数，中间范围的十字线可以得到
		float mul = Mathf.Clamp(cur_mul, min_mul, getRealMaxMul());

		// y=k(x-min)+b
		if ((max_mul - min_mul) > 0)
		{
			// Same line as getCurRadius, but the multiplier is first capped at getRealMaxMul, so
			// the scale never exceeds middleRadius / maxRadius ≈ 0.52.
			float k = (maxRadius - minRadius) / (max_mul - min_mul);
			float realRadius = k * (mul - min_mul) + minRadius;
			return realRadius / maxRadius;
		}
		
		return 0;
	}

	public void setCrossAim(bool isAim)
	{
		// 设置准星列表
		foreach(UISightCrossItemEX item in corssItemGroup)
		{
			if (item)
			{
				item.setAimed(isAim);
			}
		}
		
		// 设置十字线
		if (redCross)
		{
			redCross.SetActive(isAim);
		}

		if (yellowCross)
		{
			yellowCross.SetActive(!isAim);
		}
	}

	/// <summary>
	/// 通知开枪
	/// </summary>
	public void onShoot(float recoil)
	{
		// If the manager has no current state, the shot is ignored.
		UISightCrossState state = crossState.getCurState() as UISightCrossState;
		if (state != null)
		{
			// recoilMul lets the inspector scale every shot's push on cur_mul.
			state.onShoot(recoilMul * recoil);
		}
	}

	#endregion

	#region 生命周期
	
	// Update is called once per frame
	void Update ()
	{
		// The state steps before refreshRadius, so the scale drawn this frame already includes
		// this frame's multiplier change.
		crossState.Update();

		refreshRadius();

		// 检测射线
		string curTag = string.Empty;
		
		// Needs playerCamera to be assigned. The ray has no distance limit and reports only the
		// first collider hit.
		Ray ray = new Ray(playerCamera.transform.position, playerCamera.transform.forward);
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo))
		{
			GameObject obj = hitInfo.collider.gameObject;
			// Enemy, EnemyHead and Exploding Object hits are keyed by tag, dropped items by object
			// name, and any other hit counts as no target, just like a miss.
			if(obj.tag == "Enemy" ||
			   obj.tag == "EnemyHead" ||
			   obj.tag == "Exploding Object")
			{
				curTag = obj.tag;
			}
			else if (obj.tag == "DroppedItem")
			{
				curTag = obj.name;
			}
		}
		else
		{
			curTag = string.Empty;
		}
		
		// 记录当前目标
		UISightCrossState state = crossState.getCurState() as UISightCrossState;
		if (state != null)
		{
			// Events fire only when the key changes, so moving between two objects with the same
			// tag raises nothing.
			if (_lastAimObject != curTag)
			{
				_lastAimObject = curTag;
				// Empty means the target was lost; any other change is reported as an aim change.
				if (_lastAimObject == string.Empty)
				{
					state.onLoseAim();
				}
				else
				{
					state.onAimChange();
				}
			}

			if (labelState)
			{
				labelState.text = state.name;
			}
		}
	}
	#endregion

	#region 私有函数

	float getRealMaxMul()
	{
		//  (max_mul-x)/(max_mul-min_mul) = (maxRadius-medRadius)/(maxRadius-minRadius)
		float realMul = max_mul - min_mul;
		if (realMul > 0 && 
		    middleRadius > minRadius &&
		    middleRadius < maxRadius)
		{
			// With the defaults: 0.5 + (100 − 48) × 1.5 / 145 ≈ 1.038. Returns 0 unless
			// middleRadius lies strictly between minRadius and maxRadius.
			float curMul = min_mul + (middleRadius - minRadius) * realMul / (maxRadius - minRadius);
			return curMul;
		}
		return 0f;
	}

	public float getCurAccuracyMul()
	{
		// 直接设置最大倍数，中间范围的十字线可以得到
		float mul = Mathf.Clamp(cur_mul, min_mul, getRealMaxMul());
		// Mirrors the capped multiplier inside the range, so a smaller crosshair gives a larger
		// value: 0.5 gives 2.0, and the real maximum of about 1.038 gives about 1.46.
		return min_mul + max_mul - mul;
	}

	public bool isMinMul()
	{
		// Exact equality works because the clamps in setMul and changeCurMul return min_mul
		// itself.
		return cur_mul.Equals(min_mul);
	}

	public bool isMaxMul()
	{
		return cur_mul.Equals(max_mul);
	}

	/// <summary>
	/// 是否在由中间圈确定倍数定义的最大倍数之内
	/// </summary>
	public bool isInRealMaxMul()
	{
		return cur_mul <= getRealMaxMul();
	}

	#endregion
}
