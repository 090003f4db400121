/*
 * Places a hit indicator around the screen centre in the direction of a hit's source, then fades
 * it in and out. Start turns the source position into a camera-relative direction, jitters it
 * vertically, anchors the widget there and gives it a random tilt. Update then runs the phases:
 * fade in after Show, count down duration and call onTimeout, and after Hide fade out, wait
 * delayBeforeDestroy, call onRemove and destroy itself. SetCamera and hitSourcePosition must be
 * set before Start.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class HitNotificationWidget : MonoBehaviour
{
    public float duration = .3f;
    public float rotationRandomRange;
    public float positionRandomRange = 10f;
    public UIWidget alphaTarget;
    public float fadeInDuration = .3f;
    public float fadeOutDuration = .3f;
    public float delayBeforeDestroy = 1f;
    
    [HideInInspector]
    private Camera _camera;
    [HideInInspector]
    public Vector3 hitSourcePosition = new Vector3();
    [HideInInspector]
    public Action<GameObject> onTimeout;
    [HideInInspector]
    public Action<GameObject> onRemove;
    private bool _visible;
    private bool _fadeIn;
    private bool _fadeOut;

    public void SetCamera(Camera cam)
    {
        this._camera = cam;
    }

    public void Start()
    {
        if (this.duration <= 0)
        {
            TestFlightUnity.PassCheckpointWithLogError("Invalid duration value. Value must be a value greater than 0.");
        }

        Transform cameraTransform = _camera.transform;
        Vector3 relativePosition = cameraTransform.InverseTransformDirection(
            hitSourcePosition - cameraTransform.position);
        // Only the vertical part of this random offset is used.
        Vector2 randomOffset = UnityEngine.Random.insideUnitCircle * positionRandomRange;
        relativePosition.x /= Screen.width;
        relativePosition.y /= Screen.height;
        relativePosition.y += randomOffset.y / Screen.height;
        relativePosition.z = 0f;
        // Depth is zeroed before normalising, so the point lies on a circle of radius 0.5 around
        // (0.5, 0.5): direction (1, 0) gives anchor (1, 0.5).
        relativePosition = relativePosition.normalized;
        Vector2 pointOnScreen = new Vector2((relativePosition.x + 1f) * .5f, (relativePosition.y + 1f) * .5f);
        Quaternion rotation = new Quaternion();
        // The tilt is random between 0 and rotationRandomRange degrees; the default of 0 gives no
        // tilt.
        rotation.eulerAngles = new Vector3(0, 0, UnityEngine.Random.value * rotationRandomRange);
        transform.rotation = rotation;
        UIFloatAnchor floatAnchor = GetComponent<UIFloatAnchor>();
        floatAnchor.anchor = pointOnScreen;
        SetVisible(true);
    }

    public void Update()
    {
        if (_fadeIn)
        {
            // Alpha rises by deltaTime / fadeInDuration per frame, so the default takes 0.3 s to
            // reach 1.
            alphaTarget.alpha += Time.deltaTime / fadeInDuration;
            if (alphaTarget.alpha >= 1)
            {
                this.alphaTarget.alpha = 1f;
                _fadeIn = false;
            }
        }
        else if (this._fadeOut)
        {
            // Fading out drops alpha to zero and hides the children, then waits delayBeforeDestroy
            // seconds before removal.
            if (this.alphaTarget.alpha > 0f)
            {
                this.alphaTarget.alpha = this.alphaTarget.alpha - Time.deltaTime / fadeOutDuration;
                if (this.alphaTarget.alpha < 0f)
                {
                    this.SetVisible(false);
                }
            }
            else
            {
                delayBeforeDestroy -= Time.deltaTime;
                if (delayBeforeDestroy <= 0)
                {
                    this.onRemove(gameObject);
                    Destroy(gameObject);
                }
            }
        }
        else if (this.duration > 0f)
        {
            // The countdown runs only while not fading, and onTimeout fires once, because duration
            // is no longer above zero afterwards.
            this.duration -= Time.deltaTime;
            if (this.duration <= 0f)
            {
                this.onTimeout(this.gameObject);
            }
        }
    }

    public void Show()
    {
        this._visible = true;
        // _visible is forced true so that SetVisible really deactivates the children before the
        // fade-in starts at alpha 0.
        this.SetVisible(false);
        this.alphaTarget.alpha = 0;
        this._fadeIn = true;
    }

    public void Hide()
    {
        this._fadeIn = false;
        this._fadeOut = true;
    }

    private void SetVisible(bool visible)
    {
        if (this._visible != visible)
        {
            this._visible = visible;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(visible);
            }
        }
    }
}
