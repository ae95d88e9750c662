/*
 * Spins this object around world up and keeps its child camera disabled until ActivateCamera is
 * called.
 */
using UnityEngine;

public class DestructionCameraCtrl : MonoBehaviour
{
    private float speed = 10f;
    void Start()
    {
        gameObject.GetComponentInChildren<Camera>().enabled = false;
    }
    
    void Update()
    {
        // The angle comes from Time.time itself, so it turns at 10 degrees per second.
        transform.rotation = Quaternion.AngleAxis( Time.time * speed, Vector3.up );
    }
    public void ActivateCamera()
    {
        gameObject.GetComponentInChildren<Camera>().enabled = true;
    }
}
