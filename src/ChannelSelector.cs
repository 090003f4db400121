/// <summary>
/// Leaves visible only the objects meant for the current distribution channel. On Awake everything
/// in allObjects is deactivated, then the list matching Platform.ChannelIdentity is activated. Any
/// other channel falls back to defaultObjects.
/// </summary>
public class ChannelSelector : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.List<UnityEngine.GameObject> allObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public System.Collections.Generic.List<UnityEngine.GameObject> defaultObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public System.Collections.Generic.List<UnityEngine.GameObject> miObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public System.Collections.Generic.List<UnityEngine.GameObject> yixinObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public System.Collections.Generic.List<UnityEngine.GameObject> unicomObjects = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public void Awake()
	{
		// Deactivation runs first, so an object listed in both allObjects and the chosen list ends
		// up active. Objects found only in allObjects stay hidden.
		this.DeactiveObjects(this.allObjects);
		// The checks run in order, and only the first matching list is activated.
		if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_MI)
		{
			this.ActiveObjects(this.miObjects);
		}
		else if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_YIXIN)
		{
			this.ActiveObjects(this.yixinObjects);
		}
		else if (Platform.ChannelIdentity == Platform.CHANNEL_IDENTITY_UNICOM)
		{
			this.ActiveObjects(this.unicomObjects);
		}
		else
		{
			this.ActiveObjects(this.defaultObjects);
		}
	}
	private void ActiveObjects(System.Collections.Generic.List<UnityEngine.GameObject> objectsToActive)
	{
		foreach (UnityEngine.GameObject current in objectsToActive)
		{
			current.SetActive(true);
		}
	}
	private void DeactiveObjects(System.Collections.Generic.List<UnityEngine.GameObject> objectsToDeactive)
	{
		foreach (UnityEngine.GameObject current in objectsToDeactive)
		{
			current.SetActive(false);
		}
	}
}
