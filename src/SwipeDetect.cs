/*
 * Turns a single pointer into gesture messages. In the editor, unless
 * AddModify.Instance.isLeadPurchase is set, it reads mouse button 0; elsewhere it reads the first
 * touch. While the pointer is held it sums the drag offset and the time held. On release it
 * classifies the drag as a horizontal swipe, a vertical swipe, a click or nothing. Results reach
 * receiver through SendMessage using the configured method names, and an empty name disables that
 * message.
 */
using UnityEngine;

public class SwipeDetect : MonoBehaviour
{	
    private float duration;
	
	private Vector2 previousPositionTouch = Vector2.zero;
	public float ratioThreshold = 2.0f;
	
	// This will be the object that receives messages when a swipe is detected
	public GameObject receiver;
	public string swipeLeftDelegate = string.Empty;
	public string swipeRightDelegate = string.Empty;
	public string swipeUpDelegate = string.Empty;
	public string swipeDownDelegate = string.Empty;
	public string clickDelegate = string.Empty;
	
	// The instructions say that the minimum duration is 50 milliseconds. However
	// I've found that some simulators will not transmit the Touch.LiftOff phase so
	// quickly.
	public float minimumSwipeDuration = 0.03f;
	
	// The minimum swipe distance in centimeters.
	public float minimumDistance = 0.4f;
	
	// The minimum velocity in centimeters per second. Use this if you want to restrict
	// swipes based on speed as well as distance. 
	public float minimumVelocity = 3;
	
	// The dots per centimeter based on actual dots per inch
	private float dpcm { get; set; }
	
	public string beginTouchDelegate = string.Empty;
	public string underTouchDelegate = string.Empty;
	public string endTouchDelegate = string.Empty;
	
    Vector2 offset = Vector2.zero;

    void Start( )
    {
		// If DPI is not avaliable, suppose Android default dpi == 160
		float dpi = (Screen.dpi > 10 ? Screen.dpi : 160);
		// Converts dots per inch to dots per centimetre. With the 160 dpi fallback, dpcm is about
		// 63, so 0.4 cm is about 25 pixels.
		dpcm = dpi / 2.54f;
	}
	
