/*
 * Creates one radar blip per entity as a UI child of this object and hands each RadarBlip the
 * entity to follow and this radar; the static scale and radius are shared by all radars.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarRenderer : MonoBehaviour {

	public Transform centerTransform;

	// The radar's 200 pixel edge is 1000 world units away.
	public static float worldScale = 0.001f;
	public static float radiusInPixels = 200f;

	public void CreateBlip(Transform entity, Color color) {
		GameObject blip = new GameObject("RadarBlip");
		blip.AddComponent<RectTransform>().parent = transform;
		blip.AddComponent<Image>().color = color;
		RadarBlip radarBlip = blip.AddComponent<RadarBlip>();
		radarBlip.entityTransform = entity;
		radarBlip.radar = this;
	}
}
