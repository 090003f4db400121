/*
 * Moves a crosshair part along the line from minPosition to maxPosition. Each add call pushes it
 * outward for addTime seconds at addSpeed, capped at maxPosition. When no push is active, it
 * drifts back toward minPosition at delSpeed and snaps onto it. reset returns it to minPosition at
 * once.
 */
using UnityEngine;

public class UISightCrossItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Direction and length are computed once here, so changing the endpoints after Start does
        // not update them.
        moveDir = (maxPosition - minPosition).normalized;
        maxDistance = (maxPosition - minPosition).magnitude;
	}
	
	// Update is called once per frame
	void Update () {
        if (addTimer > 0)
        {
            addTimer -= Time.fixedDeltaTime;
            Vector3 nextPos = gameObject.transform.localPosition + moveDir * addSpeed * Time.fixedDeltaTime;
            // The cap measures distance from minPosition. With min 0 and max 10, a step of 0.5
            // from 9.8 lands on 10.
            if ( (nextPos - minPosition).magnitude > maxDistance )
            {
                nextPos = maxPosition;
            }
            gameObject.transform.localPosition = nextPos;
        }
        else
        {
            addTimer = 0;
        }

        if (addTimer < 0.001f)
        {
            float velocity = delSpeed * Time.fixedDeltaTime;
            Vector3 pos = gameObject.transform.localPosition;
            // Steps toward minPosition only while farther away than one step; within one step it
            // is placed exactly on minPosition.
            if ( (pos - minPosition).magnitude > Mathf.Abs(velocity))
            {
                Vector3 dir = (minPosition - pos).normalized;
                pos += dir * velocity;
                gameObject.transform.localPosition = pos;
            }

            if ((pos - minPosition).magnitude < Mathf.Abs(velocity))
            {
                gameObject.transform.localPosition = minPosition;
            }
        }
	}

    private float addTimer = 0;
    public float addSpeed = 1;
    public float addTime = 0.01f;
    public float delSpeed = 0.5f;
    public Vector3 maxPosition = new Vector3();
    public Vector3 minPosition = new Vector3();

    float maxDistance = 1;
    Vector3 moveDir = new Vector3();		


    public void reset()
    {
        addTimer = 0;
        gameObject.transform.localPosition = minPosition;
    }

    public void add()
    {
        // Restarts the push time rather than adding to it, so repeated calls keep the part moving
        // outward.
        addTimer = addTime;
    }
}
