// Stand-in for the TestFlight SDK's Unity class: checkpoints and errors go to the log; object helpers do their plain work.
using UnityEngine;

namespace TestFlight
{
	public partial class TestFlightUnity
	{
		public static void PassCheckpoint(string checkpoint)
		{
			Debug.Log("Checkpoint: " + checkpoint);
		}

		public static void PassCheckpointWithLogError(string checkpoint)
		{
			Debug.LogError("Checkpoint: " + checkpoint);
		}

		public static class CTObjectUtility
		{
			/// <summary>A copy of the prototype under the same parent, with its name and local placement.</summary>
			public static GameObject CreateObjFromPrototype(GameObject prototype)
			{
				Transform source = prototype.transform;
				GameObject copy = (GameObject)Object.Instantiate(prototype);
				copy.name = prototype.name;
				copy.transform.parent = source.parent;
				copy.transform.localPosition = source.localPosition;
				copy.transform.localRotation = source.localRotation;
				copy.transform.localScale = source.localScale;
				return copy;
			}
		}
	}
}

/// <summary>The same class as the scripts reach it without a using line.</summary>
public class TestFlightUnity : TestFlight.TestFlightUnity
{
}
