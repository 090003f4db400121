using System;
using UnityEngine;

/// <summary>
/// The game's side of the device's channel service: which channel the game was published on, the
/// channel's exit and more-games pages, star upload and payments. Payment results go back to
/// PMPurchaseController.
/// </summary>
public class Platform {

	public const string CHANNEL_IDENTITY_MI = "mi";
	public const string CHANNEL_IDENTITY_YIXIN = "yixin";
	public const string CHANNEL_IDENTITY_UNICOM = "unicom";
	public const string CHANNEL_IDENTITY_LESHI = "leshi";

	private static Platform instance;

	public static Platform Instance {
		get {
			if (instance == null)
			{
				instance = new Platform();
			}
			return instance;
		}
	}

	public static string ChannelIdentity {
		get {
			return Instance.channel.ChannelIdentity;
		}
	}

	private ChannelService channel = new ChannelService();

	public bool IsOfficial() {
		return channel.IsOfficial();
	}

	public bool IsShowMoneyUI(string productID) {
		return channel.IsShowMoneyUI(productID);
	}

	public bool IsShowMoreGame() {
		return channel.IsShowMoreGame();
	}

	/// <summary>
	/// callback gets "show_exit_ui" when the game shows its own exit dialog, or "exitgame".
	/// </summary>
	public void CallExitGame(Action<string> callback) {
		channel.ExitGame(callback);
	}

	public void CallMoreGames() {
		channel.ShowMoreGames();
	}

	/// <summary>
	/// The result code ("true", "cancel" or a failure) goes to PMPurchaseController.HandleResult.
	/// </summary>
	public void CallPayMoney(int userID, string orderKey, float price, string productID, string productName) {
		channel.Pay(userID, orderKey, price, productID, productName, OnPayResult);
	}

	private void OnPayResult(string resultCode) {
		if (PMPurchaseController.Instance != null)
		{
			PMPurchaseController.Instance.HandleResult(resultCode);
		}
		else
		{
			Debug.LogError("Payment result " + resultCode + " but no purchase controller.");
		}
	}

	/// <summary>
	/// Uploads the stars won in level mode to the channel.
	/// </summary>
	public void SendUploadStarsRequest() {
		channel.UploadStars((int)Global.Instance.LocalPlayer.ID, Global.Instance.levelManager.getTotalCmpTaskCount());
	}
}
