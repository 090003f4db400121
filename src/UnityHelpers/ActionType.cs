/*
 * Concrete actions come in two families. Instant actions apply their effect by calling Update(1)
 * on a step and finish at once unless they override isDone. Interval actions turn elapsed time
 * into a rate from 0 to 1, pass it to Update, and finish when the rate reaches 1. Most interval
 * actions record the target's starting value in OnEnter, abort when given no target, and Lerp from
 * that value toward a goal, skipping the write once the target is null. Ease wrappers reshape the
 * rate for an inner interval action, and Delayed.Call chains a delay and a callback.
 */
using System;
using UnityEngine;

namespace UnityHelpers
{
    public abstract class FiniteTimeAction : Action
    {
        public FiniteTimeAction(float _duration)
        {
            duration = _duration;
        }

        /// <summary>
        /// Always 0 here, and the setter discards its value; only ActionInterval gives it storage.
        /// </summary>
        public virtual float interval
        {
            get { return 0f; }
            protected set { }
        }

        public float duration { get; set; }
    }

    public abstract class ActionInstant : FiniteTimeAction
    {
        public ActionInstant()
            : base(0)
        { }

        /// <summary>
        /// Ignores dt, because an instant action does its whole effect at rate 1. For Call, a
        /// failed check leaves isDone false, so the next failing check aborts it without running
        /// the callback.
        /// </summary>
        public override void Step(float dt)
        {
            if (!CheckIntegrity()) return;
            Update(1f);
        }

        public abstract void Update(float timeRate);
    }

    public class Call : ActionInstant
    {
        /// <summary>
        /// Stays false until the callback has run, so aborting the call before that still triggers
        /// onAbort.
        /// </summary>
        private bool _isDone;

        public delegate void Delegate();
        private Delegate _callback;

        public Call(Delegate callback)
        {
            _callback = callback;
        }

        public override bool isDone
        {
            get { return _isDone; }
        }

        public override void Update(float timeRate)
        {
            if (_callback != null)
            {
                _callback();
            }
            _isDone = true;
        }
    }

    public class Hide : ActionInstant
    {
        public Hide() { }

        public override void Update(float timeRate)
        {
            // Requires a Renderer on the target.
            target.GetComponent<Renderer>().enabled = false;
        }
    }

    public class Place : ActionInstant
    {
        private Vector3 placeTo;
        public Place(Vector3 position)
        {
            placeTo = position;
        }

        public override void Update(float timeRate)
        {
            // Sets the world position, not the local one.
            target.transform.position = placeTo;
        }
    }

    public class Show : ActionInstant
    {
        public Show() { }
        public override void Update(float timeRate)
        {
            // Requires a Renderer on the target.
            target.GetComponent<Renderer>().enabled = true;
        }
    }

    public abstract class ActionInterval : FiniteTimeAction
    {
        public ActionInterval(float _duration)
            : base(_duration)
        {
            interval = 0f;
        }

        /// <summary>
        /// Elapsed seconds, rebuilt from the rate in Update rather than summed directly.
        /// </summary>
        public override float interval
        {
            get;
            protected set;
        }

