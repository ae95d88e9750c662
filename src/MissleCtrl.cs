/*
 * Each frame aims the missile at its target and flies it forward through SimpleFlyerCtrl. Within 5
 * units it deals 10000 damage and destroys itself, and without a live target it flies straight.
 */
using UnityEngine;

public class MissleCtrl : MonoBehaviour {

	public GameObject target;
	public SimpleFlyerCtrl flyerCtrl;

	void Awake () {
		flyerCtrl = new SimpleFlyerCtrl(gameObject);
		// Settles at speed 400, four times the plane's.
		flyerCtrl.drag = 0.1f;
		flyerCtrl.accel = 40f;
	}

	void Update () {
		if(target) {
			Vector3 toTarget = target.transform.position - transform.position;
			// Hits within 5 units.
			if(toTarget.magnitude < 5) {
				target.GetComponent<BaseEntity>().Damage(10000);
				Destroy(gameObject);
				return;
			}
			transform.rotation = Quaternion.LookRotation(toTarget, Vector3.up);
		}
		flyerCtrl.MoveForwards();
	}
}
