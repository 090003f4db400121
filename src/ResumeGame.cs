/*
 * Hides the pause menu on click and ignores further clicks for 0.1 seconds.
 */
using UnityEngine;

  public class ResumeGame : MonoBehaviour {
	
	private int locked=0;
	
	private void OnClick() {
		if(locked==0) {

      PlayerManager.instance.HidePause();

			Lock();
			UnityHelpers.Delayed.Call(0.1f, Unlock, gameObject);
		}
	}
	
	private void Lock() {
		locked++;
	}
	
	private void Unlock() {
		locked--;
	}
}
