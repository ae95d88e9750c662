using UnityEngine;

public class BotCtrl : BaseEntity {

	void Start () {
		radar.CreateBlip(transform, new Color(1f, 0f, 0f, 1f));
	}

	public override void Die() {
		PlayerCtrl player = FindObjectOfType<PlayerCtrl>();
		if(player) {
			// A destroyed bot is worth 100 points.
			player.AddToScore(100);
		}
		base.Die();
	}
}
