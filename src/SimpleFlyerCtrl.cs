/*
 * Flies a game object along its own forward axis, easing speed toward accel / drag with one Euler
 * step per MoveForwards call, using Time.deltaTime.
 */
using UnityEngine;

public class SimpleFlyerCtrl {

	public float speed;
	public float drag;
	public float accel;

	GameObject gameObject;

	public SimpleFlyerCtrl(GameObject gameObject) {
		this.gameObject = gameObject;
	}

	public void MoveForwards() {
		// Speed settles at accel / drag, e.g. 10 / 0.1 gives 100.
		speed += (accel - drag*speed) * Time.deltaTime;
		gameObject.transform.position += gameObject.transform.forward * speed * Time.deltaTime;
	}
}
