/*
 * Turns this object every frame toward the main camera, but only around the vertical axis.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    float x, z;
    GameObject cameraToLookAt;

    void Start()
    {
        z = transform.rotation.eulerAngles.z;
        x = transform.rotation.eulerAngles.x;

        cameraToLookAt = Camera.main.gameObject;
    }

    void Update()
    {
        Vector3 v = cameraToLookAt.transform.position - transform.position;

        // With x and z zeroed, cam - v works out to (cam.x, self.y, cam.z), a target level with
        // this object.
        v.x = v.z = 0;

        transform.LookAt(cameraToLookAt.transform.position - v);

    }
}
