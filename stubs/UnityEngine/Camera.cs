// Engine stand-in: Camera. Nothing is rendered; the projection math is computed for a perspective or orthographic view.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public partial class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		/// <summary>
		/// Unity derives the default aspect from the camera's pixel rect and lets a set value
		/// override it; here a set value is dropped and the ratio is always the whole screen's.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

		public void SetReplacementShader(Shader shader, string replacementTag) { }

		Vector3 ViewToScreen(Vector3 view)
		{
			Vector2 ndc;
			if (orthographic) ndc = new Vector2(view.x / (orthographicSize * aspect), view.y / orthographicSize);
			else
			{
				float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				ndc = view.z == 0f ? Vector2.zero : new Vector2(view.x / (view.z * t * aspect), view.y / (view.z * t));
			}
			return new Vector3((ndc.x + 1f) * 0.5f * pixelWidth + pixelRect.x, (ndc.y + 1f) * 0.5f * pixelHeight + pixelRect.y, view.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewToScreen(transform.InverseTransformPoint(position)); }
		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector2 ndc = new Vector2(p.x * 2f - 1f, p.y * 2f - 1f);
			Vector3 view;
			if (orthographic) view = new Vector3(ndc.x * orthographicSize * aspect, ndc.y * orthographicSize, p.z);
			else
			{
				float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				view = new Vector3(ndc.x * p.z * t * aspect, ndc.y * p.z * t, p.z);
			}
			return transform.TransformPoint(view);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, farClipPlane));
			return new Ray(near, far - near);
		}
	}
}
