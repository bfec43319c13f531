/*
 * When an object tagged "Camera Target" enters this trigger, the zone's offset and zoom are copied
 * onto the FemurCameraController of the MainCamera-tagged object, which Start finds once.
 */
using UnityEngine;

public class CameraTriggerZone : MonoBehaviour
{
    public Vector3 offset;
    public float zoom;
    public FemurCameraController camera;

    void Start()
    {
        GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
        camera = cameraObject.GetComponent<FemurCameraController>();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Camera Target")
        {
            camera.offset = offset;
            camera.zoom = zoom;
        }
    }
}
