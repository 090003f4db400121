// Stand-in for the device's native channel service (the channel's identity, its exit and more-games pages, star upload and billing) that the game reaches through Platform.
using System;
using UnityEngine;

public class ChannelService
{
	static bool answerPaid;

	/// <summary>For tests only: makes the billing answer the payments that follow as paid.</summary>
	public static void AnswerPaidInTests(bool paid) { answerPaid = paid; }

	public string ChannelIdentity { get { return "official"; } }

	public bool IsOfficial() { return true; }

	public bool IsShowMoneyUI(string productID) { return !string.IsNullOrEmpty(productID); }

	public bool IsShowMoreGame() { return false; }

	/// <summary>No exit page of its own here: asks the game to show its exit dialog.</summary>
	public void ExitGame(Action<string> onResult) { onResult("show_exit_ui"); }

	public void ShowMoreGames() { Debug.Log("Channel: no more-games page."); }

	public void UploadStars(int userID, int stars) { Debug.Log("Channel: stars of player " + userID + ": " + stars); }

	/// <summary>
	/// No payment can be made here, so every payment ends unpaid ("false"), unless a test asked for
	/// "true". The answer comes on the next frame, as the service's answer comes back to the game.
	/// </summary>
	public void Pay(int userID, string orderKey, float price, string productID, string productName, Action<string> onResult)
	{
		string result = answerPaid ? "true" : "false";
		Debug.Log("Channel: payment " + orderKey + " for " + productID + " (" + price + "): " + result);
		GameObject go = new GameObject("ChannelService");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<Answer>().onAnswer = () => onResult(result);
	}

	class Answer : MonoBehaviour
	{
		public Action onAnswer;

		void Update() { Destroy(gameObject); onAnswer(); }
	}
}
