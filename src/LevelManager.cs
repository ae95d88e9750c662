using UnityEngine;

public class LevelManager : MonoBehaviour {

	// The HUD shows while the player's plane is alive.
	public bool IsHudVisible() {
		PlayerCtrl player = FindObjectOfType<PlayerCtrl>();
		return player && player.alive;
	}
}
