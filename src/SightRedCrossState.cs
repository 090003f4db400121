/*
 * Crosshair states that run inside SightRedCrossEX's UIStateManager and change its multiplier
 * through their parent. A new target in idle opens the sight and moves to zoom_in. One update
 * later it goes to zoom_out, which shrinks until the multiplier is back within getRealMaxMul and
 * then switches to aim. A shot in idle, aim or shake goes to start_shake, then on the next update
 * to shake. Shake shrinks until the multiplier hits min_mul, then returns to aim or idle. The
 * static shootWithTarget is shared by every state instance and carries "had a target when fired"
 * into shake.
 */
using UnityEngine;

// 瞄准镜准星状态
public class UISightCrossState : UIState
{
	// 父容器
	public SightRedCrossEX parent;

	// 状态时间
	protected float stateTime;

	// 开枪时是否有目标
	protected static bool shootWithTarget;
	
	// 当前目标改变响应
	public virtual void onAimChange()
	{
	
	}
	
	// 丢失目标响应
	public virtual void onLoseAim()
	{
		// Any state that does not override this falls back to idle when the target is lost.
		if (mgr != null)
		{
			mgr.changeState("idle");
		}
	}
	
	// 射击
	public virtual void onShoot(float recoil)
	{
	}

	public override void onEnter()
	{
		// stateTime restarts on every entry, so it measures time spent in the current visit only.
		stateTime = 0f;
	}
	
	public override void onUpdate()
	{
		// stateTime grows by Time.fixedDeltaTime on each onUpdate call.
		stateTime += Time.fixedDeltaTime;
	}
	
	public override void onExit()
	{
		stateTime = 0f;
	}
}

// 瞄准镜准星待机状态
public class UISightCrossState_Idle : UISightCrossState
{
	public override void onAimChange()
	{
		if (mgr != null)
		{
			// The sight opens further the longer idle has lasted. Example: after a stateTime of 2,
			// cur_mul becomes 0.5 + 0.5 × 2 = 1.5, and it is never set above max_mul.
			parent.setMul(parent.min_mul + parent.idleScaleSpeed * stateTime);
			mgr.changeState("zoom_in");
		}
	}

	public override void onLoseAim()
	{
		// 什么也不做
	}
	
	public override void onShoot(float recoil)
	{
		if (mgr != null)
		{
			if (parent != null)
			{
				parent.changeCurMul(recoil);
			}

			// A shot fired from idle has no target, so shake will end in idle unless an aim change
			// arrives during the shake.
			shootWithTarget = false;
			mgr.changeState("start_shake");
		}
	}
	
	public override void onEnter()
	{
		base.onEnter();

		if(parent)
		{
			parent.setCrossAim(false);
			parent.setMul(parent.min_mul);
		}
	}
	
	public override void onUpdate()
	{
		base.onUpdate();

		if (parent != null)
		{
			// Holds cur_mul at min_mul for the whole time idle lasts.
			parent.setMul(parent.min_mul);
		}
	}
	
	public override void onExit()
	{
		base.onExit();
	}
}

//瞄准镜准星缩小状态
public class UISightCrossState_ZoomIn : UISightCrossState
{
	public override void onAimChange()
	{
		// nothing to do
	}
	
	public override void onShoot(float recoil)
	{
	}

	public override void onEnter()
	{
		base.onEnter();
		if(parent)
		{
			// Shows the red crosshair for the whole aimed sequence, until idle switches back to
			// yellow.
			parent.setCrossAim(true);
		}
	}
	
	public override void onUpdate()
	{
		base.onUpdate();

		if (mgr != null)
		{
			// zoom_in lasts one update; it only marks the change to red.
			mgr.changeState("zoom_out");
		}
	}
	
	public override void onExit()
	{
		base.onExit();
	}
}

// 瞄准镜准星放大状态
public class UISightCrossState_ZoomOut : UISightCrossState
{
	public override void onAimChange()
	{
	}
	
	public override void onShoot(float recoil)
	{
	}

	public override void onEnter()
	{
		base.onEnter();
	}
	
