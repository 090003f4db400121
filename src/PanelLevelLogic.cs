/*
 * Drives the level-select panel: it shows one chapter's levels in slot widgets, pages between
 * chapters, and shows the tasks and stars of the selected slot. OnEnable takes the level manager
 * and shortly after calls initUI. initUI opens the chapter of the saved current level, fills the
 * overall task counter and sends each level's finished-task count to the server, whose reply fills
 * the rank label. setChapterInfo fills the slots and forces a detail refresh. Update polls
 * UICamera's selection every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PanelLevelLogic : MonoBehaviour
{
	/// <summary>
	/// Overwritten from Global.Instance.levelManager in OnEnable, so an Inspector value does not
	/// survive enabling.
	/// </summary>
	public LevelCMgr levelCMgr;

	public List<LevelSlotInfo> slotUIList = new List<LevelSlotInfo>();
	public GameObject btn_pageup = null;
	public GameObject btn_pagedown = null;

	public List<UILabel> labelTask = new List<UILabel>();
	public List<LevelStart> starts = new List<LevelStart>();
	public GameObject img_arrowL = null;
	public GameObject img_arrowR = null;

	public UILabel label_title = null;
	public UILabel label_has = null;
	public UILabel label_total = null;
	public UILabel label_rank = null;
	private GameObject _curSelectObject = null;

	void Start() {
		if(btn_pagedown){
			UIButtonDelegate btn = btn_pagedown.SafeComponent<UIButtonDelegate>();
			if(btn){
				btn.onClickHandler = OnClickPageDown;
			}
		}
		if(btn_pageup){
			UIButtonDelegate btn = btn_pageup.SafeComponent<UIButtonDelegate>();
			if(btn){
				btn.onClickHandler = OnClickPageUp;
			}
		}
	}
	void Update() {
		_refreshButton(false);
	}
	
	/// <summary>
	/// Chapter on display; the paging code treats 1 as the first chapter and getChapterCount() as
	/// the last.
	/// </summary>
	private int _currentChapter = 0; 

	/// <summary>
	/// Server callback: a nonzero result puts the Chinese no-network text in the rank label, and
	/// zero shows the returned rank.
	/// </summary>
	private void onLevelTaskResponse(int result, int rank)
	{
		if(label_rank){
			if(result != 0){
				label_rank.text = "网络未连接";
			}
			else{
				label_rank.text = rank.ToString();
			}
		}
	}
	/// <summary>
	/// isForse refreshes even when the selection is unchanged, which setChapterInfo needs because
	/// slot contents change under the same selected object. The selection is only remembered when
	/// its parent carries a LevelSlotInfo, so selecting other controls leaves the last slot's
	/// details on screen.
	/// </summary>
	private void _refreshButton(bool isForse){
		if(UICamera.selectedObject){
			if(isForse || UICamera.selectedObject != _curSelectObject){
				Transform t = UICamera.selectedObject.transform.parent;
				if(t){
					var info = t.GetComponent<LevelSlotInfo>();
					if(info != null){
						_curSelectObject = UICamera.selectedObject;
						_refreshLevelInfo(info);
					}
				}
				
			}
			
		}
	}
	public void initUI(){


		int level = ObscuredPrefs.GetInt(GameConsts.CURRENT_LEVEL);
		int chapterID = levelCMgr.getChapterIDByLevel(level);

		setChapterInfo(chapterID);
		
		int cur = 0;
		int total = 0;
		levelCMgr.getAllChapterTaskInfo(out cur, out total);
		if(label_has){
			// The total carries an NGUI colour tag, so 12 of 45 finished tasks becomes
			// "12/[FECC00]45".
			label_has.text = cur + "/[FECC00]" + total;
		}

		//发送星级排名请求
		List<int> finishCountList = new List<int>();
		// One entry per level in the table's enumeration order, holding only that level's finished
		// task count.
		foreach(var item in levelCMgr.levelCfgInfoTable){
			int curFinishCount = 0;
			int totleCount = 0;
			item.Value.getTotalTaskCount(out curFinishCount, out totleCount);
			finishCountList.Add(curFinishCount);
		}
		NetLogic.Instance.SendRefreshLevelTaskRequest( finishCountList , onLevelTaskResponse);
	}

	public void setChapterInfo(int chapterID)
	{
		_currentChapter = chapterID;

		int slotIndex = 0;
		ChapterCfgInfo chapterCfg = levelCMgr.getChapterCfgInfo(chapterID);
		if (chapterCfg != null) {
			foreach(var item in chapterCfg.levelCfgTables)
			{
				// Levels past the slot count are skipped but still counted, and slots past the
				// chapter's level count keep their previous contents.
				if(slotIndex < slotUIList.Count)
				{
					LevelSlotInfo info = slotUIList[slotIndex];
					if(info != null)
					{
						GameConsts.LevelState state = levelCMgr.getLevelState(item.Key);
						int curFinishCount = 0;
						int totleCount = 0;
						item.Value.getTotalTaskCount(out curFinishCount , out totleCount);
						// The locked flag is true for any state other than unlocked or passed.
						info.init(chapterID, item.Key , curFinishCount, state!=GameConsts.LevelState.ELS_UNLOCK && state != GameConsts.LevelState.ELS_PASS, item.Value.spriteName);
					}
				}
				
				++slotIndex;
			}
			
			if(label_title){
				label_title.text = chapterCfg.title;
			}
		}

		_refreshButton(true);
		UIKeyboardCtrlManager.selectDefaultButton(0f);
	}

	public void _refreshLevelInfo(LevelSlotInfo tempInfo)
	{
		if(tempInfo!=null)
		{
			//初始化3个星的UI状态
			for(int i = 0; i < starts.Count; i++)
			{
				if(starts[i]){
					starts[i].setLight(false);
				}
			}
			for(int i = 0; i < labelTask.Count; i++)
			{
				if(labelTask[i]){
					labelTask[i].text = string.Empty;
				}
			}

			LevelCfgInfo lvcfginfo = levelCMgr.getLevelCfgInfo(tempInfo._levelID);
			if(lvcfginfo != null){
				if(TaskManager.instance.getLevelMissionMgr() != null){
					Mission mission = TaskManager.instance.getLevelMissionMgr().getMission(lvcfginfo.missionName);
					if(mission){
						//显示该关卡的所有任务及对应的完成情况
						int taskIndex = 0;
						foreach(Task task in mission.tasks){
							if(!task){ ++taskIndex; continue; }
							// Task i fills label i and star i; a null task leaves its row blank
							// but still advances the index to keep later rows aligned. labelTask
							// and starts must hold at least as many entries as the mission has
							// tasks.
							labelTask[taskIndex].text = task.DecorateDescription(false);
							//设置该任务的完成情况
							starts[taskIndex].setLight(task.IsDone());
							++taskIndex;
						}
					}
				}
			}
		}
	}

	public void OnEnable(){
		levelCMgr = Global.Instance.levelManager;
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
		//延迟0.01秒执行调用,解决打开界面时用户看到屏幕右下角的空白闪烁问题
		UnityHelpers.Delayed.Call(0.01f, initUI);
	}
	public void OnDisable(){
		UIKeyboardCtrlManager.selectDefaultButton(0.1f);
	}

	public void OnClickPageUp(){
        // Stops at chapter 1 and only moves back when the previous chapter has a config.
        if(_currentChapter > 1)
        {
		    int temp = _currentChapter - 1;
		    if(levelCMgr.getChapterCfgInfo(temp) != null)
		    {
			    setChapterInfo(temp);
		    }
        }

		refreshArrow();
	}

	public void OnClickPageDown(){
        if(_currentChapter < levelCMgr.getChapterCount())
        {
		    int temp = _currentChapter + 1;

		    int cur=0, total=0;
		    levelCMgr.getChapterTaskInfo(_currentChapter, out cur, out total);
		    ChapterCfgInfo info = levelCMgr.getChapterCfgInfo(temp);
		    // Moving forward needs both conditions: the current chapter's finished task count must
		    // reach the next chapter's minTaskCount, and every level of the current chapter must
		    // be passed. For example, 8 finished against a minTaskCount of 10 stays on the page.
		    if(cur >= info.minTaskCount && levelCMgr.isAllLevelPassed(_currentChapter))
		    {
			    setChapterInfo(temp);
		    }
        }
		// Arrows are refreshed even when the page did not change.
		refreshArrow();
	}

    public void refreshArrow() {
        // Neither arrow is updated unless both objects are assigned.
        if(img_arrowL != null && img_arrowR != null)
        {
		    img_arrowL.SetActive(_currentChapter>1);
		    img_arrowR.SetActive(_currentChapter<levelCMgr.getChapterCount());
        }
    }
}
