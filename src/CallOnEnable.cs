/// <summary>
/// Mirrors this component's enabled state onto every object in TransList: enabling it activates
/// them all, and disabling it deactivates them all.
/// </summary>
public class CallOnEnable : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.List<UnityEngine.Transform> TransList = new System.Collections.Generic.List<UnityEngine.Transform>();
	private void OnEnable()
	{
		for (int i = 0; i < this.TransList.Count; i++)
		{
			this.TransList[i].gameObject.SetActive(true);
		}
	}
	private void OnDisable()
	{
		for (int i = 0; i < this.TransList.Count; i++)
		{
			this.TransList[i].gameObject.SetActive(false);
		}
	}
}
