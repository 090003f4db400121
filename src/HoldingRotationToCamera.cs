/*
 * Each frame turns the object about the vertical axis to face the object tagged "Player", skipping
 * the turn while that target has moved less than 0.2 units since the last turn unless forceRotate
 * is set.
 */
using UnityEngine;

public class HoldingRotationToCamera : MonoBehaviour
{
	private Transform cameraTransform;
	public bool forceRotate = false;
	/// <summary>
	/// Starts at the origin, so the first frame turns unless the target is within 0.2 units of the
	/// origin.
	/// </summary>
	private Vector3 prevPlayerPos = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		cameraTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update()
	{
		//如果摄像机坐标没有改变则跳转执行
		if (forceRotate==false && (cameraTransform.position - prevPlayerPos).magnitude < 0.2f) 
		{
			return;
		}
		
		Vector3 lookPos = cameraTransform.position - transform.position;
		// Dropping the height difference keeps the rotation to yaw only, so the object stays
		// upright.
		lookPos.y = 0;
		transform.rotation = Quaternion.LookRotation(lookPos);	

		// Updated only after a turn, so slow drift adds up until it passes 0.2 units.
		prevPlayerPos = cameraTransform.position;
	}
}
