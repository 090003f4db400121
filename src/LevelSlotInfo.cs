/*
 * Drives one level slot: init sets the caption, background sprite, lock overlay and lit stars, and
 * a click on an unlocked, initialised slot dispatches OnSelectLevel with the level id. Start wires
 * the click handler; init does not depend on it.
 */
using System.Collections.Generic;
using UnityEngine;
using ExtensionMethods;

public class LevelSlotInfo : MonoBehaviour
{
	public UILabel LabelTitle;

	public UISprite SpriteBK;

	public GameObject Lock;

	public LevelResMgr levelResMgr;

	public GameObject btn;

	public int _chapterID;

	/// <summary>
	/// -1 marks a slot init has not set, and clicks are ignored while it stays.
	/// </summary>
	public int _levelID = -1;

	public int _levelRank;

	public bool _isLock = true;

	public List<LevelStart> StarList = new List<LevelStart>();

	private void Start()
	{
		if (btn)
		{
			this.btn.SafeComponent<UIButtonDelegate>().onClickHandler = new UIButtonDelegate.UIDelegate(this._onClickLevel);
		}
	}

	private void Update()
	{
	}

	public void init(int chapterID, int levelID, int levelRank, bool isLock, string spriteName)
	{
		this._chapterID = chapterID;
		this._levelID = levelID;
		this._levelRank = levelRank;
		this._isLock = isLock;
		if (this.LabelTitle)
		{
			// Caption reads chapter-level, for example "2-5".
			this.LabelTitle.text = chapterID.ToString() + "-" + levelID.ToString();
		}
		if (this.SpriteBK && this.levelResMgr)
		{
			// The atlas is always looked up under key "1"; if it is missing, the background keeps
			// its current sprite.
			UIAtlas uIAtlas = this.levelResMgr.findAtlas("1");
			if (uIAtlas)
			{
				this.SpriteBK.atlas = uIAtlas;
				this.SpriteBK.spriteName = spriteName;
			}
		}
		this.setLock(isLock);
		this.setLevelRank(levelRank);
	}

	public void setLock(bool isLock)
	{
		if (this.Lock)
		{
			this.Lock.SetActive(isLock);
		}
	}

	/// <summary>
	/// Lights the first levelRank stars: rank 2 with three stars lights indexes 0 and 1; rank 0 or
	/// below lights none.
	/// </summary>
	public void setLevelRank(int levelRank)
	{
		for (int i = 0; i < this.StarList.Count; i++)
		{
			if (this.StarList[i])
			{
				this.StarList[i].setLight(i < levelRank);
			}
		}
	}

	private void _onClickLevel()
	{
		if (this._levelID == -1 || this._isLock)
		{
			return;
		}
		Evt<int>.Dispatch("OnSelectLevel", this._levelID);
	}
}
