/// <summary>
/// Game analytics through TalkingData: counts, spending and currency given to the player.
/// </summary>
public class GlobalTalkingDate {

	/// <summary>
	/// The channel the analytics are reported under.
	/// </summary>
	public static string your_channel_id {
		get {
			return Platform.ChannelIdentity;
		}
	}

	/// <summary>
	/// Records one event of eventType ("Count", "Consume", "Send", "GameGet", "Recharge") for
	/// itemName, with the soft and hard currency it moved. Currency given to the player ("Send",
	/// "GameGet") is reported as a reward.
	/// </summary>
	public static void DateCount(string eventType, string itemName, int softCurrency, int hardCurrency) {
		if (eventType == "Send" || eventType == "GameGet")
		{
			if (softCurrency > 0)
			{
				TDGAVirtualCurrency.OnReward(softCurrency, itemName);
			}
			if (hardCurrency > 0)
			{
				TDGAVirtualCurrency.OnReward(hardCurrency, itemName);
			}
		}
	}
}
