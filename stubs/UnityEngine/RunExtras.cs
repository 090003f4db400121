// Engine stand-in: members the run's scripts call that the engine files lack (input, text mesh,
// render settings, frustum tests, transform matrices, particle emitters, static batching).
// Input and rendering are inert: they hold the values set on them.

namespace UnityEngine
{
	/// <summary>3D text; inert, it holds the text set on it.</summary>
	public partial class TextMesh : Component
	{
		public string text = "";
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	/// <summary>
	/// Only these keys are defined, with the same numbers as in Unity's much longer KeyCode enum.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Space = 32, A = 97, D = 100, E = 101, M = 109, Q = 113, S = 115, W = 119, BackQuote = 96, Escape = 27,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		JoystickButton1 = 331, Joystick1Button13 = 363
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public partial class Gyroscope
	{
		public bool enabled;
		public Quaternion attitude = Quaternion.identity;
	}

	public partial class Compass
	{
		public bool enabled;
		public float magneticHeading;
		public Vector3 rawVector;
	}

	/// <summary>Input is inert: no key, button or touch is ever down.</summary>
	public static partial class Input
	{
		/// <summary>
		/// In this stub these are settable fields that hold what is assigned to them
		/// (deviceOrientation starts at LandscapeLeft), unlike Unity, whose read-only properties
		/// report the real mouse, accelerometer and device orientation.
		/// </summary>
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		public static readonly Gyroscope gyro = new Gyroscope();
		public static readonly Compass compass = new Compass();

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new System.ArgumentOutOfRangeException("index"); }
	}

	public static partial class RenderSettings
	{
		public static Color fogColor = Color.gray;
	}

	public static partial class Handheld
	{
		/// <summary>
		/// This stub does nothing, unlike Unity, which vibrates a handheld device.
		/// </summary>
		public static void Vibrate() { }
	}

	public static partial class StaticBatchingUtility
	{
		/// <summary>
		/// This stub does nothing, unlike Unity, which merges the static meshes under the root into
		/// batches.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
	}

	/// <summary>Old particle emitter: inert.</summary>
	public partial class ParticleEmitter : Component
	{
		public void Emit() { }
	}

	public sealed partial class GameObject
	{
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public partial class Mesh
	{
		public bool isReadable = true;
	}

	public partial class Transform
	{
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parent == null ? local : parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 s = localScale;
				Matrix4x4 inverse = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f / s.x, 1f / s.y, 1f / s.z))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one)
					* Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one);
				return parent == null ? inverse : inverse * parent.worldToLocalMatrix;
			}
		}
	}

	public static partial class GeometryUtility
	{
		/// <summary>The six planes of the camera's view, normals pointing inwards.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			float n = camera.nearClipPlane, f = camera.farClipPlane;
			Vector3 nbl = camera.ViewportToWorldPoint(new Vector3(0, 0, n)), nbr = camera.ViewportToWorldPoint(new Vector3(1, 0, n));
			Vector3 ntl = camera.ViewportToWorldPoint(new Vector3(0, 1, n)), ntr = camera.ViewportToWorldPoint(new Vector3(1, 1, n));
			Vector3 fbl = camera.ViewportToWorldPoint(new Vector3(0, 0, f)), fbr = camera.ViewportToWorldPoint(new Vector3(1, 0, f));
			Vector3 ftl = camera.ViewportToWorldPoint(new Vector3(0, 1, f)), ftr = camera.ViewportToWorldPoint(new Vector3(1, 1, f));
			Vector3 inside = (nbl + ntr + fbl + ftr) * 0.25f;
			return new Plane[] {
				Inward(nbl, ntl, fbl, inside), Inward(nbr, ntr, fbr, inside),
				Inward(nbl, nbr, fbl, inside), Inward(ntl, ntr, ftl, inside),
				Inward(nbl, nbr, ntl, inside), Inward(fbl, fbr, ftl, inside)
			};
		}

		static Plane Inward(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
		{
			Plane plane = new Plane(a, b, c);
			if (Vector3.Dot(plane.normal, inside) + plane.distance < 0)
				plane = new Plane(-plane.normal, -plane.distance);
			return plane;
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				Vector3 e = bounds.extents;
				float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (Vector3.Dot(n, bounds.center) + plane.distance < -r)
					return false;
			}
			return true;
		}
	}
}
