/*
 * Enables and plays the assigned timeline when a Player-tagged collider enters this trigger.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CutsceneTrigger : MonoBehaviour
{
    [SerializeField] PlayableDirector timeline;

    void OnTriggerEnter(Collider Other)
    {
        Debug.Log("Triggered");
        if (Other.gameObject.tag == "Player")
        {
            // The director's object is activated before Play, so a timeline left inactive in the
            // scene can start.
            timeline.gameObject.SetActive(true);
            timeline.Play();
        }
    }
}
