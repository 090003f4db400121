/// <summary>
/// Reloads the assigned weaponController when this object receives an OnClick message.
/// </summary>
public class ReloadOnClickButton : UnityEngine.MonoBehaviour
{
	public PlayerWeapon weaponController;

	private void Start()
	{
	}

	private void OnClick()
	{
		this.weaponController.Reload();
	}
}
