/*
 * Animates the camera's field of view at a constant rate between ZoomOutFOV and ZoomInFOV whenever
 * ZoomEnabled changes. Awake orders the two angles, keeps the duration above a floor, and works
 * out the rate once. Update then steps the angle each frame until it reaches its target.
 * SetInstantly skips the animation.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraZoomController : MonoBehaviour
{
    /// <summary>
    /// This floor keeps 1 / AnimationDuration finite.
    /// </summary>
    private static readonly float MIN_ANIMATION_DURATION = 0.00001f;

    public bool ZoomInForDefault = false;

    public float ZoomInFOV = 30f;
    public float ZoomOutFOV = 60f;
    public float AnimationDuration = 0.5f;

    private Camera _camera;
    private float _zoomInOutFOVDiff;
    private float _animationSpeed;
    private bool _update;
    private bool _zoomEnabled;

    public bool ZoomEnabled
    {
        get { return _zoomEnabled; }
        set
        {
            // Only a real change starts an animation, so setting the same value again leaves a
            // running animation alone.
            if (_zoomEnabled != value)
            {
                _zoomEnabled = value;
                _update = true;
            }
        }
    }

    /// <summary>
    /// Cancels any animation in progress and jumps straight to the target angle.
    /// </summary>
    public void SetInstantly()
    {
        _update = false;
        _camera.fieldOfView = _zoomEnabled ? ZoomInFOV : ZoomOutFOV;
    }

    void Awake()
    {
        _camera = GetComponent<Camera>();
        _zoomEnabled = ZoomInForDefault;

        // After the swap ZoomOutFOV is never below ZoomInFOV, so the difference computed below is
        // never negative.
        if (ZoomOutFOV < ZoomInFOV)
        {
            var temp = ZoomInFOV;
            ZoomInFOV = ZoomOutFOV;
            ZoomOutFOV = temp;
            DDebug.LogWarning("Zoom out FOV should be greater than zoom in FOV value. Values was swapped!");
        }

        if (AnimationDuration < MIN_ANIMATION_DURATION)
        {
            AnimationDuration = MIN_ANIMATION_DURATION;
            DDebug.LogWarning("Animation duration is too small. Setting value to " + MIN_ANIMATION_DURATION + ".");
        }

        // The difference and speed are fixed here, so editing the angles or the duration after
        // Awake does not change the rate.
        _zoomInOutFOVDiff = ZoomOutFOV - ZoomInFOV;
        // With 60 and 30 over 0.5 seconds, the difference is 30 and the speed is 2, so the angle
        // moves 60 degrees per second.
        _animationSpeed = 1f / AnimationDuration;

        SetInstantly();
    }

#region Unity handlers

    void Update()
    {
        if (_update)
        {
            if (_zoomEnabled)
            {
                _camera.fieldOfView -= _zoomInOutFOVDiff*_animationSpeed*Time.deltaTime;
                // Clamping to the target absorbs the last frame's overshoot and stops the
                // animation.
                if (_camera.fieldOfView <= ZoomInFOV)
                {
                    _camera.fieldOfView = ZoomInFOV;
                    _update = false;
                }
            }
            else
            {
                _camera.fieldOfView += _zoomInOutFOVDiff*_animationSpeed*Time.deltaTime;
                if (_camera.fieldOfView >= ZoomOutFOV)
                {
                    _camera.fieldOfView = ZoomOutFOV;
                    _update = false;
                }
            }
        }
    }

#endregion
    
}
