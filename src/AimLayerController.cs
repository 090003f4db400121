/*
 * Swaps the player's weapon model for an aim view while aiming. Start finds the player model, its
 * parent's PlayerWeapon and the named weapon mesh. Each frame, Update reads three flags: the mesh
 * is active, the weapon is in aim posture and shooting is enabled. It switches to the aim view
 * only on the frame all three first hold, and back only on the frame they stop holding together.
 * The disableAimView and enableAimView events toggle just the child's MeshRenderer and leave its
 * active state alone.
 */
using UnityEngine;
using ExtensionMethods;

public class AimLayerController : MonoBehaviour
{
	public GameObject child;

	public string weaponModelName = "m16";

	private GameObject go_model;

	private SkinnedMeshRenderer mr_model;

	private PlayerWeapon weapon;

	/// <summary>
	/// we, wa and swe keep last frame's three flags, so Update acts only on changes and doesn't
	/// call SetActive every frame.
	/// </summary>
	private bool we;

	private bool wa;

	private bool swe;

	private void OnEnable()
	{
		EvtBase<EvtDelegate>.Register("disableAimView", DisableAimView);
		EvtBase<EvtDelegate>.Register("enableAimView", EnableAimView);
	}

	private void OnDisable()
	{
		EvtBase<EvtDelegate>.Unregister("disableAimView", DisableAimView);
		EvtBase<EvtDelegate>.Unregister("enableAimView", EnableAimView);
	}

	private void DisableAimView()
	{
		if (child != null)
		{
			MeshRenderer component = child.GetComponent<MeshRenderer>();
			if (component != null)
			{
				component.enabled = false;
			}
		}
	}

	private void EnableAimView()
	{
		if (child != null)
		{
			MeshRenderer component = child.GetComponent<MeshRenderer>();
			if (component != null)
			{
				component.enabled = true;
			}
		}
	}

	private void Start()
	{
		GameObject gameObject = GameObject.Find("Player_model");
		weapon = gameObject.transform.parent.GetComponent<PlayerWeapon>();
		go_model = gameObject.FindGameObjectWithNameInChilds(weaponModelName);
		mr_model = go_model.GetComponent<SkinnedMeshRenderer>();
		// The aim view starts hidden until Update sees all three conditions.
		child.SetActive(false);
	}

	private void Update()
	{
		bool activeSelf = go_model.activeSelf;
		bool aimPosture = weapon.AimPosture;
		bool shootingEnabled = weapon.ShootingEnabled;
		if (activeSelf && aimPosture && shootingEnabled)
		{
			// This runs only if at least one flag was false on the previous frame, so EnableAim
			// fires once per transition.
			if (!we || !wa || !swe)
			{
				EnableAim();
			}
		}
		else if (we && wa && swe && (!activeSelf || !aimPosture || !shootingEnabled))
		{
			// This is reached only on the frame the combined state drops from all true to not all
			// true.
			DisableAim();
		}
		we = activeSelf;
		wa = aimPosture;
		swe = shootingEnabled;
	}

	private void EnableAim()
	{
		mr_model.enabled = false;
		child.SetActive(true);
	}

	private void DisableAim()
	{
		mr_model.enabled = true;
		child.SetActive(false);
	}
}
