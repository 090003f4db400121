/*
 * Opens a queue of panels one after another by clicking their buttons in code. On Start, when a
 * stored prefs flag is positive, it queues each button whose player condition holds, then starts
 * the manager after a short delay. Each frame the manager clicks the current button once and then
 * waits. Every "onCloseOnePanel" event moves it to the next button after 0.1 s.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ExtensionMethods;
using UnityHelpers;

public class AutoButtonGroup : MonoBehaviour
{
	public GameObject btn_everyday = null;
	public GameObject btn_rank = null;
	public GameObject btn_message = null;
	
	public AutoButtonGroupMgr autoButtonMgr = new AutoButtonGroupMgr();

	void Start()
	{
		// A value of zero or below skips queueing, event registration and the start, so the
		// manager's Update never clicks anything.
		bool isopen = ObscuredPrefs.GetInt("hk_mp5") > 0 ? true : false;
		if (!isopen)
		{
			return;
		}
		
		if(autoButtonMgr != null)
		{
			if(btn_everyday && Global.Instance.LocalPlayer.CheckinAttrib.CanCheckin)
			{
				autoButtonMgr.addButton(btn_everyday);
			}
			
			if(btn_rank && Global.Instance.LocalPlayer.CanRankReward)
			{
				autoButtonMgr.addButton(btn_rank);
			}
			
			if(btn_message && !Global.Instance.hasShowMessage)
			{
				autoButtonMgr.addButton(btn_message);
			}
		}

		EvtBase<EvtDelegate>.Register("onCloseOnePanel", new EvtDelegate(_onCloseOnePanel));
		Delayed.Call(0.01f,onStartWork);
	}
	
	public void onStartWork()
	{
		autoButtonMgr.startWork();
	}
	
	void Update()
	{
		if(autoButtonMgr != null)
		{
			autoButtonMgr.Update();
		}
	}
	
	void _onCloseOnePanel()
	{
		if(autoButtonMgr != null)
		{
			Delayed.Call(0.1f,()=>
			{autoButtonMgr.onCloseOnePanel();});
		}
	}

	public void OnDestroy()
	{
		EvtBase<EvtDelegate>.Unregister("onCloseOnePanel", new EvtDelegate(_onCloseOnePanel));
	}
}

public class AutoButtonGroupMgr
{
	private List<GameObject> _buttonGroup = new List<GameObject>();
	private bool _isStart = false;
	private int _curIndex = 0;
	private string _workState = "idle"; ///idle & wait_close
	
	void awake()
	{
		
	}
 
	void Start()
	{
		_workState = "idle";
		_isStart = false;
		_curIndex = 0;
	}
	 
	public void Update()
	{
		if(!_isStart)
		{
			return;
		}
		
		if(_curIndex < _buttonGroup.Count)
		{
			if(_workState == "idle")
			{
				GameObject go = _buttonGroup[_curIndex];
				if(go)
				{
					UIButton btn = go.GetComponent<UIButton>();
					if(btn)
					{
						// The click is skipped while another button is current. Setting
						// UIButton.current around Execute gives the onClick handlers the same
						// context a real click would.
						if(UIButton.current == null)
						{
							UIButton.current = btn;
							EventDelegate.Execute(btn.onClick);
							UIButton.current = null;
						}
					}
					else
					{
						// Objects without a UIButton use a UIButtonDelegate handler, or else get
						// OnClick broadcast to them and their children.
						UIButtonDelegate btnDelegate = go.SafeComponent<UIButtonDelegate>();
						if(btnDelegate && btnDelegate.onClickHandler != null)
						{
							btnDelegate.onClickHandler();
						}
						else
						{
							go.BroadcastMessage("OnClick");
						}
					}
				}
				// This is set even when the object was destroyed, so the queue still waits for a
				// close event before moving on.
				_workState = "wait_close";
			}
			else if(_workState == "wait_close")
			{
					 
			}
		}
	}
	
	public void onCloseOnePanel()
	{
		// The bound keeps the index at Count at most, so close events after the last button change
		// nothing.
		if(_curIndex < _buttonGroup.Count)
		{
			_curIndex ++;
			_workState = "idle";
		}
	}
	
	public void addButton(GameObject gameObject)
	{
		if(gameObject)
		{
			_buttonGroup.Add(gameObject);
		}
	}
	
	public void startWork()
	{
		_workState = "idle";
		_isStart = true;
		_curIndex = 0;
	}
}
