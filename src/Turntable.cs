/*
 * Spins this object around world up at speed degrees per second since the level loaded.
 */
using UnityEngine;

public class Turntable : MonoBehaviour
{
    public float speed = 1;

    void Update()
    {
        transform.rotation = Quaternion.AngleAxis(Time.timeSinceLevelLoad * speed, Vector3.up);
    }
}
