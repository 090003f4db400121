/*
 * Drives a shrinking, colour-shifting target marker built from one circle and four corner
 * triangles, using a countdown value. timeLeft is fed repeatedly. The first value within (0,
 * showTime] aborts running actions, draws the marker and schedules Disappear after showTime
 * seconds. Later values redraw the marker until the time runs out or exceeds showTime. SetProgress
 * maps the ratio timeLeft/showTime to colour, scale and triangle placement. enemyKilled and
 * Disappear both end the display by fading the sprites out, and Disappear clears the active flag
 * so a later timeLeft starts a new showing.
 */
using UnityEngine;
using UnityHelpers;

public class ShootNotificationSetter : MonoBehaviour
{
	[SerializeField]
	UIPanel node;
	[SerializeField]
	UISprite background;
	[SerializeField]
	UISprite foreground;
	[SerializeField]
	UISprite circle;
	[SerializeField]
	UISprite triangleUpLeft;
	[SerializeField]
	UISprite triangleUpRight;
	[SerializeField]
	UISprite triangleBottomLeft;
	[SerializeField]
	UISprite triangleBottomRight;
	[SerializeField]
	Transform circleTransform;
	[SerializeField]
	Transform triangleUpLeftTransform;
	[SerializeField]
	Transform triangleUpRightTransform;
	[SerializeField]
	Transform triangleBottomLeftTransform;
	[SerializeField]
	Transform triangleBottomRightTransform;
	[SerializeField]
	public UISlider progressBar;
	private bool shootNotificationActive = false;
	private bool enemyKilledFlag = false;
	private float startScaleCircle;
	private float startScaleTriangle;
	/// <summary>
	/// Static, so the value is shared by every instance. With 4, a timeLeft of 4 or less starts the
	/// display.
	/// </summary>
	public static float showTime = 4;

	/// <summary>
	/// Scale multiplier reached at progress 0; progress 1 keeps the starting scale.
	/// </summary>
	private readonly float shootFinalScalePercent = .65f;

	public float afterHitDisappearTime = .3f;
	public float appearTime = .3f;
	public bool classicColours = true;
	public float killDisappearTime = .2f;
	public bool trianglesEnabled = true;

	// Use this for initialization
	void Start ()
	{
		node = gameObject.GetComponentInChildren<UIPanel>();
		// Sprites are taken by child order: circle first, then up-left, up-right, bottom-left and
		// bottom-right. At least five UISprite children in this order are needed.
		UISprite[] widgets = node.GetComponentsInChildren<UISprite>();
		
		circle = widgets[0];
		triangleUpLeft = widgets[1];
		triangleUpRight = widgets[2];
		triangleBottomLeft = widgets[3];
		triangleBottomRight = widgets[4];
		circle.alpha = 0;
		triangleUpLeft.alpha = 0;
		triangleUpRight.alpha = 0;
		triangleBottomLeft.alpha = 0;
		triangleBottomRight.alpha = 0;

		circleTransform = circle.transform;
		triangleUpLeftTransform = triangleUpLeft.transform;
		triangleUpRightTransform = triangleUpRight.transform;
		triangleBottomLeftTransform = triangleBottomLeft.transform;
		triangleBottomRightTransform = triangleBottomRight.transform;

		startScaleCircle = circle.gameObject.transform.localScale.x;
		startScaleTriangle = triangleUpLeft.gameObject.transform.localScale.x;

		// Moves this object up one level in the hierarchy while keeping its world position, which
		// requires both a parent and a grandparent.
		Vector3 oldPos = gameObject.transform.position;
		gameObject.transform.parent = gameObject.transform.parent.parent;
		gameObject.transform.position = oldPos;

		if(!trianglesEnabled)
		{
			triangleUpLeft.enabled = false;
			triangleUpRight.enabled = false;
			triangleBottomLeft.enabled = false;
			triangleBottomRight.enabled = false;
		}
		// The circle sprite starts disabled whatever trianglesEnabled is.
		circle.enabled = false;
	}

	public void timeLeft(float timeLeft)
	{
		// While inactive, values above showTime or at or below 0 match neither branch and are
		// ignored.
		if(!shootNotificationActive && timeLeft <= showTime && timeLeft > 0f)
		{
			ActionManager.AbortTarget(gameObject);
			ActionManager.AbortTarget(circle.gameObject);
			ActionManager.AbortTarget(triangleUpLeft.gameObject);
			ActionManager.AbortTarget(triangleUpRight.gameObject);
			ActionManager.AbortTarget(triangleBottomLeft.gameObject);
			ActionManager.AbortTarget(triangleBottomRight.gameObject);

			// Example with showTime 4: a timeLeft of 3 gives a progress of 0.75.
			float progress = timeLeft / showTime;
			if(progress > 1)
			{
				Disappear();
			}
			else if(progress > 0)
			{
				SetProgress(progress);
				Delayed.Call(showTime, Disappear, gameObject);
			}
			else
			{
				TestFlightUnity.PassCheckpointWithLogError("WTF!" + progress);
			}
			shootNotificationActive = true;
		}
		else if(shootNotificationActive)
		{
			// Any timeLeft at or below 0, or above showTime, ends the showing through Disappear.
			float progress = timeLeft / showTime;
			if(progress > 1)
			{
				Disappear();
			}
			else if(progress > 0)
			{
				SetProgress(progress);
			}
			else
			{
				Disappear();
			}
		}
	}
	
	public void SetProgress(float progress)
	{
		Color progressColor = GetColorFromProgress(progress);
		SetColor(progressColor);
		SetScale(progress);
		SetTrianglesRotationAndPosition(progress);
	}
	
