/*
 * Gives each of four clips its own non-looping AudioSource on this object, so the sounds can
 * overlap. In the order SetUp adds them, the indices are 0 essence, 1 obstacle, 2 stargate and 3
 * death. SetUp must run before PlayClip or IsClipPlaying.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXTestManager : MonoBehaviour {

	List < AudioSource > sources;
	List < AudioClip > clips;
	public AudioClip essenceCollection;
	public AudioClip obstacleHit;
	public AudioClip stargateHit;
	public AudioClip playerDeath;

	// Use this for initialization
	public void SetUp () {
		clips	= new List<AudioClip> ();
		clips.Add ( essenceCollection );
		clips.Add ( obstacleHit );
		clips.Add ( stargateHit );
		clips.Add ( playerDeath );

		sources = new List<AudioSource> ();

		AudioSource temp;
		for ( int i = 0; i < clips.Count; i ++ ) {
			temp 						= gameObject.AddComponent < AudioSource > ();
			temp.velocityUpdateMode		= AudioVelocityUpdateMode.Dynamic;
			temp.playOnAwake			= false;
			temp.loop					= false;
			temp.volume					= 1.0f;
			temp.clip					= clips[ i ];

			sources.Add ( temp );
		}
	}
	
	public void PlayClip ( int index, float vol ) {
		// An index past the last source is ignored, and IsClipPlaying reports false for it.
		if ( index < sources.Count ) {
			sources[ index ].volume		= vol;
			sources[ index ].Play();
		}

	}
	
	public bool IsClipPlaying ( int index ) {
		return ( index < sources.Count ) ? sources[ index ].isPlaying : false;
	}

}
