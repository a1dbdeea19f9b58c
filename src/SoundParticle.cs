/*
 * Plays its clip on start, then destroys its game object once the clip length has passed and the
 * source has stopped.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundParticle : MonoBehaviour {
	
	private AudioSource source;
	public AudioClip clip;
	
	// Use this for initialization
	void Start ()
	{
		source = GetComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		StartCoroutine(DestroyWhenPlayed());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator DestroyWhenPlayed() {
		// Unscaled time, so a zero time scale does not delay this.
		yield return new WaitForSecondsRealtime(clip.length);
		do {
			yield return null;
		} while (source.isPlaying);
		Destroy(gameObject);
	}
}
