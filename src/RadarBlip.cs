/*
 * Moves a UI blip to the entity's offset from the radar centre, scaled to pixels and clamped to
 * the rim, and removes the blip once the entity is gone.
 */
using UnityEngine;

public class RadarBlip : MonoBehaviour
{
    public Transform entityTransform;
    public RadarRenderer radar;

    private RectTransform rect;

    void Start()
    {
        this.rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (entityTransform == null)
        {
            Destroy(gameObject);
            return;
        }

        float maxRadius = RadarRenderer.radiusInPixels;

        Vector3 pos = (radar.centerTransform.position - entityTransform.position) * RadarRenderer.worldScale * RadarRenderer.radiusInPixels;
        // Blips beyond the radius are pinned to the rim: with radius 100, an offset of length 250
        // becomes length 100 in the same direction.
        if (pos.magnitude > maxRadius)
        {
            pos = pos.normalized;
            pos *= maxRadius;
        }

        this.rect.anchoredPosition = new Vector2(pos.x, pos.z);

        // Adjust blip rotation to match plane.
        float y = -this.entityTransform.rotation.eulerAngles.y - 90;
        this.rect.localRotation = Quaternion.AngleAxis(y, Vector3.forward);
    }
}
