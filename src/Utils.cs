using UnityEngine;

public class Utils {

	// Of the objects in front of the main camera, the one shown nearest the point within radius.
	public static Object FindObjectUnderScreenPoint(Object[] objects, Vector3 screenPoint, float radius) {
		Object found = null;
		foreach(Component o in objects) {
			Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
			Vector3 offset = new Vector3(p.x - screenPoint.x, p.y - screenPoint.y, 0);
			if(p.z > 0 && offset.magnitude <= radius) {
				radius = offset.magnitude;
				found = o;
			}
		}
		return found;
	}
}
