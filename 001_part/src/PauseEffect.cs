/*
 * Toggles a game pause with Escape. Update turns the toggle into frozen time, paused audio and the
 * main camera's grayscale filter, and undoes all three on unpause. OnGUI draws a "Paused" caption,
 * and other scripts read PauseActive to skip their input.
 */
using UnityEngine;

public class PauseEffect : MonoBehaviour {

	private bool pauseActive;
	private GrayscaleEffect	pauseFilter;

	public GUISkin	pauseSkin;

	public bool		PauseActive { get { return pauseActive; } }

	void Start () {
		pauseFilter		= Camera.main.GetComponent ( typeof ( GrayscaleEffect ) ) as GrayscaleEffect;
	}
	
	/// <summary>
	/// Keeps the audio paused when the application is paused or resumed while the game pause is on.
	/// </summary>
	void OnApplicationPause ( bool pause ) {
		if ( pauseActive )
			AudioListener.pause = true;
	}
	
	void OnGUI () {
		if ( pauseActive ) {
			if ( pauseSkin )
				GUI.skin = pauseSkin;

			Rect titleRect	= new Rect ( 0.0f, 0.0f, Screen.width, Screen.height );

			GUILayout.BeginArea ( titleRect );
			var pos	= new Rect ( Screen.width / 2 - 190, Screen.height - 190, Screen.width, Screen.height );
			GUI.Label ( pos, "Paused", "Title" );
			var pos2	= new Rect ( Screen.width / 2 - 200, Screen.height - 200, Screen.width, Screen.height );
			GUI.Label ( pos2, "Paused");
			GUILayout.EndArea();
		}
	}

	void Update () {
		if ( Input.GetKeyDown( KeyCode.Escape ) ) {
			pauseActive	= !pauseActive;
		}
	
		// Acting only when timeScale disagrees with the flag stops these assignments from
		// repeating every frame.
		if ( pauseActive && Time.timeScale != 0.0f ) {
			Time.timeScale			= 0.0f;
			AudioListener.pause		= true;
			pauseFilter.enabled		= true;
		} else if ( !pauseActive && Time.timeScale == 0.0f) {
			Time.timeScale			= 1.0f;
			AudioListener.pause		= false;
			pauseFilter.enabled		= false;
		}
	}
}
