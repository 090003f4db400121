/// <summary>
/// Texts that depend on the channel the game was published on.
/// </summary>
public class DataManager {

	private static DataManager instance;

	public static DataManager Instance {
		get {
			if (instance == null)
			{
				instance = new DataManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// The localized "about us" text of the channel.
	/// </summary>
	public string GetAboutUs(string channelIdentity) {
		return Localization.Get("AboutUs_" + channelIdentity);
	}
}
