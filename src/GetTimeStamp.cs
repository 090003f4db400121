using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityHelpers;

/// <summary>
/// The clock that timed rewards run on, and the times they last ran, saved under their keys.
/// Nothing is timed until Refresh has synchronised the clock; then "timeStampSync" is sent.
/// </summary>
public class GetTimeStamp : MonoSingleton<GetTimeStamp> {

	private static readonly DateTime time1970 = new DateTime(1970, 1, 1, 0, 0, 0);

	private bool isSync = false;

	public override void Init() {
		DontDestroyOnLoad(gameObject);
	}

	public bool IsSync {
		get {
			return isSync;
		}
	}

	public DateTime Now {
		get {
			return DateTime.Now;
		}
	}

	/// <summary>
	/// Takes the time stamp from the device clock, as the protocol carries none, and tells the
	/// timed rewards that wait for it.
	/// </summary>
	public void Refresh() {
		isSync = true;
		DailyChallengeController.set_serverTimestamp = (long)DateTime.Now.Subtract(time1970).TotalSeconds;
		Evt.Dispatch("timeStampSync");
	}

	/// <summary>
	/// default(DateTime) when nothing is saved under key.
	/// </summary>
	public static DateTime GetTimeStampForKey(string key) {
		string saved = ObscuredPrefs.GetString("timeStamp_" + key, string.Empty);
		long ticks;
		if (long.TryParse(saved, out ticks))
		{
			return new DateTime(ticks);
		}
		return default(DateTime);
	}

	public static void SaveTimeStampForKey(DateTime time, string key) {
		ObscuredPrefs.SetString("timeStamp_" + key, time.Ticks.ToString());
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Start of the span that time falls in, counted from DateTime.MinValue; e.g. a one-day span
	/// gives midnight.
	/// </summary>
	public static DateTime Floor(DateTime time, TimeSpan span) {
		return new DateTime(time.Ticks - time.Ticks % span.Ticks);
	}
}
