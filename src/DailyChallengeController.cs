/*
 * Runs the daily word challenge. The player collects the letters of the current word one at a
 * time, and progress is stored in ObscuredPrefs. Time is the last server timestamp plus the local
 * seconds since it arrived. When that time passes the stored boundary, Update starts a new day.
 * The day streak grows if the word was finished and at most one day has passed; otherwise it
 * resets to zero. Init must run first, or CurrentWord, Collect and Update throw.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class DailyChallengeController
{
	private const int timeSpanInMinutes = 1440;

	private const bool resetAfterTimeSpan = true;

	private static readonly DateTime time1970 = new DateTime(1970, 1, 1, 0, 0, 0);

	private static bool inited;

	private static WordsSet wordsSet;

	private static long _serverTimestamp;

	private static long _localTimestamp;

	public static long set_serverTimestamp
	{
		set
		{
			_serverTimestamp = value;
			// Storing the local time with the server stamp lets serverTime extrapolate. For
			// example, server 1000 set at local 5000 reads as 1060 at local 5060.
			_localTimestamp = localTime;
			// A stored value of 0 means no boundary has been computed yet.
			if (nextTime == 0L)
			{
				nextTime = ComputeNextTimeStamp();
			}
			if (inited)
			{
				Update();
			}
		}
	}

	public static long serverTime
	{
		get
		{
			if (_serverTimestamp == 0L)
			{
				throw new Exception("Server time is not set.");
			}
			return _serverTimestamp + (localTime - _localTimestamp);
		}
	}

	private static long localTime
	{
		get
		{
			// Only differences of this value are used, so the local time-zone offset cancels out.
			return (long)DateTime.Now.Subtract(time1970).TotalSeconds;
		}
	}

	private static int currentWordIndex
	{
		get
		{
			return ObscuredPrefs.GetInt("dc_cwi");
		}
		set
		{
			ObscuredPrefs.SetInt("dc_cwi", value);
			ObscuredPrefs.Save();
		}
	}

	private static int amountCollectedLetters
	{
		get
		{
			return ObscuredPrefs.GetInt("dc_acl");
		}
		set
		{
			ObscuredPrefs.SetInt("dc_acl", value);
			ObscuredPrefs.Save();
		}
	}

	private static int dayInARow
	{
		get
		{
			return ObscuredPrefs.GetInt("dc_diar");
		}
		set
		{
			ObscuredPrefs.SetInt("dc_diar", value);
			ObscuredPrefs.Save();
		}
	}

	private static long nextTime
	{
		get
		{
			return long.Parse(ObscuredPrefs.GetString("dc_nt", "0"));
		}
		set
		{
			ObscuredPrefs.SetString("dc_nt", value.ToString());
			ObscuredPrefs.Save();
		}
	}

	private static int amountCollectedWords
	{
		get
		{
			return ObscuredPrefs.GetInt("dc_acw");
		}
		set
		{
			ObscuredPrefs.SetInt("dc_acw", value);
			ObscuredPrefs.Save();
		}
	}

	public static bool isSync
	{
		get
		{
			// Needs both a received server stamp and the GetTimeStamp singleton reporting sync.
			return _serverTimestamp > 0 && UnityHelpers.MonoSingleton<GetTimeStamp>.instance.IsSync;
		}
	}

	public static void Init(BonusManager manager)
	{
		inited = true;
		wordsSet = manager.wordsSet;
		Update();
	}

	public static string CurrentWord()
	{
		CheckInit();
		return wordsSet.words[currentWordIndex];
	}

	public static int AmountOfCollectedLetters()
	{
		return amountCollectedLetters;
	}

	public static int DaysInARow()
	{
		return dayInARow;
	}

	public static bool CurrentWordIsCollected()
	{
		return CurrentWord().Length == amountCollectedLetters;
	}

	public static bool SpawnLetterIsAvailable()
	{
		return isSync && !CurrentWordIsCollected();
	}

	public static string LetterForSpawn()
	{
		// The letter at index amountCollectedLetters is the next one still to collect.
		return (!SpawnLetterIsAvailable()) ? null : CurrentWord().ToCharArray()[amountCollectedLetters].ToString();
	}

	public static long GetNextTime()
	{
		return nextTime;
	}

	public static bool Collect()
	{
		CheckInit();
		string text = CurrentWord();
		// Collecting when the word is already complete throws.
		if (text.Length <= amountCollectedLetters)
		{
			throw new Exception("Something goes wrong. Can't collect next letter.");
		}
		amountCollectedLetters++;
		bool result = amountCollectedLetters == text.Length;
		Update();
		return result;
	}

	public static void Update()
	{
		CheckInit();
		if (!isSync)
		{
			return;
		}
		string text = wordsSet.words[currentWordIndex];
		bool flag = amountCollectedLetters == text.Length;
		long num = serverTime;
		if (num > nextTime)
		{
			// The word counts only if it was completed and the boundary passed at most 86400 s
			// ago. Otherwise a day was missed.
			if (flag && num <= nextTime + 86400)
			{
				currentWordIndex = (currentWordIndex + 1) % wordsSet.words.Count;
				amountCollectedWords++;
				dayInARow++;
				amountCollectedLetters = 0;
			}
			else
			{
				// After a missed day the word advances only when the index is above 0, so word 0
				// stays until it is completed.
				if (currentWordIndex > 0)
				{
					currentWordIndex = (currentWordIndex + 1) % wordsSet.words.Count;
				}
				dayInARow = 0;
				amountCollectedLetters = 0;
			}
			long num2 = nextTime;
			nextTime = ComputeNextTimeStamp();
			// The new boundary must be later than the old one.
			if (num2 >= nextTime)
			{
				throw new Exception("Something goes wrong, previousTime is greater or equal nextTime.");
			}
		}
	}

	private static void CheckInit()
	{
		if (wordsSet == null)
		{
			wordsSet = UnityHelpers.MonoSingleton<BonusManager>.instance.wordsSet;
		}
		if (!inited)
		{
			throw new Exception("DailyChallengeController is not inited.");
		}
	}

	private static long ComputeNextTimeStamp()
	{
		int num = 86400;
		// Rounds up to the next multiple of 86400 s. For example, serverTime 100000 gives (1 + 1)
		// × 86400 = 172800.
		return (serverTime / num + 1) * num;
	}
}
