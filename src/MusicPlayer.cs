/*
 * Plays clips in order on the required AudioSource and loops back to the first after the last. A
 * coroutine waits the cooldown, then waits until playback stops, then switches to the next clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    public List<AudioClip> clips;
    int index;

    private AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();
        // Start needs at least one clip in the list.
        source.clip = clips[0];
        source.Play();

        StartCoroutine(waitForNext(3));
    }

    void Update()
    {
        
    }

    IEnumerator waitForNext (float cooldown)
    {
        yield return new WaitForSeconds(cooldown);

        yield return new WaitUntil(() => source.isPlaying == false);

        index++;
        if (index >= clips.Count)
        {
            index = 0;
            source.clip = clips[0];
        }
        else
        {
            source.clip = clips[index];
        }
        source.Play();
        
        // Each round starts a fresh coroutine with the same cooldown instead of looping, which
        // keeps the chain going clip after clip.
        StartCoroutine(waitForNext(cooldown));
    }
}
