/*
 * Tells a press from a swipe on one button: a drag of more than 50 units released within one
 * second of the press switches to the secondary weapon, and any other release reloads.
 */
using UnityEngine;

public class ReloadButton : MonoBehaviour
{
  public GameObject PlayerWeaponOwner;

  private PlayerWeapon weaponController;

  private bool dragHappened = false;

  private float dragStartTime = 0;

  private Vector2 accumulatedDelta = Vector2.zero;

  private void Start()
  {
    if (PlayerWeaponOwner == null)
    {
      TestFlightUnity.PassCheckpointWithLogError("Player weapon owner was not set.");
      return;
    }

    this.weaponController = PlayerWeaponOwner.GetComponent<PlayerWeapon>();
  }

  private void OnPress(bool isDown)
  {
    if (isDown)
    {
      dragHappened = false;
      accumulatedDelta = Vector2.zero;
      dragStartTime = Time.time;
    }
    else
    {
      DDebug.Log(Time.time - dragStartTime);

      // A swipe held for a second or more reloads instead.
      if (dragHappened && Time.time - dragStartTime < 1f)
      {
        weaponController.SwitchToSecondary();
      }
      else
      {
        weaponController.Reload();
      }
    }
  }

  private void OnDrag(Vector2 delta)
  {
    if (dragHappened) return;

    accumulatedDelta += delta;
    // Squared lengths are compared, so 2500 stands for 50. The total is kept across events so that
    // small moves add up, and once the flag is set, further drags are ignored until the next
    // press.
    if (accumulatedDelta.sqrMagnitude > 50.0f * 50.0f)
    {
      dragHappened = true;
      DDebug.Log("Drag Happened");
    }
  }
}
