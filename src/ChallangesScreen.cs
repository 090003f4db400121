/*
 * Daily challenge screen showing the current word with collected letters in upper case, a
 * five-slot streak of days with rewards, today's reward with a decoration, and a countdown.
 * UpdateView rebuilds all of this from DailyChallengeController and BonusManager on Start and on
 * later enables. Update refreshes the countdown each frame and calls UpdateView again when time
 * runs out or while the waiting-for-internet label is shown. The started flag keeps OnEnable from
 * rebuilding before Start has set bonusManager.
 */
using UnityEngine;

public class ChallangesScreen : MonoBehaviour {

	public GameObject				todayIcon;
	public UIText					todayReward;
	public Transform				todayRewardPosition;
	public CurrencyIcon[]			daysBackgrounds;
	public GameObject[]				daysIconsDone;
	public UIText[]					daysTitles;
	public UIText[]					daysRewards;
	public GameObject[]				daysRewardDecorations;
	public GameObject[]				daysRewardsIcons;

	public GameObject				letterPrefabInstance;
	public int						letterWidth = 52;
    public UIText timeLabel;
    public GameObject timeLabelRemaining;
    public GameObject timeLabelNextChallange;
	public GameObject				timeLabelWaitingForInternet;

    GameObject[] letters;

	BonusManager bonusManager;
    bool started;
    /// <summary>
    /// Last remaining-seconds value drawn; starting at -1 makes the first synced call normally
    /// redraw.
    /// </summary>
    long previousSeconds = -1;

	void Awake() {
		
	}

	void Check() {
		
	}
	
	void Start() {
		bonusManager = UnityHelpers.MonoSingleton<BonusManager>.instance;
        started = true;
		UpdateView();
	}

    void OnEnable() {
		if(started) {
			UpdateView();
		}
    }

	private void UpdateView() {
		DailyChallengeController.Update();

		string wordToComplete = DailyChallengeController.CurrentWord();
		int collectedLettersNumber = DailyChallengeController.AmountOfCollectedLetters();
        bool currentWordIsCollected = DailyChallengeController.CurrentWordIsCollected();

		// Exactly one time label is activated: next-challenge when synced and collected, remaining
		// when synced and not collected, waiting-for-internet when not synced.
		if(DailyChallengeController.isSync) {
			if (currentWordIsCollected) {
				if(timeLabelRemaining != null) {
					timeLabelRemaining.SetActive(false);
				}
				if(timeLabelNextChallange != null) {
					timeLabelNextChallange.SetActive(true);
				}
				if(timeLabelWaitingForInternet != null) {
					timeLabelWaitingForInternet.SetActive(false);
				}
			} else {
				if(timeLabelRemaining != null) {
					timeLabelRemaining.SetActive(true);
				}
				if(timeLabelNextChallange != null) {
					timeLabelNextChallange.SetActive(false);
				}
				if(timeLabelWaitingForInternet != null) {
					timeLabelWaitingForInternet.SetActive(false);
				}
			}
		} else {
			if(timeLabelRemaining != null) {
				timeLabelRemaining.SetActive(false);
			}
			if(timeLabelNextChallange != null) {
				timeLabelNextChallange.SetActive(false);
			}
			if(timeLabelWaitingForInternet != null) {
				timeLabelWaitingForInternet.SetActive(true);
			}
		}
		
		UpdateTimer();

		
	
        int daysInARow = DailyChallengeController.DaysInARow();

        char[] chars = wordToComplete.ToCharArray();
		
		DDebug.Log ("ChallangesScreen dayInARow: " + daysInARow);
        DDebug.Log("ChallangesScreen currentWord: " + wordToComplete);
		DDebug.Log ("ChallangesScreen amountOfCollectedLetters: " + collectedLettersNumber);
		
		// Letters from the previous call are destroyed before rebuilding, so repeated enables do
		// not stack copies.
		if(letters != null && letters.Length > 0) {
			foreach(GameObject letter in letters) {
				Destroy(letter);
			}
		}
		
		letters = new GameObject[wordToComplete.Length];
		// Centres the row on the template: with 5 letters xOffset is -2, so with letterWidth 52
		// the letters sit from -104 to 104.
		float xOffset = ((1f - wordToComplete.Length) * 0.5f);
		
		// The template is enabled only while cloning, so clones start active, and is hidden again
		// afterwards.
		letterPrefabInstance.SetActive(true);
		
		for(int i = 0; i < wordToComplete.Length; i++) {
			GameObject letter = GameObject.Instantiate(letterPrefabInstance) as GameObject;
			UIText letterLabel = letter.GetComponent<UIText>();
			letters[i] = letter;
			
			float xPos = (xOffset + i) * letterWidth;

            letter.transform.parent = letterPrefabInstance.transform.parent;
			letter.transform.localScale = letterPrefabInstance.transform.localScale;
			letter.transform.localPosition = letterPrefabInstance.transform.localPosition + Vector3.right * xPos;
			
			char letterChar = chars[i];
			
			// Letters with index below the collected count are upper case; e.g. "apple" with 2
			// collected shows "APple".
			letterLabel.text = (i < collectedLettersNumber ? char.ToUpper(letterChar) : char.ToLower(letterChar)).ToString();
		}
		letterPrefabInstance.SetActive(false);


        // The loop reads indices 0 to 4 of the day arrays and 0 to 3 of daysRewardsIcons, so each
        // needs that many entries.
        if (daysBackgrounds != null && daysIconsDone != null && daysTitles != null && daysBackgrounds.Length > 0 && daysIconsDone.Length > 0 && daysTitles.Length > 0)
		{
            // Today's slot is the streak capped at 4, and past day 4 the window slides; e.g.
            // daysInARow 6 gives daysFirstComponent 2, slots 0 to 3 titled DAY 3 to DAY 6 and slot
            // 4 TODAY.
            int currenBgDayIcon = Mathf.Min(4, daysInARow);

            for (int n = 0; n < 5; n++)
            {
                int daysFirstComponent = Mathf.Max(0, daysInARow - 4);
                int realCurrentDay = n + daysFirstComponent;

                daysBackgrounds[n].SetSoft(n != currenBgDayIcon);
                // Earlier slots are marked done; today's slot is marked only once its word is
                // collected.
                daysIconsDone[n].SetActive(n < currenBgDayIcon || (n == currenBgDayIcon && currentWordIsCollected));
                daysTitles[n].text = n == currenBgDayIcon ? Localization.Get("TODAY") : Localization.Get("DAY " + (realCurrentDay + 1).ToString());

                CurrencyIcon rewardIcon = n < 4 ? daysRewardsIcons[n].GetComponent<CurrencyIcon>() : null;

                string rewardValue = string.Empty;
                // Streak days 0 to 3 pay coins from coinsRewards; later days show the mystery box
                // reward, in a longer text in the fifth slot.
                if (realCurrentDay < 4)
                {
                    rewardValue = bonusManager.coinsRewards[realCurrentDay].ToString();
                }
                else
                {
                    rewardValue = n < 4 ? "mb+" + bonusManager.mysteryBoxReward.ToString() : "mystery\nbox # " + bonusManager.mysteryBoxReward.ToString() + "!";

                }
                if (rewardIcon != null)
                    rewardIcon.SetSoft(realCurrentDay < 4);

                daysRewards[n].text = Localization.Get(rewardValue);
            }

			// When today is not in the last slot, the last title gets a "+" suffix.
			if (currenBgDayIcon < 4)
				daysTitles[4].text += "+";



			// todayIcon shows only on coin days; from day 4 on, the reward text becomes "+" and
			// the mystery box reward.
			todayIcon.SetActive(daysInARow < 4);
			
			if(daysInARow < 4) {
				todayReward.text = bonusManager.coinsRewards[daysInARow].ToString();
			} else {
				todayReward.text = "+" + bonusManager.mysteryBoxReward.ToString();
			}
			
			// Old decoration clones under todayRewardPosition are removed before a new one is
			// made.
			foreach(Transform child in todayRewardPosition) {
				Destroy(child.gameObject);
			}

            GameObject rewardIconPrefab = daysRewardDecorations[currenBgDayIcon];

            GameObject rewardIconClone = GameObject.Instantiate(rewardIconPrefab) as GameObject;
			rewardIconClone.transform.parent = todayRewardPosition;
			// The decoration is copied from today's slot and drawn at half scale on mystery box
			// days.
			rewardIconClone.transform.localScale = rewardIconPrefab.transform.localScale * (daysInARow < 4 ? 1 : 0.5f);
			rewardIconClone.transform.localPosition = Vector3.zero;
		}
	}
	
