using UnityEngine;

public class BaseEntity : MonoBehaviour {

	public bool alive = true;
	public float health = 100;

	// The scene's radar, which shows the entity as a blip.
	public RadarRenderer radar { get { return FindObjectOfType<RadarRenderer>(); } }

	public void Damage(float amount) {
		// A dead entity takes no more damage, so Die runs once.
		if(!alive) {
			return;
		}
		health -= amount;
		if(health <= 0) {
			alive = false;
			Die();
		}
	}

	public virtual void Die() {
		Destroy(gameObject);
	}
}
