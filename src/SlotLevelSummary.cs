/*
 * Holds inspector references for one summary row. While enabled, it listens for
 * "FriendImageUpdated" and, on any such event whatever its id, puts defaultImage back on the
 * avatar.
 */
using UnityEngine;
using UnityHelpers;

public class SlotLevelSummary : MonoBehaviour {

	public UITexture avatar;
	public UnityEngine.GameObject backgroundFriend;
	public UnityEngine.GameObject backgroundYou;
	public UIText highscore;
	public UIText number;
	public UILabel userName;
	public UnityEngine.GameObject userNameYou;
	public UnityEngine.Camera uiCamera;
	public UnityEngine.GameObject militaryRankPlace;
	public Texture defaultImage;
	public bool debugSlot;

	public int UserID;

	void Start () 
	{
	}

	void OnEnable()
	{
		// Registering here and removing in OnDisable ties the handler to the period the row is
		// enabled.
		EvtBase<EvtDelegate<string>>.Register("FriendImageUpdated", FriendImageUpdated);
	}

	void OnDisable()
	{
		EvtBase<EvtDelegate<string>>.Unregister("FriendImageUpdated", FriendImageUpdated);
	}

	void FriendImageUpdated(string id)
	{
		avatar.mainTexture = defaultImage;
	}
}