	void Update() {
		UpdateTimer();
	}

	void UpdateTimer() {
		if (DailyChallengeController.isSync) {
            long nowTime = DailyChallengeController.serverTime;
            long nextTime = DailyChallengeController.GetNextTime();

			long remainingTime = nextTime - nowTime;

			// The label is redrawn only when the difference changes, so most frames skip the
			// formatting.
			if(remainingTime != previousSeconds) {
				previousSeconds = remainingTime;

    			long seconds = remainingTime;

                if (remainingTime < 0)
                {
                    seconds = 0;
                }

				// Negative remainders show as 00:00:00; e.g. 3725 seconds gives 01:02:05, and
				// hours are not wrapped, so 90000 seconds shows 25:00:00.
				long seconds2 = seconds % 60;
				long minutes = (seconds / 60) % 60;
                long hours = (seconds / (60 * 60));

				if(timeLabel != null) {
                    timeLabel.text = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds2.ToString("D2");
				}

				// A passed deadline triggers a full rebuild, which calls
				// DailyChallengeController.Update first.
				if(remainingTime < 0) {
					UpdateView();
				}
			}
			// While the waiting label is visible, every frame rebuilds the view; UpdateView hides
			// that label while synced, which ends the repeats.
			if((timeLabelWaitingForInternet != null) && timeLabelWaitingForInternet.activeSelf) {
				UpdateView();
			}
		} else {
			// Without sync, the timer shows zeros and only the waiting label is shown.
			if(timeLabel != null) {
				timeLabel.text = "00:00:00";
			}
			if(timeLabelRemaining != null) {
				timeLabelRemaining.SetActive(false);
			}
			if(timeLabelNextChallange != null) {
				timeLabelNextChallange.SetActive(false);
			}
			if(timeLabelWaitingForInternet != null) {
				timeLabelWaitingForInternet.SetActive(true);
			}
		}
	}
}
