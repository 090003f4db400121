/*
 * Plays a pop-in effect on an NGUI widget. The object jumps to three times its scale and eases
 * back while the sprite fades in, then it shakes and reveals extra objects. OnEnable captures the
 * scale and runs Impact at once or after onEnableDelay. OnDisable aborts pending actions and
 * restores the scale. Before starting new actions, Impact aborts any left over from a previous
 * call, and currentActions holds the ones it can cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpriteImpact : MonoBehaviour 
{
    public bool onEnable = true;
    public AudioClip[] playAtImpactStart;
    public GameObject[] enableAtImpactEnd;
    public float onEnableDelay = 0.0f;

    UIWidget sprite;
    Shake shake;
    bool started = false;
    List<UnityHelpers.Action> currentActions = new List<UnityHelpers.Action>();
    Vector3 originalLocalScale = Vector3.one;

    void Start()
    {
        // Guarded because OnEnable calls Start directly, before Unity's own Start call; the
        // lookups run only once.
        if(!started)
        {
            started = true;
            // A UISprite found in children is used first; a UITexture is looked up only when there
            // is no UISprite.
            sprite = gameObject.FindGameObjectWithComponentInChilds<UISprite>();
            if(sprite == null)
                sprite = gameObject.FindGameObjectWithComponentInChilds<UITexture>();
            shake = GetComponent<Shake>();
        }
    }

    void OnEnable()
    {
        Start();
        // The scale is captured before it is zeroed below. OnDisable puts it back, so the next
        // enable captures the original scale.
        originalLocalScale = transform.localScale;
        if(onEnable)
        {
            // With a delay, the widget is made invisible and scaled to zero until the delayed
            // Impact runs.
            if(onEnableDelay > 0.0f)
            {
                if(sprite != null)
                    sprite.alpha = 0.0f;
                gameObject.transform.localScale = Vector3.zero;
                UnityHelpers.Delayed.Call(onEnableDelay, Impact, gameObject);
            }
            else
            {
                Impact();
            }
        }
    }

    void OnDisable()
    {
        // Actions keep stepping while the object is inactive, so a pop that the next enable starts
        // again is stopped here before the scale is put back.
        if(onEnable)
            UnityHelpers.ActionManager.AbortTarget(gameObject);
        transform.localScale = originalLocalScale;
    }

    public void Impact()
    {
        if(currentActions.Count > 0)
        {
            foreach(UnityHelpers.Action action in currentActions)
            {
                if(action != null)
                    action.Abort();
            }
            currentActions.Clear();
        }

        UnityHelpers.FadeUISpriteTo fade = null;
        if(sprite != null)
        {
            sprite.alpha = 0.0f;
            fade = new UnityHelpers.FadeUISpriteTo(1.0f, 0.2f);
            // If the fade is aborted, the sprite is left fully visible rather than partly faded.
            fade.onAbort = delegate 
            {
                sprite.alpha = 1.0f;
            };
        }

        // Example: with an original scale of (1,1,1), the object jumps to (3,3,3) and eases
        // exponentially back to (1,1,1) over 0.2 s.
        transform.localScale = originalLocalScale * 3.0f;
        UnityHelpers.ScaleTo scale = new UnityHelpers.ScaleTo(originalLocalScale, 0.2f);
        UnityHelpers.EaseExponentialIn spin = new UnityHelpers.EaseExponentialIn(scale);
        spin.onAbort = delegate {
            transform.localScale = originalLocalScale;
        };
        UnityHelpers.Call shakerCall = new UnityHelpers.Call(delegate {
            if(shake != null)
            {
                shake.StartShake(5f, 0.2f);
            }
            // Runs only after the scale ease completes. Clearing the list leaves the next Impact
            // nothing to abort.
            currentActions.Clear();

            if(enableAtImpactEnd != null)
            {
                foreach(GameObject obj in enableAtImpactEnd)
                {
                    if(obj != null)
                    {
                        obj.SetActive(true);
                        UIPanel panel = obj.GetComponent<UIPanel>();
                        if(panel != null)
                        {
                            // Each panel revealed at the end starts fully transparent and fades to
                            // alpha 1 over 0.3 s.
                            panel.alpha = 0.0f;
                            UnityHelpers.FadeUIPanelTo f = new UnityHelpers.FadeUIPanelTo(1.0f, 0.3f);
                            f.Start(obj);
                        }
                    }
                }
            }
            
        });
        UnityHelpers.Sequence seq = new UnityHelpers.Sequence(spin, shakerCall);
        if(fade != null)
            currentActions.Add(fade);
        currentActions.Add(seq);

        if(fade != null)
            fade.Start(sprite.gameObject);
        seq.Start(gameObject);

        if(playAtImpactStart != null)
        {
            foreach(AudioClip clip in playAtImpactStart)
            {
                NGUITools.PlaySound(clip);
            }
        }
	}
}
