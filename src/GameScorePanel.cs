/*
 * Registers its label, and for the multiplier variant also its slider, with the score manager.
 * When score-increase effects are assigned, it listens for headshot multiplier events. On "will
 * increase" it turns the effects on and animates a sprite's colour: one fade to a reddish tint,
 * then an endless loop between white and that tint. On "not increase" it turns the effects off and
 * aborts the animation, which restores the sprite's starting colour; OnDestroy unregisters both
 * handlers.
 */
using UnityEngine;

public class GameScorePanel : MonoBehaviour
{
    public bool isMultiplier;

    public UIText scoreLabel;

    public UISlider slider;

    public GameObject[] scoreIncreaseEffects;

    public UISprite scoreIncreaseSprite;

    private UnityHelpers.Action glowAction;

    public void Start()
    {
        ScoreManager instance = ScoreManager.Instance;
        if (instance == null)
        {
            return;
        }

        if (isMultiplier)
        {
            instance.ScoreMultiplierLabel = scoreLabel;

            // The slider is handed over only when one is assigned; a missing slider leaves the
            // manager's value unchanged.
            if (slider != null)
            {
                instance.scoreMultiplierSlider = this.slider;
            }
        }
        else
        {
            instance.scoreLabel = scoreLabel;
        }

   
        // Registration depends on the same check as in OnDestroy, so registering and unregistering
        // always pair up.
        if (this.scoreIncreaseEffects != null)
        {
            EvtBase<EvtDelegate>.Register("headshotMultiplierWillIncrease", this.HeadshotMultiplierWillIncrease);
            EvtBase<EvtDelegate>.Register("headshotMultiplierNotIncrease", this.HeadshotMultiplierNotIncrease);
        }
    }

    public void OnDestroy()
    {
        if (this.scoreIncreaseEffects != null)
        {
            EvtBase<EvtDelegate>.Unregister("headshotMultiplierWillIncrease", this.HeadshotMultiplierWillIncrease);
            EvtBase<EvtDelegate>.Unregister("headshotMultiplierNotIncrease", this.HeadshotMultiplierNotIncrease);
        }

        ScoreManager instance = ScoreManager.Instance;
        if (instance == null)
        {
            return;
        }

        // Only the plain score label is handed back, and only while the manager still holds this
        // panel's label.
        if (instance.scoreLabel == this.scoreLabel)
        {
            instance.scoreLabel = null;
        }
    }

    private void HeadshotMultiplierWillIncrease()
    {
        // Each pass aborts the running glow before starting a new one, so at most one glow
        // animates the sprite.
        foreach(GameObject scoreIncreaseEffect in this.scoreIncreaseEffects)
        {
            scoreIncreaseEffect.SetActive(true);

            if (this.glowAction != null)
            {
                this.glowAction.Abort();
            }

            float glowTime = .3f;
            Color fromColor = scoreIncreaseSprite.color;
            Color toColor = new Color(1f, .5f, .5f);
            Color toColor2 = Color.white;
            var fromToAction = new UnityHelpers.UpdateValue(0f, 1f, glowTime,
                (timeRate) =>
                {
                    scoreIncreaseSprite.color = Color.Lerp(fromColor, toColor, timeRate);
                });
            var toToAction = new UnityHelpers.UpdateValue(0f, 1f, glowTime,
                (timeRate) =>
                {
                    scoreIncreaseSprite.color = Color.Lerp(toColor, toColor2, timeRate);
                });
            var toFromAction = new UnityHelpers.UpdateValue(0f, 1f, glowTime,
                (timeRate) =>
                {
                    scoreIncreaseSprite.color = Color.Lerp(toColor2, toColor, timeRate);
                });

            // The loop goes tint to white, then white to tint, 0.3 s each, so one cycle lasts 0.6
            // s.
            var glowLoop = new UnityHelpers.RepeatForever(new UnityHelpers.Sequence(toToAction, toFromAction));
            glowLoop.onAbort = () =>
            {
                scoreIncreaseSprite.color = fromColor;
            };

            var glow = scoreIncreaseSprite.gameObject;
            // After the first fade, the Call step swaps glowAction to the loop, so a later Abort
            // stops the loop rather than the finished sequence.
            this.glowAction = new UnityHelpers.Sequence(
                fromToAction,
                new UnityHelpers.Call(() => 
                {
                    this.glowAction = glowLoop;
                    glowLoop.Start(glow);
                }));

            this.glowAction.onAbort = () =>
            {
                scoreIncreaseSprite.color = fromColor;
            };

            this.glowAction.Start(glow);
        }
    }

    private void HeadshotMultiplierNotIncrease()
    {
        foreach (GameObject scoreIncreaseEffect in this.scoreIncreaseEffects)
        {
            scoreIncreaseEffect.SetActive(false);

            if (this.glowAction != null)
            {
                this.glowAction.Abort();
            }

            // Cleared so that the next increase does not abort an action that has already stopped.
            this.glowAction = null;
        }
    }
}
