using UnityEngine;
using UnityEngine.UI;

public class DestructionCameraCtrl : MonoBehaviour
{
    private float speed = 10f;
    void Start()
    {
        gameObject.GetComponentInChildren<Camera>().enabled = false;
        return;
    }
    
    void Update()
    {
        // Angle is absolute, from Time.time: 10 degrees per second, replacing any other rotation
        // every frame.
        transform.rotation = Quaternion.AngleAxis( Time.time * speed, Vector3.up );
        return;
    }
    public void ActivateCamera()
    {
        gameObject.GetComponentInChildren<Camera>().enabled = true;
        return;
    }
}