    void Update( )
    {
		// With no receiver, no input is tracked at all.
		if (receiver == null) {
			return;
		}
        bool beganTouchFlag = false;
        bool moveTouchFlag = false;

        bool endedTouchFlag = false;

        Vector2 currentPositionTouch = Vector2.zero;

		if ( Application.isEditor && !AddModify.Instance.isLeadPurchase )
		{
			if( Input.GetMouseButtonDown(0) )
			{
				//wasBegan target MouseDown
				beganTouchFlag = true;
			} else if( Input.GetMouseButtonUp(0) ){
				//wasEnded target MouseUp
				endedTouchFlag = true;
			} else if( Input.GetMouseButton(0) ) {
				//wasMove target MouseHolding
				moveTouchFlag = true;
			}

			if( beganTouchFlag || moveTouchFlag || endedTouchFlag )
				currentPositionTouch = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
		}else{
			//using touch
			if( Input.touchCount > 0 ){
				Touch tempTouch = Input.GetTouch(0);
				switch (tempTouch.phase) {
				case TouchPhase.Began:
					beganTouchFlag = true;
					break;
				// A cancelled touch is treated as a release, and a stationary touch as a move that
				// adds time but no distance.
				case TouchPhase.Canceled:
					endedTouchFlag = true;
					break;
				case TouchPhase.Ended:
					endedTouchFlag = true;
					break;
				case TouchPhase.Moved:
					moveTouchFlag = true;
					break;
				case TouchPhase.Stationary:
					moveTouchFlag = true;
					break;
				}

				if( beganTouchFlag || moveTouchFlag || endedTouchFlag )
					currentPositionTouch = tempTouch.position;
			}
		}
		
        if( beganTouchFlag || moveTouchFlag || endedTouchFlag ){

            if( beganTouchFlag )
            {
                //Began
                offset = Vector2.zero;
                // Only move and release frames add deltaTime, so the press frame itself is not
                // timed.
                duration = 0.0f;
                previousPositionTouch = Vector2.zero;
				// Sent with default options, unlike the drag and swipe messages, so the receiver
				// must define this method.
				if (beginTouchDelegate != string.Empty)
					receiver.SendMessage(beginTouchDelegate);
            }
            else if( moveTouchFlag )
            {
                // previousPositionTouch holds the press position after the press frame, so the
                // summed deltas equal the current position minus the start position.
                offset += currentPositionTouch - previousPositionTouch;
                duration += Time.deltaTime;
				if (underTouchDelegate != string.Empty)
					receiver.SendMessage( underTouchDelegate, offset, SendMessageOptions.DontRequireReceiver );
            }
            else if( endedTouchFlag )
            {
                //Touch ended
                //The touch line
                bool foundVerticalSwap = false;
                bool foundHorizontalSwap = false;

                offset += currentPositionTouch - previousPositionTouch;
                duration += Time.deltaTime;
				if (underTouchDelegate != string.Empty)
					receiver.SendMessage( underTouchDelegate, offset, SendMessageOptions.DontRequireReceiver );

                // A zero y offset selects the left/right test, and a zero x offset selects the
                // up/down test. Otherwise one axis must exceed the other by more than
                // ratioThreshold, or no swipe or click is sent. Example: offset (100, 30) gives
                // 100/30 ≈ 3.3 > 2, so the left/right test runs. A release in place has offset (0,
                // 0), takes the first branch and ends as a click.
                if( offset.y == 0.0f ){
                    foundVerticalSwap = true;
                }else if( offset.x == 0.0f ){
                    foundHorizontalSwap = true;
                }else if( Mathf.Abs( offset.x / offset.y ) > ratioThreshold )
                {
                    foundVerticalSwap = true;
                }
                else if( Mathf.Abs( offset.y / offset.x ) > ratioThreshold )
                {
                    foundHorizontalSwap = true;
                }


                if( foundVerticalSwap )
                {
                    // Check that we have not swiped too slowly
                    float distanceCMX = Mathf.Abs( offset.x ) / dpcm;

                    float velocityCMX = distanceCMX / duration;

                    // A drag that is too short or too quick becomes a click, and one that is long
                    // enough but slower than minimumVelocity sends nothing. Example at 63 dots per
                    // cm: 100 pixels is about 1.6 cm, and over 0.2 s that is about 7.9 cm/s,
                    // enough for swipeRightDelegate.
                    if( distanceCMX < minimumDistance )
                    {
                        // Not a swipe
                        Click( currentPositionTouch );
                    }
                    else if( duration < minimumSwipeDuration )
                    {
                        // Not a swipe
						Click( currentPositionTouch );
                    }
                    else if( velocityCMX >= minimumVelocity )
                    {
                        if (offset.x > 0)
                        {
							if (!swipeRightDelegate.Equals(string.Empty))
							{
								// The velocity in centimetres per second is passed as the message
								// argument.
								receiver.SendMessage(swipeRightDelegate, velocityCMX, SendMessageOptions.DontRequireReceiver);
							}
                        } else {
							if (!swipeLeftDelegate.Equals(string.Empty))
							{
								receiver.SendMessage(swipeLeftDelegate, velocityCMX, SendMessageOptions.DontRequireReceiver);
							}
						}
                    }
                }
                else if( foundHorizontalSwap )
                {
                    // Check that we have not swiped too slowly
                    float distanceCMY = Mathf.Abs( offset.y ) / dpcm;
                    float velocityCMY = distanceCMY / duration;

                    // Applies the same thresholds to the vertical offset. Positive y is upward in
                    // screen coordinates and sends swipeUpDelegate.
                    if( distanceCMY < minimumDistance )
                    {
                        // Not a swipe
						Click(currentPositionTouch);
                    }
                    else if( duration < minimumSwipeDuration )
                    {
                        // Not a swipe
                        Click(currentPositionTouch);
                    }
                    else if( velocityCMY >= minimumVelocity )
                    {
                        if (offset.y > 0)
                        {
							if (!swipeUpDelegate.Equals(string.Empty))
							{
								receiver.SendMessage(swipeUpDelegate, velocityCMY, SendMessageOptions.DontRequireReceiver);
							}
                        } else {
							if (!swipeDownDelegate.Equals(string.Empty))
							{
								receiver.SendMessage(swipeDownDelegate, velocityCMY, SendMessageOptions.DontRequireReceiver);
							}
						}
                    }
                }
				if (endTouchDelegate != string.Empty)
					receiver.SendMessage( endTouchDelegate );
            }

            // Runs on every tracked frame, including the press, so the next move measures from
            // here.
            previousPositionTouch = currentPositionTouch;
        }
		
    }
	
	void Click(Vector2 positionTouch)
	{
		if (!clickDelegate.Equals(string.Empty))
		{
			// The release position is passed to the click receiver.
			receiver.SendMessage(clickDelegate, positionTouch, SendMessageOptions.DontRequireReceiver);
		}
	}
}
