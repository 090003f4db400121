/*
 * When at least two waypoints are set, loops forever through them, easing simX and simY from each
 * point to the next. The rotation and normalized fields are only stored here for other code to set
 * or read.
 */
using UnityEngine;
using UnityHelpers;

public class GyroValues : MonoBehaviour
{
	private CameraController cameraController;

	public Quaternion rotation;

	public Vector3[] simulateGyroPosition;

	public float simX;

	public float simY;

	public float xNormalized;

	public float yNormalized;

	public float zNormalized;

	public float XNormalized { get { return this.xNormalized; } }

	public float YNormalized { get { return this.yNormalized; } }

	private void Start()
	{
		// Two points make one leg; with fewer, simX and simY keep their inspector values.
		if (this.simulateGyroPosition != null && this.simulateGyroPosition.Length >= 2)
		{
			UnityHelpers.Sequence sequence = new UnityHelpers.Sequence();
			UnityHelpers.UpdateValue updateValue = null;
			for (int i = 0; i < this.simulateGyroPosition.Length - 1; i++)
			{
				// Copied per iteration so each closure keeps its own leg's endpoints instead of
				// sharing the loop variable.
				Vector3 fromVec = this.simulateGyroPosition[i];
				Vector3 toVec = this.simulateGyroPosition[i + 1];
				updateValue = new UnityHelpers.UpdateValue(0f, 1f, toVec.z, delegate(float timeRate)
				{
					this.simX = Mathf.Lerp(fromVec.x, toVec.x, timeRate);
					this.simY = Mathf.Lerp(fromVec.y, toVec.y, timeRate);
				}, false);
				sequence.AddAction(updateValue);
			}
			// Start exactly at the first waypoint before the sequence runs.
			this.simX = this.simulateGyroPosition[0].x;
			this.simY = this.simulateGyroPosition[0].y;
			// No leg joins the last point back to the first, so on each repeat the values jump
			// from the last point to the first.
			UnityHelpers.RepeatForever repeatForever = new UnityHelpers.RepeatForever(sequence);
			repeatForever.Start(base.gameObject);
		}
	}
}
