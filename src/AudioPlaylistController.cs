/*
 * Plays the clips in songs in order on altavoz and wraps to the first after the last. After any
 * focus change it skips advancing for one frame.
 */
using UnityEngine;

public class AudioPlaylistController : MonoBehaviour
{
    public AudioClip[] songs;
    public AudioSource altavoz;
    int i;

    bool haPerdidoFoco;

    void Start()
    {
        altavoz.clip = songs[i];
        altavoz.Play();
    }
    void Update()
    {
        // Any focus event, whether gained or lost, sets haPerdidoFoco. The next frame then only
        // clears the flag and does not switch clips.
        if (!altavoz.isPlaying && !haPerdidoFoco)
        {
            i++;
            if (i >= songs.Length) i = 0;
            altavoz.clip = songs[i];
            altavoz.Play();
        }
        else
        {
            if(haPerdidoFoco) haPerdidoFoco = false;
        }
    }
    void OnApplicationFocus(bool focus)
    {
        haPerdidoFoco = true;
    }
}
