/*
 * Switches the live Cinemachine camera when this object's trigger meets colliders tagged Maze,
 * Restaurant or Player. It returns to the general camera when any of them leaves. A switch gives
 * the chosen camera a higher priority than all the others.
 */
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraChanger : MonoBehaviour
{
    [SerializeField] private CinemachineCamera general;
    [SerializeField] private CinemachineCamera maze;
    [SerializeField] private CinemachineCamera restaurant;
    [SerializeField] private CinemachineCamera pond;
    [SerializeField] private CinemachineCamera mycamera;

    private void Start()
    {
    }

    private void Update()
    {
    }
    void OnCollisionEnter(Collision collision)
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Maze"))
        {
            Debug.Log("EYOO MAZE " + other.tag + " " + other.name);
            PrioritizeCam(maze);
        }
        else if (other.CompareTag("Restaurant"))
        {
            PrioritizeCam(restaurant);
        } 
        else if (other.CompareTag("Player"))
        {
            Debug.Log("EYOO PLAYER " + other.tag + " " + other.name);
            PrioritizeCam(mycamera);
        }            
    }
    void OnTriggerExit(Collider other)
    {
        // Leaving any one of the three tags falls back to general, even while another tagged
        // collider still overlaps.
        if (other.CompareTag("Maze") || other.CompareTag("Restaurant") || other.CompareTag("Player"))
        {
            Debug.Log("BABAIII PLAYER " + other.tag + " " + other.name);
            PrioritizeCam(general);
        }            
    }

    /// <summary>
    /// Sets every CinemachineCamera found in the scene to priority 0 and then gives cam priority 1,
    /// so cam outranks the rest. Any priorities set elsewhere are overwritten.
    /// </summary>
    private void PrioritizeCam(CinemachineCamera cam)
    {
        var allCams = FindObjectsByType<CinemachineCamera>(FindObjectsSortMode.None);
        foreach (var camera in allCams)
            camera.Priority = 0;

        cam.Priority = 1;
    }
}
