using UnityEngine;

public class CarrierCtrl : BaseEntity {

	void Start () {
		radar.CreateBlip(transform, new Color(0f, 0.5f, 1f, 1f));
	}

	// The wreck stays in the scene and the destruction camera takes over.
	public override void Die() {
		FindObjectOfType<DestructionCameraCtrl>().ActivateCamera();
	}
}
