/*
 * Mirrors the camera owner's PlayerHealth onto the child HP bar named progress, redrawing only
 * when the rounded health changes.
 */
using UnityEngine;
using ExtensionMethods;
using UnityHelpers;

public class PlayerHealthBar : MonoBehaviour {

  private int previousHealth = -1;

  private HPProgressBar bar;

  private PlayerHealth health;

  private void Start() {
    this.bar = this.gameObject.FindGameObjectWithNameInChilds("progress").GetComponent<HPProgressBar>();
    this.health = PlayerManager.instance.CameraControllerOwner.GetComponent<PlayerHealth>();
  }

  private void Update() {
    float fHealth = health.Health;
    int cHealth = Mathf.RoundToInt(health.Health);
    // Any reading above 666,000 is replaced by the component's previousHealth, and the bar is
    // skipped if even that is above the limit.
    if (cHealth > 666 * 1000) {
      fHealth = health.previousHealth;
      cHealth = Mathf.RoundToInt(health.previousHealth);
    }
    
    if (previousHealth != cHealth && cHealth < 666 * 1000) {
      previousHealth = cHealth;

      float maxHealth = health.getTotalHealth();

      // A maximum of 0 or less leaves the bar unchanged; otherwise 50 health out of 200 sets 0.25.
      if(maxHealth > 0) {
        bar.setHPPercent(fHealth / maxHealth);
      }
    }
  }
}
