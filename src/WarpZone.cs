/*
 * When a Player-tagged character enters, starts a CameraFade to black whose callback reloads the
 * current level.
 */
using UnityEngine;

public class WarpZone : MonoBehaviour
{
    public Vector3 offset;
    void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.root.tag == "Player")
        {
            CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => { Application.LoadLevel(Application.loadedLevel); });
        }
    }
}
