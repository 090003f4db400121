/*
 * Runs the end-of-stage summary. It reads the last stage results, then builds a chain of states
 * that clears the labels, may show the daily-claim and armory-try popups, counts up the score, and
 * finally counts the free, enemy and hostage coins in turn. Each step reaches the labels and the
 * global coin display only by dispatching named events that carry four floats, so the listeners do
 * the animation. Counting starts only after Start has run and the mystery-box callback has fired.
 * Disabling the panel exits the state machine, which pushes the final balance and hands the coin
 * display over to Update.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ExtensionMethods;
using UnityHelpers;
using UnityEngine;

public class PanelLevelSummary : MonoBehaviour
{
  public GameObject dailyCompletedPopup;

  public GameObject militaryRankPlace;

  public UIText coinsLabel;

  public UIText coinsEnemiesLabel;

  public UIText coinsHostagesLabel;

  public UIText coinsShotLabel;

  public UIText yourScore;

  public UIText yourHighScore;

  public GameObject group1;

  public GameObject group2;

  public GameObject group3;

  public GameObject group4;

  public GameObject group1_highscore_position;

  public GameObject group2_highscore_position;

  public GameObject group3_highscore_position;

  public GameObject group4_highscore_position;

  public AudioClip cashSound;

  public GameObject bottomBar;

  public float slotOffset = 90f;

  public GameObject shareButton;

  public GameObject shareButtonWithReward;

  public GameObject shareButtonWithoutReward;

  public ArmoryTryPopup armoryTryPopup;

  public SlotLevelSummary slot;

  public UIText shareButtonReward;

  /// <summary>
  /// Balance last sent by Update. It starts at 0, so once counting ends the first Update sends the
  /// balance unless that balance is 0.
  /// </summary>
  private float lastCoinsCount;

  /// <summary>
  /// Set only by the machine's exit handler; until then Update leaves the global coin display to
  /// the counting steps.
  /// </summary>
  private bool countCoins;

  /// <summary>
  /// OnEnable runs before Start on the first activation, so this flag makes that first
  /// StartCounting call return early and leaves the real call to Start.
  /// </summary>
  private bool started;

  /// <summary>
  /// This class never resets the flag, so the mystery-box step runs once per component and later
  /// enables go straight to counting.
  /// </summary>
  private bool mysteryBoXShowed;

  private StateMachine countingMachine;

  public GameObject Btn_RankList;

  private void Awake()
  {
    List<BoxCollider> _components = bottomBar.GetComponentSOnSelfOrInChilds<BoxCollider>();
    foreach (BoxCollider item in _components)
    {
      item.enabled = false;
    }
  }

  private void Start()
  {
    started = true;
    StartCounting();
  }

  private void OnEnable()
  {
    StartCounting();
    if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_YIXIN)
    {
      if (Btn_RankList != null)
      {
        Btn_RankList.SetActive(true);
      }
    }
    else if (Btn_RankList != null)
    {
      Btn_RankList.SetActive(false);
    }

    UnityHelpers.Delayed.Call(
      1f,
      () =>
        {
          UIKeyboardCtrlManager.selectDefaultButton(0f);
        },
      null);
  }

  private void OnDisable()
  {
    StopCounting();
    UIKeyboardCtrlManager.selectDefaultButton(1f);
  }

  private void Update()
  {
    // Once counting has finished, this pushes any later change in the soft-currency balance to the
    // global coin display.
    if (countCoins && lastCoinsCount != UserPreferences.SoftCurrency)
    {
      Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", 0f, UserPreferences.SoftCurrency, 0f, 0f);
      lastCoinsCount = UserPreferences.SoftCurrency;
    }
  }

  private void StartCounting()
  {
    if (!started)
    {
      return;
    }

    if (!mysteryBoXShowed)
    {
      // The box is shown first. Its callback sets the flag and re-enters this method, so
      // everything below runs only once that callback is invoked; if it never is, counting never
      // starts.
      Evt<System.Action>.Dispatch("showMysteryBox", () =>
        {
          mysteryBoXShowed = true;
          StartCounting();
        });
      return;
    }

    ScoreManager _manager = ScoreManager.Instance;
    // Without results the method logs and returns before building the machine, and the bottom
    // bar's colliders stay disabled.
    if (_manager == null || ScoreManager.lastResults == null)
    {
      TestFlightUnity.PassCheckpointWithLogError("scoreManager is null");
      return;
    }

    UI_ResultRankList instance = UI_ResultRankList.Instance;
    instance.RefreshUI();
    int _previousHighScore = Mathf.FloorToInt(ScoreManager.lastResults["PreviousHighScore"]);

    int b = 0;
    int t = _previousHighScore;
    // With b at 0, this only keeps a negative previous score from becoming the high-score target.
    int highscore_amount = Mathf.Max(b, t);
    int score = Mathf.FloorToInt(ScoreManager.lastResults["StageScore"]);
    // Ties count. A previous score of 1200 with a score of 1200 is a high score, and a previous
    // score of -5 with a score of 0 is one too, because the target is raised to 0.
    bool isHighScore = score >= highscore_amount || (score >= _previousHighScore) ? true : false;
    float allCollectedCoins = ScoreManager.lastResults["CoinsCollected"];
    float hostageCollectedCoins = ScoreManager.lastResults["CoinsCollectedHostages"];
    float enemyCollectedCoins = ScoreManager.lastResults["CoinsCollectedEnemies"];
    // Free coins are whatever was collected beyond the hostage and enemy shares: 100 collected, 20
    // from hostages and 30 from enemies leaves 50 free.
    float freeCoins = allCollectedCoins - hostageCollectedCoins - enemyCollectedCoins;
    float notFreeCoints = freeCoins + enemyCollectedCoins;

    // The display starts at the balance without this stage's coins. With a saved balance of 1000
    // and 100 collected it starts at 900, and the coin steps then walk it 900 to 950, 950 to 980,
    // and 980 to 1000.
    Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", 0f, UserPreferences.SoftCurrency - allCollectedCoins, 0f, 0f);

    countingMachine = new StateMachine();
    State countStart = new State();
    State showClaimPopupsState = new State();
    State showArmoryPopup = new State();
    State showPopupsState = new State();
    State scoreCount = new State();
    State freeCoinsCount = new State();
    State enemiesCoinsCount = new State();
    State hostageCoinsCount = new State();

    GlobalTalkingDate.DateCount("GameGet", "YouXiHD", (int)allCollectedCoins, 0); // 通关获得金币
    GlobalTalkingDate.DateCount("GameGet", "YouXiHD", 0, (int)allCollectedCoins); // 通关获得金币

    if (isHighScore && (bool)Global.Instance.LocalMisc.ShareEnabled)
    {
      DateTime date = DateTime.Now;
      // The reward variant of the share button shows only when the last share fell on a different
      // local calendar day from today.
      bool showRewards_ = date.Date != Global.Instance.LocalPlayer.LastShareTime.Date;
      shareButtonWithReward.SetActive(showRewards_);
      shareButtonWithoutReward.SetActive(!showRewards_);
      shareButtonReward.text = Global.Instance.LocalMisc.ShareCoins.ToString();
    }

    // A positive stored value routes the machine through the claim popup; leaving that state
    // writes it back to 0, so the popup shows once.
    bool dailyClaim = ObscuredPrefs.GetInt("dailyClaim") > 0;
    // Evaluated once here to choose the transitions; the armory state's onEnter checks the same
    // condition again when it is entered.
    bool showArmoryPopup_ = EquipmentManager.Instance.PopupArmoryTryPanel && EquipmentManager.Instance.DroppedWeapon != null;

    countStart.onEnter += () =>
      {
        if (coinsEnemiesLabel != null)
        {
          coinsEnemiesLabel.text = "0";
        }

        if (coinsHostagesLabel != null)
        {
          coinsHostagesLabel.text = "0";
        }

        if (coinsLabel != null)
        {
          coinsLabel.text = "0";
        }

        if (yourHighScore != null)
        {
          yourHighScore.text = Localization.Get("YOUR HIGHSCORE:") + " " + "0";
        }

        shareButton.SetActive(false);
      };

    showClaimPopupsState.onEnter += () =>
      {
        if (dailyClaim)
        {
          dailyCompletedPopup.SetActive(true);
        }
      };
    showArmoryPopup.onEnter += () =>
      {
        if (EquipmentManager.Instance.PopupArmoryTryPanel && EquipmentManager.Instance.DroppedWeapon != null)
        {
          EvtDelegate pressPrimaryWeaponPanel_ = () =>
            {
              Evt.Dispatch("closeArmoryTryPopup");
            };
          EvtDelegate closeCallback_ = () =>
            {
              Evt.Dispatch("closeArmoryTryPopup");
            };
          armoryTryPopup.PushPanel(EquipmentManager.Instance.DroppedWeapon, pressPrimaryWeaponPanel_, closeCallback_);
          // Clearing the flag keeps the panel from being pushed again on a later run.
          EquipmentManager.Instance.PopupArmoryTryPanel = false;
        }
      };
    showPopupsState.onEnter += () =>
      {
        float duration = 0f;
        int to = (int)score;
        float delayInSeconds = 0.5f;
        float durationInSeconds = 0.04f;

        // Each time this state is entered, the global display is put back to its pre-stage value
        // and the score counter is sent 0 and the stage score.
        Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", 0f, UserPreferences.SoftCurrency - allCollectedCoins, 0f, 0f);
        Evt<float, float, float, float>.Dispatch("CountScore", duration, to, delayInSeconds, durationInSeconds);
      };
    scoreCount.onEnter += () =>
      {
        // On a high score the leaderboard counter runs to the new score and the label shows it;
        // otherwise the label shows the old best, floored at 0.
        if (isHighScore)
        {
          float duration = 0f;
          int to = (int)score;
          float delayInSeconds = 0.5f;
          float durationInSeconds = 0.04f;

          Evt<float, float, float, float>.Dispatch("CountHighscoreLeaderboard", duration, to, delayInSeconds, durationInSeconds);
          if (yourHighScore != null)
          {
            yourHighScore.gameObject.SetActive(true);
            yourHighScore.text = Localization.Get("YOUR HIGHSCORE:") + " " + score;
          }
        }
        else
        {
          if (yourHighScore != null)
          {
            yourHighScore.gameObject.SetActive(true);
            yourHighScore.text = Localization.Get("YOUR HIGHSCORE:") + " " + highscore_amount;
          }
        }

        shareButton.SetActive(false);
      };
    scoreCount.onExit += () =>
      {
        // The share button appears only after the score count ends, and only for a high score with
        // sharing enabled.
        shareButton.SetActive(isHighScore && (bool)Global.Instance.LocalMisc.ShareEnabled);
        if (isHighScore)
        {
          // Durations of 0.35, 0.3, 0.25 and 0.2 s stagger the four groups, so group4 arrives
          // first and group1 last.
          float duration = 0.2f;
          MoveTo move1 = new MoveTo(group1_highscore_position.transform.position, duration + 0.15f);
          MoveTo move2 = new MoveTo(group2_highscore_position.transform.position, duration + 0.1f);
          MoveTo move3 = new MoveTo(group3_highscore_position.transform.position, duration + 0.05f);
          MoveTo move4 = new MoveTo(group4_highscore_position.transform.position, duration);

          UnityHelpers.EaseExponentialOut easeEffect1 = new UnityHelpers.EaseExponentialOut(move1);
          UnityHelpers.EaseExponentialOut easeEffect2 = new UnityHelpers.EaseExponentialOut(move2);
          UnityHelpers.EaseExponentialOut easeEffect3 = new UnityHelpers.EaseExponentialOut(move3);
          UnityHelpers.EaseExponentialOut easeEffect4 = new UnityHelpers.EaseExponentialOut(move4);

          easeEffect1.Start(group1);
          easeEffect2.Start(group2);
          easeEffect3.Start(group3);
          easeEffect4.Start(group4);
        }
      };

    // The first move goes to the claim popup if one is pending, otherwise to the armory popup if a
    // dropped weapon is waiting, otherwise straight to the score popups. The zero-second delay
    // performs it from a later call rather than inside the enter handler.
    Transition transition1 = new Transition(countStart, dailyClaim ? showClaimPopupsState : (showArmoryPopup_ ? showArmoryPopup : showPopupsState));
    transition1.onEnter += () =>
      {
        Delayed.Call(0f, transition1.Perform, null);
      };
    if (dailyClaim)
    {
      Transition transition2 = new Transition(showClaimPopupsState, showArmoryPopup_ ? showArmoryPopup : showPopupsState, "closeClaimChallengePopup");
      transition2.onExit += () =>
        {
          ObscuredPrefs.SetInt("dailyClaim", 0);
          ObscuredPrefs.Save();
        };
    }
    if (showArmoryPopup_)
    {
      // The third argument keys the transition to an event name; both armory-popup callbacks
      // dispatch closeArmoryTryPopup, the same name used here.
      Transition transition3 = new Transition(showArmoryPopup, showPopupsState, "closeArmoryTryPopup");
      transition3.onExit += () =>
        {
          EquipmentManager.Instance.PopupArmoryTryPanel = false;
        };
    }
    // Delays pace the sequence: 1.75 s on the score popups, 1.2 s after the score count only for a
    // high score, and 0.75 s after each coin step that had coins. Empty steps pass at once.
    Transition transition4 = new Transition(showPopupsState, scoreCount);
    transition4.onEnter += () =>
      {
        Delayed.Call(1.75f, transition4.Perform, null);
      };

    Transition transition5 = new Transition(scoreCount, freeCoinsCount);
    transition5.onEnter += () =>
      {
        Delayed.Call(isHighScore ? 1.2f : 0f, transition5.Perform, null);
      };
    Transition transition6 = new Transition(freeCoinsCount, enemiesCoinsCount);
    transition6.onEnter += () =>
      {
        Delayed.Call(freeCoins > 0 ? 0.75f : 0f, transition6.Perform, null);
      };
    // No transition leaves the hostage step, so it is the machine's last state.
    Transition transition7 = new Transition(enemiesCoinsCount, hostageCoinsCount);
    transition7.onEnter += () =>
      {
        Delayed.Call(enemyCollectedCoins > 0 ? 0.75f : 0f, transition7.Perform, null);
      };

    freeCoinsCount.onEnter += () =>
      {
        if (freeCoins > 0)
        {
          float duration = 0f;
          float from = freeCoins;
          float to = freeCoins;
          float delayInSeconds = 0.5f;
          float durationInSeconds = 0.04f;

          Evt<float, float, float, float>.Dispatch("CountCoinsShot", duration, to, delayInSeconds, durationInSeconds);
          Evt<float, float, float, float>.Dispatch("CountCoins", duration, to, delayInSeconds, durationInSeconds);

          // The free step sends balance minus collected and that value plus free coins. The later
          // steps continue from those ends, so with 50 free, 30 enemy and 20 hostage coins,
          // CountCoins runs 0 to 50, 50 to 80, then 80 to 100.
          duration = UserPreferences.SoftCurrency - allCollectedCoins;
          from = UserPreferences.SoftCurrency - allCollectedCoins + freeCoins;

          Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", duration, from, delayInSeconds, durationInSeconds);

          Delayed.Call(delayInSeconds, () =>
            {
              NGUITools.PlaySound(cashSound);
            }, null);
        }
      };
    enemiesCoinsCount.onEnter += () =>
      {
        if (enemyCollectedCoins > 0)
        {
          float duration = 0f;
          float from = enemyCollectedCoins;
          float to = enemyCollectedCoins;
          float delayInSeconds = 0.5f;
          float durationInSeconds = 0.04f;

          Evt<float, float, float, float>.Dispatch("CountCoinsEnemies", duration, to, delayInSeconds, durationInSeconds);

          duration = UserPreferences.SoftCurrency - allCollectedCoins + freeCoins;
          from = UserPreferences.SoftCurrency - hostageCollectedCoins;

          Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", duration, from, delayInSeconds, durationInSeconds);

          duration = freeCoins;
          from = freeCoins + enemyCollectedCoins;

          Evt<float, float, float, float>.Dispatch("CountCoins", duration, from, delayInSeconds, durationInSeconds);

          Delayed.Call(delayInSeconds, () =>
            {
              NGUITools.PlaySound(cashSound);
            }, null);
        }
      };
    hostageCoinsCount.onEnter += () =>
      {
        if (hostageCollectedCoins > 0)
        {
          float duration = 0f;
          float from = hostageCollectedCoins;
          float to = hostageCollectedCoins;
          float delayInSeconds = 0.5f;
          float durationInSeconds = 0.04f;

          Evt<float, float, float, float>.Dispatch("CountCoinsHostages", duration, to, delayInSeconds, durationInSeconds);

          duration = UserPreferences.SoftCurrency - hostageCollectedCoins;
          from = UserPreferences.SoftCurrency;

          Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", duration, from, delayInSeconds, durationInSeconds);

          duration = freeCoins + enemyCollectedCoins;
          from = allCollectedCoins;

          Evt<float, float, float, float>.Dispatch("CountCoins", duration, from, delayInSeconds, durationInSeconds);

          Delayed.Call(delayInSeconds, () =>
            {
              NGUITools.PlaySound(cashSound);
            }, null);
        }
      };

    // The colliders come back on one second after setup, whatever state the machine is in by then.
    Delayed.Call(1f, () =>
      {
        List<BoxCollider> _components = bottomBar.GetComponentSOnSelfOrInChilds<BoxCollider>();
        foreach (BoxCollider item in _components)
        {
          item.enabled = true;
        }
      }, null);

    countingMachine.Add(countStart);
    countingMachine.Add(showClaimPopupsState);
    countingMachine.Add(showArmoryPopup);
    countingMachine.Add(showPopupsState);
    countingMachine.Add(scoreCount);
    countingMachine.Add(freeCoinsCount);
    countingMachine.Add(enemiesCoinsCount);
    countingMachine.Add(hostageCoinsCount);

    // Whenever the machine exits, the display receives the real balance and Update takes over
    // tracking it.
    countingMachine.onExit += () =>
      {
        Evt<float, float, float, float>.Dispatch("GlobalCoinsCount", UserPreferences.SoftCurrency, UserPreferences.SoftCurrency, 0f, 0f);
        countCoins = true;
      };
    new Call(() =>
      {
        countingMachine.Enter();
      }).Start();
  }

  private void StopCounting()
  {
    if (countingMachine != null)
    {
      countingMachine.Exit();
    }
  }
}