	public override void onUpdate()
	{
		base.onUpdate();

		if (parent == null) 
			return;

		if(parent.cur_mul > parent.min_mul)
		{
			// Example: with fixedDeltaTime 0.02 and shinkMulSpeed 0.5, each update removes 0.01,
			// so shrinking from 1.5 to the real maximum of about 1.038 takes about 47 updates.
			parent.changeCurMul(-Time.fixedDeltaTime * parent.shinkMulSpeed);
		}

		// Compares against getRealMaxMul, so aim starts once the circle is back at or inside
		// middleRadius.
		if (parent.isInRealMaxMul() && mgr != null)
		{
			mgr.changeState("aim");
		}
	}
	
	public override void onExit()
	{
		base.onExit();
		
	}
}

// 瞄准镜准星瞄准状态
public class UISightCrossState_Aim : UISightCrossState
{
	public override void onAimChange()
	{
	}
	
	public override void onShoot(float recoil)
	{
		// Set before the change of state, because shake reads it when it is entered.
		shootWithTarget = true;
		if (mgr != null)
		{
			if (parent != null)
			{
				parent.changeCurMul(recoil);
			}

			mgr.changeState("start_shake");
		}
	}

	public override void onEnter()
	{
		base.onEnter();
	}
	
	public override void onUpdate()
	{
		base.onUpdate();

		if (parent == null) 
			return;

		if(parent.cur_mul > parent.min_mul)
		{
			// While aiming, the circle keeps closing toward min_mul.
			parent.changeCurMul(-Time.fixedDeltaTime * parent.shinkMulSpeed);
		}
	}
	
	public override void onExit()
	{
		base.onExit();
	}
}

// 开枪抖动刚开始的时候抖动速度最大
public class UISightCrossState_StartShake : UISightCrossState
{
	public override void onAimChange()
	{
	}
	
	public override void onShoot(float recoil)
	{
	}
	
	public override void onEnter()
	{
		base.onEnter();
	}
	
	public override void onUpdate()
	{
		base.onUpdate();

		if (mgr != null)
		{
			// start_shake lasts one update and ignores shots during it.
			mgr.changeState("shake");
		}
	}
	
	public override void onExit()
	{
		base.onExit();
	}
}

// 瞄准镜准星抖动状态
public class UISightCrossState_Shake : UISightCrossState
{
	/// <summary>
	/// This flag is taken on entry from the target state at the last shot and is updated by
	/// aim changes seen while in shake.
	/// </summary>
	private bool _stillHasTarget;
	
	public override void onAimChange()
	{
		// Seeing a target during the shake lets the sequence end in aim.
		_stillHasTarget = true;
	}
	
	public override void onLoseAim()
	{
		// Cleared before base.onLoseAim moves the manager to idle.
		_stillHasTarget = false;
		base.onLoseAim();
	}
	
	public override void onShoot(float recoil)
	{
		// Passes the current target flag on, because changing to start_shake and then to shake
		// enters this state again.
		shootWithTarget = _stillHasTarget;
		if (mgr != null)
		{
			if (parent != null)
			{
				parent.changeCurMul(recoil);
			}

			mgr.changeState("start_shake");
		}
	}
	
	public override void onEnter()
	{
		base.onEnter();
		_stillHasTarget = shootWithTarget;
	}
	
	public override void onUpdate()
	{
		base.onUpdate();

		if(parent.cur_mul > parent.min_mul)
		{
			// Shrinks at shakeShinkMulSpeed instead of shinkMulSpeed.
			parent.changeCurMul(-Time.fixedDeltaTime * parent.shakeShinkMulSpeed);
		}

		bool minMul = parent.isMinMul();
		 
		// The shake ends only when cur_mul equals min_mul exactly.
		if (mgr != null && minMul)
		{
			if (_stillHasTarget)
			{
				mgr.changeState("aim");
			}
			else
			{
				mgr.changeState("idle");
			}
		}
	}
	
	public override void onExit()
	{
		base.onExit();
	}
}
