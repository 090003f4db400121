/*
 * A minimal state machine for UI. States are stored by name, and changeState runs the old state's
 * onExit and the new state's onEnter. Update forwards to the current state's onUpdate, and each
 * state can reach the manager through mgr to switch states itself.
 */
using System.Collections.Generic;

// 界面状态基类
public abstract class UIState
{
	// 所属状态管理器
	public UIStateManager mgr;

	public abstract void onEnter();
	public abstract void onExit();
	public abstract void onUpdate();

	// 状态名称
	public string name = string.Empty;

	// 上一个状态名称
	public string prevName = string.Empty;
}

// 界面状态管理器
public class UIStateManager
{
	// 当前状态
	UIState curState;

	// 状态表
	Dictionary<string, UIState> uiStateTable = new Dictionary<string, UIState>();

	/// <summary>
	/// 添加状态
	/// </summary>
	public void addState(string name, UIState state)
	{
		if (state != null)
		{
			state.name = name;
			// Adding a state under a name already in the table replaces the older state.
			uiStateTable[state.name] = state;
			state.mgr = this;
		}
	}

	/// <summary>
	/// 切换状态，名称不存在时清空当前状态
	/// </summary>
	public void changeState(string name)
	{
		string prevName = string.Empty;
		if (curState != null)
		{
			prevName = curState.name;
			// Changing to the state that is already current still runs onExit and then onEnter,
			// which resets anything that onEnter resets.
			curState.onExit();
			curState.prevName = string.Empty;
		}

		if (uiStateTable.ContainsKey(name))
		{
			curState = uiStateTable[name];
			curState.prevName = prevName;
			curState.onEnter();
		}
		else
		{
			// After an unknown name, Update does nothing and getCurState returns null until a
			// known name is given.
			curState = null;
		}
	}

	public void Update()
	{
		if (curState != null)
		{
			curState.onUpdate();
		}
	}

	public UIState getCurState()
	{
		return curState;
	}
}