        public override bool isDone
        {
            // Becomes true once Update runs with rate 1, which sets interval to exactly duration.
            get { return interval >= duration; }
        }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);
            // Resetting here lets an instance that is entered again run from zero.
            interval = 0f;
        }

        public virtual void Update(float timeRate)
        {
            // Overrides must call this base method, or interval never advances and isDone never
            // becomes true.
            interval = duration * timeRate;
        }

        public override void Step(float dt)
        {
            if (!CheckIntegrity()) return;
            // Also honours pause when Step is called by something other than the manager's loop,
            // which already checks it.
            if (pause) return;

            // With duration 2, interval 0.5 and dt 0.1, the rate is 0.6/2 = 0.3, and Update stores
            // interval 0.6. From interval 1.95, the rate clamps to 1, and interval becomes 2, so
            // isDone holds. A zero duration divides by float.Epsilon, clamps to 1 and finishes on
            // the first step.
            var tempTimeRate = Mathf.Min((interval + dt) / Mathf.Max(duration, float.Epsilon), 1f);
            Update(tempTimeRate);
        }

        /// <summary>
        /// Walks obj and all its descendants depth-first and calls MarkAsChanged on each UIWidget
        /// found. The move actions run this on every step when their ngui flag is set, so the cost
        /// grows with the size of the hierarchy.
        /// </summary>
        public static void MarkAsChangedRecursive(GameObject obj)
        {
            var wgt = obj.GetComponent<UIWidget>();
            if (wgt != null)
            {
                wgt.MarkAsChanged();
            }

            foreach (Transform t in obj.transform)
            {
                MarkAsChangedRecursive(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Only lets time pass; with no Update override it changes nothing and finishes after duration
    /// seconds.
    /// </summary>
    public class DelayTime : ActionInterval
    {
        public DelayTime(float _duration) : base(_duration) { }

    }
    /// <summary>
    /// Same behaviour as DelayTime.
    /// </summary>
    public class Wait : ActionInterval
    {
        public Wait(float _duration) : base(_duration) { }
    }

    public class Delayed
    {
        public static Sequence Call(float _duration, Call.Delegate _delegate, GameObject target_ = null)
        {
            // The sequence is started before it is returned, so the caller keeps it only to abort
            // or inspect it.
            var sequence = new Sequence(new DelayTime(_duration), new Call(_delegate));
            sequence.Start(target_);
            return sequence;
        }
    }

    public abstract class ActionEase : ActionInterval
    {
        public ActionInterval innerAction { get; private set; }

        /// <summary>
        /// The inner duration is copied once here, so a later change to the inner action's duration
        /// is not seen.
        /// </summary>
        public ActionEase(ActionInterval action)
            : base(action.duration)
        {
            innerAction = action;
        }

        /// <summary>
        /// Entering and exiting are forwarded so the inner action records its starting values on
        /// the same target. The wrapper drives it only through Update and does not register it with
        /// the manager.
        /// </summary>
        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);
            innerAction.OnEnter(newTarget);
        }

        public override void OnExit()
        {
            base.OnExit();
            innerAction.OnExit();
        }
    }

    public class EaseExponentialIn : ActionEase
    {
        public EaseExponentialIn(ActionInterval action)
            : base(action)
        {
        }

        public override void Update(float timeRate)
        {
            // The raw rate goes to base.Update, so the wrapper's own interval and isDone follow
            // real time, while only the inner action sees the eased value.
            base.Update(timeRate);
            // Above 0.1 the curve is 2^(10(t-1)), which is 1 at t = 1. At t = 0.1 it equals 2^-9 =
            // 0.001953125. Below that a straight line from 0 meets it, so the curve stays
            // continuous and starts from 0 instead of 2^-10.
            innerAction.Update(timeRate <= 0.1f ? 0.001953125f * timeRate / 0.1f : Mathf.Pow(2, 10 * (timeRate / 1 - 1)));
        }
    }

    public class EaseExponentialOut : ActionEase
    {
        public EaseExponentialOut(ActionInterval action)
            : base(action) { }

        private float scale_ = 1;
        public EaseExponentialOut(ActionInterval action, float scale)
            : base(action)
        {
            scale_ = scale;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Plain exponential out, 1 - 2^(-10t), which only reaches about 0.999 at t = 1.
            var tempTimeRate = -Mathf.Pow(2, -10 * timeRate / 1) + 1;
            if (timeRate >= 0.7f)
            {
                // From t = 0.7 the gap to 1 is closed linearly, so the curve ends at exactly 1. At
                // t = 0.85 the gap is half closed.
                tempTimeRate = (timeRate - 0.7f) / 0.3f * (1f - tempTimeRate) + tempTimeRate;
            }
            // A scale below 1 mixes in the linear rate. With scale 0.5 at t = 0.2, 0.75 * 0.5 +
            // 0.2 * 0.5 gives 0.475. A scale of 1 or more leaves the curve as is.
            if (scale_ < 1)
                tempTimeRate = tempTimeRate * scale_ + timeRate * (1 - scale_);
            innerAction.Update(tempTimeRate);
        }
    }

    public class EaseSine01Concave : ActionEase
    {
        public EaseSine01Concave(ActionInterval action) : base(action) { }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Rises from 0 to 1 slowly at first: t = 0 gives 1 + sin(1.5π) = 0, t = 0.5 gives
            // about 0.293, and t = 1 gives 1.
            innerAction.Update(1f + Mathf.Sin((1.5f + timeRate * 0.5f) * Mathf.PI));
        }
    }

    public class EaseSine01Convex : ActionEase
    {
        public EaseSine01Convex(ActionInterval action)
            : base(action) { }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Rises from 0 to 1 quickly at first: t = 0.5 already gives about 0.707.
            innerAction.Update(Mathf.Sin(timeRate * 0.5f * Mathf.PI));
        }
    }

    public class EaseSine10Concave : ActionEase
    {
        public EaseSine10Concave(ActionInterval action)
            : base(action) { }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Falls from 1 to 0, slowly at first: t = 0.5 gives 1 + sin(1.25π), about 0.293.
            innerAction.Update(1f + Mathf.Sin((1f + timeRate * 0.5f) * Mathf.PI));
        }
    }

    public class EaseSine10Convex : ActionEase
    {
        public EaseSine10Convex(ActionInterval action)
            : base(action) { }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Falls from 1 to 0, quickly at first: t = 0.5 gives sin(0.75π), about 0.707.
            innerAction.Update(Mathf.Sin((0.5f + timeRate * 0.5f) * Mathf.PI));
        }
    }

    public class EaseSineInOut : ActionEase
    {
        public EaseSineInOut(ActionInterval action)
            : base(action) { }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Goes from 0 up to 1 at t = 0.5 and back to 0 at t = 1, so the inner action ends
            // where it started.
            innerAction.Update((float)Mathf.Sin(timeRate * Mathf.PI));
        }
    }

    public class FadeUIPanelTo : ActionInterval
    {
        public FadeUIPanelTo(float alpha, float _duration)
            : base(_duration)
        {
            targetAlpha = alpha;
        }

        public float targetAlpha { get; protected set; }
        public float originalAlpha { get; protected set; }
        private UIWidget cachedWidget;
        private UIPanel cachedPanel;

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            // Abort marks the action aborted and runs OnExit, so the manager's loop never steps
            // it.
            if (newTarget == null)
            {
                Abort();
                return;
            }

            // Clearing the caches makes an instance that is entered again read the components of
            // its new target.
            cachedWidget = null;
            cachedPanel = null;
            if (cachedWidget == null)
            {
                cachedWidget = target.GetComponent<UIWidget>();
            }

            if (cachedWidget == null)
            {
                cachedPanel = target.GetComponent<UIPanel>();
            }

            // A UIWidget takes priority over a UIPanel. With neither component, originalAlpha
            // stays at its previous value and Update writes nothing.
            if (cachedWidget != null)
            {
                originalAlpha = cachedWidget.alpha;
            }
            else if (cachedPanel != null)
            {
                originalAlpha = cachedPanel.alpha;
            }
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            // Also reached after OnExit, which nulls target even though the cached components
            // remain.
            if (target == null)
            {
                return;
            }

            if (cachedWidget != null)
            {
                cachedWidget.alpha = (Mathf.Lerp(originalAlpha, targetAlpha, timeRate));
            }
            else if (cachedPanel != null)
            {
                cachedPanel.alpha = (Mathf.Lerp(originalAlpha, targetAlpha, timeRate));
            }
        }
    }

    public class FadeUISpriteTo : ActionInterval
    {
        public FadeUISpriteTo(float alpha, float _duration)
            : base(_duration)
        {
            targetAlpha = alpha;
        }

        public float targetAlpha { get; protected set; }
        public float originalAlpha { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            // Requires a UIWidget on the target; the component is looked up again on each step.
            originalAlpha = target.GetComponent<UIWidget>().alpha;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            // Mathf.Lerp clamps the rate to 0..1, so the alpha never passes targetAlpha.
            target.GetComponent<UIWidget>().alpha = (Mathf.Lerp(originalAlpha, targetAlpha, timeRate));
            target.GetComponent<UIWidget>().MarkAsChanged();
        }
    }

    public class FadeUIWidgetTo : ActionInterval
    {
        public FadeUIWidgetTo(float alpha, float _duration)
            : base(_duration)
        {
            targetAlpha = alpha;
        }

        public float targetAlpha { get; protected set; }
        public float originalAlpha { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            // Same behaviour as FadeUISpriteTo: it requires a UIWidget and looks it up again on
            // each step.
            originalAlpha = target.GetComponent<UIWidget>().alpha;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            target.GetComponent<UIWidget>().alpha = (Mathf.Lerp(originalAlpha, targetAlpha, timeRate));
            // Marks the widget changed after setting its alpha on each step.
            target.GetComponent<UIWidget>().MarkAsChanged();
        }
    }

    public class IntensityLightTo : ActionInterval
    {
        public IntensityLightTo(float intensity, float _duration)
            : base(_duration)
        {
            targetIntensity = intensity;
        }

        public float targetIntensity { get; protected set; }
        public float originalIntensity { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            // Requires a Light on the target.
            originalIntensity = target.GetComponent<Light>().intensity;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            target.GetComponent<Light>().intensity = (Mathf.Lerp(originalIntensity, targetIntensity, timeRate));
        }
    }

    public class MoveBy : ActionInterval
    {
        public delegate float EaseDelegate(float timeRate);

        public MoveBy(Vector3 offset, float _duration, EaseDelegate xEase = null, EaseDelegate yEase = null, EaseDelegate zEase = null) : base(_duration)
        {
            totalOffset = offset;
            xDelegate = xEase;
            yDelegate = yEase;
            zDelegate = zEase;
            // Computed once, since the delegates are private and fixed at construction.
            anyDelegate = xDelegate != null || yDelegate != null || zDelegate != null;
        }

        public Vector3 totalOffset { get; protected set; }
        public Vector3 originalPosition { get; protected set; }

        private EaseDelegate xDelegate;
        private EaseDelegate yDelegate;
        private EaseDelegate zDelegate;
        private bool anyDelegate;

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            originalPosition = target.transform.position;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            if (anyDelegate)
            {
                var realRate = new Vector3(timeRate, timeRate, timeRate);

                if (xDelegate != null)
                {
                    realRate.x = xDelegate(timeRate);
                }
                if (yDelegate != null)
                {
                    realRate.y = yDelegate(timeRate);
                }
                if (zDelegate != null)
                {
                    realRate.z = zDelegate(timeRate);
                }

                // Axes without a delegate use the plain rate. With offset (10, 0, 4) at t = 0.5
                // and an x delegate returning 0.25, x moves 2.5 and z moves 2. Unlike the
                // Lerp-based actions, a delegate's value is not clamped, so values above 1 move
                // past the offset.
                target.transform.position = originalPosition + new Vector3(totalOffset.x * realRate.x, totalOffset.y * realRate.y, totalOffset.z * realRate.z);
            }
            else
            {
                // World-space offset from the position recorded in OnEnter.
                target.transform.position = originalPosition + totalOffset * timeRate;
            }

        }
    }

    public class MoveLocalBy : ActionInterval
    {
        public MoveLocalBy(Vector3 offset, float _duration)
            : base(_duration)
        {
            totalOffset = offset;
        }

        public Vector3 totalOffset { get; protected set; }
        public Vector3 originalPosition { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            // Records the local position, so the offset is applied in the parent's space.
            originalPosition = target.transform.localPosition;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            target.transform.localPosition = originalPosition + totalOffset * timeRate;
        }
    }

    public class MoveLocalTo : ActionInterval
    {
        private bool ngui = false;
        public MoveLocalTo(Vector3 pos, float _duration, bool _ngui = false) : base(_duration)
        {
            targetPosition = pos;
            ngui = _ngui;

        }

        public Vector3 targetPosition { get; protected set; }
        public Vector3 originalPosition { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            originalPosition = target.transform.localPosition;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            // Vector3.Lerp clamps the rate, so the object stops exactly at targetPosition.
            target.transform.localPosition = Vector3.Lerp(originalPosition, targetPosition, timeRate);
            if (ngui)
            {
                // Runs on every step while ngui is set, marking the target and all its descendants
                // as changed.
                MarkAsChangedRecursive(target);
            }
        }
    }

    public class MoveTo : ActionInterval
    {
        bool ngui = false;
        public MoveTo(Vector3 position, float _duration, bool _ngui = false) : base(_duration)
        {
            targetPosition = position;
            ngui = _ngui;
        }

        public Vector3 targetPosition { get; protected set; }
        public Vector3 originalPosition { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            // World-space counterpart of MoveLocalTo.
            originalPosition = target.transform.position;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            target.transform.position = Vector3.Lerp(originalPosition, targetPosition, timeRate);
            if (ngui)
            {
                MarkAsChangedRecursive(target);
            }
        }
    }

    public class RangeLightTo : ActionInterval
    {
        public RangeLightTo(float range, float _duration)
            : base(_duration)
        {
            targetRange = range;
        }

        public float targetRange { get; protected set; }
        public float originalRange { get; protected set; }

        public override void OnEnter(GameObject newTarget)
        {
            base.OnEnter(newTarget);

            if (newTarget == null)
            {
                Abort();
                return;
            }

            // Requires a Light on the target.
            originalRange = target.GetComponent<Light>().range;
        }

        public override void Update(float timeRate)
        {
            base.Update(timeRate);
            if (target == null)
            {
                return;
            }

            // Clamped Lerp from the range recorded in OnEnter to targetRange.
            target.GetComponent<Light>().range = (Mathf.Lerp(originalRange, targetRange, timeRate));
        }
    }
}
