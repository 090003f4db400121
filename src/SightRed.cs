/*
 * Turns the crosshair sprite red while a ray cast from the player camera's position along its
 * forward direction first hits an object tagged Enemy or EnemyHead, and white otherwise, rechecked
 * every frame.
 */
using UnityEngine;

public class SightRed : MonoBehaviour {

	public Camera playerCamera;

	private UISprite uiSprite;
	
	void Start () 
	{
		uiSprite = this.GetComponent<UISprite> ();
		uiSprite.color = Color.white;
	}
	

	void Update () 
	{
		Ray ray = new Ray (playerCamera.transform.position, playerCamera.transform.forward);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit))
		{
			GameObject obj = hit.collider.gameObject;
			if(obj.tag == "Enemy" || obj.tag == "EnemyHead")
			{
				uiSprite.color = Color.red;
			}
			else
			{
				uiSprite.color = Color.white;
			}
		}
		else
		{
			uiSprite.color = Color.white;
		}
	}
}
