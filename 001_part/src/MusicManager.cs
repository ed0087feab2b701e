/*
 * Starts all four looping music sources together at zero volume and raises the one that matches
 * the tunnel's second current zone, then cross-fades whenever that zone changes. All tracks keep
 * playing, so a fade only changes their volumes.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	TunnelController ctrl; 
	PlayerController playerCtl; 
	public AudioSource[] musicSources;
	float t = 0;
	int currentTube;
	public float fadeSpeed = 1f;
	float musicMax = 1f;
	
	void Start(){
		ctrl = GameObject.Find("TunnelGenerator").GetComponent<TunnelController>(); 
		t = 0f;
		musicSources[0].loop = true;
		musicSources[1].loop = true;
		musicSources[2].loop = true;
		musicSources[3].loop = true;
		musicSources[0].volume = 0.0f;
		musicSources[1].volume = 0.0f;
		musicSources[2].volume = 0.0f;
		musicSources[3].volume = 0.0f;
		musicSources[0].Play();
		musicSources[1].Play();
		musicSources[2].Play();
		musicSources[3].Play();		
		// Zones 1 to 4 map to array indices 0 to 3; any other value falls back to the first track.
		switch (TunnelController.CurrentZones[1])
		{
			case 1:
				musicSources[0].volume = musicMax;
				currentTube = 1;
				break;
			case 2:
				musicSources[1].volume = musicMax;
				currentTube = 2;
				break;
			case 3:
				musicSources[2].volume = musicMax;
				currentTube = 3;
				break;
			case 4:
				musicSources[3].volume = musicMax;
				currentTube = 4;
				break;
			default:
				print ("shouldn't get in here"); 
				musicSources[0].volume = musicMax;
				currentTube = 1;
				break;
		}
	}

	void Update()
	{
		// fade runs every frame until it finishes, and t builds up across those frames.
		if (TunnelController.CurrentZones[1] != currentTube)
		{
			fade(musicSources[currentTube-1],musicSources[TunnelController.CurrentZones[1]-1]);
		}
	}
	
	public bool fade(AudioSource currentAudio, AudioSource newAudio)
	{
		// With fadeSpeed 1 and musicMax 1, a fade lasts about one second; at t = 0.25 the new
		// track plays at 0.25 and the old one at 0.75.
		t += Time.deltaTime * fadeSpeed;
		
		if (t >= musicMax)
		{
			// currentTube changes only here, at the end of a fade, which stops Update from calling
			// fade again.
			currentTube = TunnelController.CurrentZones[1];
			newAudio.volume = musicMax;
			currentAudio.volume = 0f;
			t = 0;
			return false; //not fading
		}
		else
		{
			newAudio.volume = t;
			currentAudio.volume = musicMax - t;
			return true; //fading
		}
	}
	
	public float FadeSpeed
	{
		get { return fadeSpeed; }
		set { fadeSpeed = value; }
	}
}
