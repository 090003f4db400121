/*
 * Opens the pause menu on click but ignores clicks while any lock is held; locks come from a
 * half-second hold after each click and from the LockGameHUD and UnlockGameHUD events.
 */
using UnityEngine;
using UnityHelpers;

public class PauseButton : MonoBehaviour {
	
	/// <summary>
	/// A counter rather than a flag, so overlapping locks each need their own unlock.
	/// </summary>
	private int locked = 0;
	
	private void OnClick() {
		if (locked == 0) {
      PlayerManager.instance.ShowPause();

			Lock();
			Delayed.Call(0.5f, Unlock, gameObject);
		}
	}
	
	private void OnEnable() {
		EvtBase<EvtDelegate>.Register("LockGameHUD", Lock);
		EvtBase<EvtDelegate>.Register("UnlockGameHUD", Unlock);
	}
	
	private void OnDisable() {
		EvtBase<EvtDelegate>.Unregister("LockGameHUD", Lock);
		EvtBase<EvtDelegate>.Unregister("UnlockGameHUD", Unlock);
	}
	
	private void Lock() {
		locked++;
	}
	
	private void Unlock() {
		locked--;
	}

}