	/// <summary>
	/// In classic mode, 0.75 gives r 0.5, g 1 and 0.25 gives r 1, g 0.5, so the colour runs from
	/// green at 1 through yellow to red at 0. In the other mode, values above 0.8 are white. Values
	/// between 0.4 and 0.8 are rescaled to 0..1: 0.6 becomes 0.5, giving r 1, g 0.75, b 0.5. Values
	/// below 0.4 are rescaled the same way, so 0.2 gives r 1, g 0.25.
	/// </summary>
	private Color GetColorFromProgress(float progress){
		Color ret = Color.black;
		if(classicColours)
		{
			if(progress > 0.5f)
			{
				ret.r = 1.0f - ((progress - 0.5f) * 2f);
				ret.g = 1.0f;
			}
			else
			{
				ret.r = 1.0f;
				ret.g = (progress * 2f);
			}	
		}
		else
		{
			if (progress > 0.80f) {
				ret = Color.white;
			} else if (progress > 0.40f) {
				progress = (progress - 0.40f) * 10 / 4;
				ret.r = 1.0f;
				ret.g = 0.5f + progress * 0.5f;
				ret.b = 0.0f + progress * 1.0f;
			} else {
				progress = (progress) * 10 / 4;
				ret.r = 1.0f;
				ret.g = 0.0f + 0.5f * progress;
			}
		}
		
		return ret;
	}
	
	private void SetColor(Color color)
	{
		circle.color = color;
		triangleUpLeft.color = color;
		triangleUpRight.color = color;
		triangleBottomLeft.color = color;
		triangleBottomRight.color = color;
	}
	
	private void SetScale(float progress)
	{
		// At progress 0.5 the scale is 0.65 + 0.35 × 0.5 = 0.825 of the starting scale.
		float scaleCircle = startScaleCircle * (shootFinalScalePercent + ((1.0f - shootFinalScalePercent)*(progress)));
		circleTransform.localScale = new Vector3(scaleCircle, scaleCircle, scaleCircle);
		if(trianglesEnabled)
		{
			float scaleTriangle = startScaleTriangle * (shootFinalScalePercent + ((1.0f - shootFinalScalePercent)*(progress)));
			triangleUpLeftTransform.localScale = new Vector3(scaleTriangle, scaleTriangle, scaleTriangle);
			triangleUpRightTransform.localScale = new Vector3(scaleTriangle, scaleTriangle, scaleTriangle);
			triangleBottomLeftTransform.localScale = new Vector3(scaleTriangle, scaleTriangle, scaleTriangle);
			triangleBottomRightTransform.localScale = new Vector3(scaleTriangle, scaleTriangle, scaleTriangle);
		}
	}
	
	private void SetTrianglesRotationAndPosition(float progress)
	{
		if(trianglesEnabled)
		{
			float piDiv2 = (Mathf.PI / 2.0f);
			// The up-left triangle moves on a quarter circle of radius 0.5. Progress 0 puts it at
			// (0, 0.5) with no rotation, and progress 1 puts it at (-0.5, 0) rotated 90 degrees.
			// The other three triangles mirror it across the axes.
			triangleUpLeftTransform.localPosition = new Vector3(Mathf.Sin(Mathf.PI + (progress) * piDiv2) * 0.5f, Mathf.Cos((progress) * piDiv2) * 0.5f, 0);
			triangleUpLeftTransform.localRotation = Quaternion.Euler(0f, 0f, 90.0f * (progress));
			triangleUpRightTransform.localPosition = new Vector3(-triangleUpLeftTransform.localPosition.x, triangleUpLeftTransform.localPosition.y, 0);
			triangleUpRightTransform.localRotation = Quaternion.Euler(0f, 0f, -90.0f * (progress));
			triangleBottomLeftTransform.localPosition = new Vector3(triangleUpLeftTransform.localPosition.x, -triangleUpLeftTransform.localPosition.y, 0);
			triangleBottomLeftTransform.localRotation = Quaternion.Euler(0f, 0f, 180.0f - 90.0f * (progress));
			triangleBottomRightTransform.localPosition = new Vector3(triangleUpRightTransform.localPosition.x, -triangleUpLeftTransform.localPosition.y, 0);
			triangleBottomRightTransform.localRotation = Quaternion.Euler(0f, 0f, -180.0f + 90.0f * (progress));   
		}
	}
	
	public void enemyKilled()
	{
		// The flag is never cleared in this class, so only the first kill per instance schedules
		// the fade.
		if(!enemyKilledFlag)
		{
			ActionManager.AbortTarget(gameObject);
			ActionManager.AbortTarget(circle.gameObject);
			ActionManager.AbortTarget(triangleUpLeft.gameObject);
			ActionManager.AbortTarget(triangleUpRight.gameObject);
			ActionManager.AbortTarget(triangleBottomLeft.gameObject);
			ActionManager.AbortTarget(triangleBottomRight.gameObject);

			Delayed.Call(killDisappearTime, Disappear, gameObject);
			enemyKilledFlag = true;
		}
	}

	public void Disappear(){
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// delayed call arriving after destruction skips the fades but still clears the flag.
		if(this != null)
		{
			new FadeUIWidgetTo(0, afterHitDisappearTime).Start(circle.gameObject);
			new FadeUIWidgetTo(0, afterHitDisappearTime).Start(triangleUpLeft.gameObject);
			new FadeUIWidgetTo(0, afterHitDisappearTime).Start(triangleUpRight.gameObject);
			new FadeUIWidgetTo(0, afterHitDisappearTime).Start(triangleBottomLeft.gameObject);
			new FadeUIWidgetTo(0, afterHitDisappearTime).Start(triangleUpLeft.gameObject);
			new FadeUIWidgetTo(0, afterHitDisappearTime).Start(triangleBottomRight.gameObject);
		}
		shootNotificationActive = false;
	}
}
