/*
 * Plays one of three assigned clips through a single AudioSource. SetUp must run first to fill the
 * clip list. Each PlayClip swaps the source's clip, cutting off any sound still playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour {

	public AudioSource SFX;

	List < AudioClip > clips;
	public AudioClip essenceCollection;
	public AudioClip obstacleHit;
	public AudioClip stargateHit;

	// Use this for initialization
	public void SetUp () {
		SFX.loop = false;
		SFX.volume = 1.0f;
		clips	= new List < AudioClip > ();
		clips.Add ( essenceCollection );
		clips.Add ( obstacleHit );
		clips.Add ( stargateHit );
	}

	public void PlayClip ( int index, float vol ) {

		SFX.clip = clips[index];
		SFX.volume = vol;
		SFX.Play ();
	}

}
