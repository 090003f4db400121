using UnityEngine;

public class AutoRemoveParticleSystem : MonoBehaviour {
	private ParticleSystem _particleSystem;

	public AutoRemoveParticleSystem() {
	}

	public void Start() {
		this._particleSystem = GetComponent<ParticleSystem>();
	}

	public void Update() {
		// Make sure it's still alive
		if (!this._particleSystem.IsAlive()) {

			// Remove the particle from our scene
			GameObject.Destroy(this.gameObject);
		}
	}
}
