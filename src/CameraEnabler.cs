/// <summary>
/// Deactivates every object in OutlineCameras once, when the component starts. Nothing here turns
/// them back on.
/// </summary>
public class CameraEnabler : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.List<UnityEngine.GameObject> OutlineCameras = new System.Collections.Generic.List<UnityEngine.GameObject>();
	private void Start()
	{
		foreach (UnityEngine.GameObject current in this.OutlineCameras)
		{
			current.SetActive(false);
		}
	}
}
