/*
 * Shows the sign-in, sign-out, achievements and leaderboards buttons according to ScoreManager's
 * login state, and sends their clicks back to ScoreManager. OnEnable checks that all five
 * references are set, subscribes to ScoreManager's login events and points each button at a method
 * on this object by name; OnDisable unsubscribes. Every click, login, logout or failed login ends
 * in RefreshPanel, which hides all buttons while a login is in progress and otherwise shows either
 * sign-in alone or the other three.
 */
using UnityEngine;

public class PlayerProfilePanel : MonoBehaviour
{
	public UIButtonMessage signInButton;
	public UIButtonMessage signOutButton;
	public UIButtonMessage achievementsButton;
	public UIButtonMessage leaderboardsButton;
	public GameObject operationInProgressNotification;
	
	private void OnEnable()
	{
		// If any reference is missing, the method returns before subscribing or wiring buttons, so
		// the panel never reacts to clicks or login events.
		if (signInButton == null || signOutButton == null || achievementsButton == null || 
		    leaderboardsButton == null || operationInProgressNotification == null)
		{
			DDebug.Log("Some required components was not set.");
			return;
		}

        // These handlers are added on every enable and removed on disable.
        ScoreManager.Instance.OnLoggedInAction += OnLoggedIn;
        ScoreManager.Instance.OnLoggedOutAction += OnLoggedOut;
        ScoreManager.Instance.OnLoginFail += OnLoginFail;

		// add call back
		signInButton.target= gameObject;
		// UIButtonMessage calls its target by method name, so these strings must match the private
		// methods below exactly; renaming a method without updating its string silently
		// disconnects the button.
		signInButton.functionName = "PlayerProfileSignIn";
		
		signOutButton.target= gameObject;
		signOutButton.functionName = "PlayerProfileSignOut";
		
		achievementsButton.target= gameObject;
		achievementsButton.functionName = "PlayerProfileAchievements";

		leaderboardsButton.target = gameObject;
		leaderboardsButton.functionName = "PlayerProfileLeaderboards";
		
		RefreshPanel();
	}

	private void OnDisable()
	{
		// The score manager may already be gone when the scene or the game closes.
		if (ScoreManager.Instance == null)
			return;
		ScoreManager.Instance.OnLoggedInAction -= OnLoggedIn;
		ScoreManager.Instance.OnLoggedOutAction -= OnLoggedOut;
		ScoreManager.Instance.OnLoginFail -= OnLoginFail;
	}

	private void PlayerProfileSignIn()
	{
		ScoreManager.Instance.Login();
		// Refreshing right after Login lets the panel switch at once to the in-progress state if
		// ScoreManager reports a login underway.
		RefreshPanel();
	}

	private void PlayerProfileSignOut()
	{
		ScoreManager.Instance.Logout();
		RefreshPanel();
	}

	private void PlayerProfileAchievements()
	{
		ScoreManager.Instance.ShowAchievements();
	}

	private void PlayerProfileLeaderboards()
	{
		ScoreManager.Instance.ShowLeaderboards();
	}

	private void OnLoggedIn()
	{
		RefreshPanel();
	}

	private void OnLoggedOut()
	{
		RefreshPanel();
	}

	private void OnLoginFail()
	{
		RefreshPanel();
	}

	private void RefreshPanel()
	{
        // While a login is in progress, every button is hidden so no second request can be
        // started; the notification below is shown only in that state.
        if (ScoreManager.Instance.IsLoginInProgres())
		{
			HideAll();
		}
		else
		{
			SetIsSigned(ScoreManager.Instance.IsLoggedIn());
		}
        operationInProgressNotification.SetActive(ScoreManager.Instance.IsLoginInProgres());
		
		NGUIHelpers.RefreshPanelForGameObject(gameObject);
	}

	private void SetIsSigned(bool value)
	{
		// The sign-in button is visible only when signed out, and the other three only when signed
		// in.
		signInButton.gameObject.SetActive(!value);
		signOutButton.gameObject.SetActive(value);
		achievementsButton.gameObject.SetActive(value);
		leaderboardsButton.gameObject.SetActive(value);
	}
	
	private void HideAll()
	{
		signInButton.gameObject.SetActive(false);
		signOutButton.gameObject.SetActive(false);
		achievementsButton.gameObject.SetActive(false);
		leaderboardsButton.gameObject.SetActive(false);
	}
}
