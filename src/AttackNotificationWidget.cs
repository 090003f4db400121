/*
 * Shows an off-screen indicator for a target: while the target lies outside the camera view, the
 * widget's children are active, anchored on the screen edge in the target's direction and rotated
 * to point at it. While the target is in view they are hidden and onVisibleAction fires. Update
 * also counts down timeToDisappear to fire onTimeout, and fires onTargetDestroy once the target is
 * gone. The camera and Target are set by the caller before Start, and the UIFloatAnchor on the
 * same object receives the computed position.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIFloatAnchor))]
public class AttackNotificationWidget : MonoBehaviour
{
    private void Start()
    {
        if (_camera == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Camera was not set.");
        }

        if (_target == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Target was not set.");
        }

        this._targetCollider = _target.GetComponent<Collider>();
        this._floatAnchor = GetComponent<UIFloatAnchor>();
        if (_targetCollider == null)
        {
            TestFlightUnity.PassCheckpointWithLogError("Missing collider in target object '" + _target.name + "'.");
        }
    }

    private void Update()
    {
        // A negative timeToDisappear turns the countdown off; once it reaches zero, onTimeout
        // fires and the rest of the frame is skipped.
        if (timeToDisappear >= 0)
        {
            timeToDisappear -= Time.deltaTime;
            if (timeToDisappear <= 0)
            {
                onTimeout(this);
                return;
            }
        }

        if (_target == null)
        {
            onTargetDestroy(this);
            return;
        }

        Transform cameraTransform = _camera.transform;
        Transform targetTransform = _target.transform;
        // centerOffset is given in the target's local axes, so it turns with the target.
        Vector3 targetPosition = targetTransform.position + targetTransform.TransformDirection(centerOffset);
        Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(_camera);
        // The frustum test uses a 0.1-unit box around that point, not the target's collider.
        Bounds targetBounds = new Bounds(targetPosition, new Vector3(0.1f, 0.1f, 0.1f));
        if (GeometryUtility.TestPlanesAABB(frustumPlanes, targetBounds))
        {
            SetVisible(false);
            if (onVisibleAction != null)
            {
                onVisibleAction(this);
            }
            return;
        }

        SetVisible(true);
        Vector3 relativePosition = cameraTransform.InverseTransformDirection(
            targetPosition - cameraTransform.position);
        relativePosition.x /= Screen.width;
        relativePosition.y /= Screen.height;
        Vector2 pointOnScreen = new Vector2();
        float relativeX = Mathf.Abs(relativePosition.x);
        float relativeY = Mathf.Abs(relativePosition.y);
        // Dividing by the larger absolute component pushes the direction onto the edge of a
        // square: relative (0.002, 0.001) gives scale 500, then (1, 0.5), then anchor (1, 0.75) on
        // the right edge.
        float scale = relativeX > relativeY ? (1f / relativeX) : (1f / relativeY);
        pointOnScreen.x = (relativePosition.x * scale + 1f) * 0.5f;
        pointOnScreen.y = (relativePosition.y * scale + 1f) * 0.5f;
        _floatAnchor.anchor = pointOnScreen;

        // Point widget to target.
        // atan2 formula must be:
        // atan2(opp,adj)
        // atan2(y,x)
        // a = Mathf.Atan2(p1.y - p0.y, p1.x - p0.x)
        // Declaring the angle this way will cause the sprite to point toward the pivot target.
        float angleToTarget = - Mathf.Atan2(pointOnScreen.x - 0.5f, pointOnScreen.y - 0.5f) * 180f / Mathf.PI;
        // With Atan2(x, y) the angle is measured from screen up, and negating it makes it
        // clockwise: anchor (1, 0.5) gives -90 degrees. eulerAngles is in world space, so any
        // parent rotation is overridden.
        foreach (Transform child in transform)
        {
            child.eulerAngles = new Vector3(0f, 0f, angleToTarget);
        }
    }

    /// <summary>
    /// _visible is forced true first so that SetVisible really deactivates the children; Update
    /// reactivates them when the target is off screen.
    /// </summary>
    public void Show()
    {
        this._visible = true;
        SetVisible(false);
    }

    public void Hide()
    {
        Destroy(this.gameObject);
    }

    private void SetVisible(bool visible)
    {
        if (_visible != visible)
        {
            _visible = visible;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(visible);
            }
        }
    }

    /// <summary>
    /// onTimeout and onTargetDestroy are invoked without a null check and must be assigned;
    /// onVisibleAction is optional.
    /// </summary>
    public Action<AttackNotificationWidget> onVisibleAction;
    public Action<AttackNotificationWidget> onTargetDestroy;
    public Action<AttackNotificationWidget> onTimeout;
    [HideInInspector]
    private Camera _camera;
    private GameObject _target;
    private Collider _targetCollider;
    private UIFloatAnchor _floatAnchor;
    private bool _visible;

    /// <summary>
    /// Time in seconds to dissapear. If value is a negive value then it will be ignored.
    /// </summary>
    public float timeToDisappear = -1;
    [HideInInspector]
    public Vector3 centerOffset = new Vector3(0, 0, 0);

    public GameObject Target
    {
        get
        {
            return this._target;
        }

        set
        {
            this._target = value;
        }
    }

    public void SetCamera(Camera cam)
    {
        this._camera = cam;
    }
}
