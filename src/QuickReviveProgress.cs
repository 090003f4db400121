/*
 * Counts down the revive window from ReviveMaxTime each time the component is enabled and fills a
 * sprite as it runs. When the window expires it sends the stage result requests and shows the
 * failed result. Button presses can shorten the window, and a flag pauses it.
 */
using UnityEngine;

public class QuickReviveProgress : MonoBehaviour
{
  public bool progressPaused;

  public UISprite progressSprite;

  public float ReviveMaxTime = 10;

  public float ButtonTimeDecrease = 2;

  private float reviveTimer;

  private void OnEnable()
  {
    reviveTimer = ReviveMaxTime;
  }

  private void Start()
  {
  }

  void Update()
  {
    if (progressPaused)
    {
      return;
    }
    reviveTimer -= Time.deltaTime;

    if (reviveTimer < 0f)
    {
      NetLogic.Instance.SendUploadLevelStarRequest(null);
      NetLogic.Instance.SendStageResultRequest(ScoreManager.Instance);
      if (Platform.CHANNEL_IDENTITY_YIXIN == Platform.ChannelIdentity)
      {
        Platform.Instance.SendUploadStarsRequest();
      }
      Global.Instance.battleResultInStage = Global.BattleResultInStage.BattleResultInStage_Failed;

      PlayerManager.instance.showFailedResult();
    }
    else if (progressSprite != null)
    {
      // With a 10 s window and 7.5 s left, the fill is 0.25.
      progressSprite.fillAmount = 1f - reviveTimer / ReviveMaxTime;
    }
  }

  /// <summary>
  /// Subtracts 2 s by default; the next unpaused Update then checks whether the window has expired.
  /// </summary>
  public void DecreaseTimer()
  {
    reviveTimer -= ButtonTimeDecrease;
  }
}
