using UnityEngine;

/// <summary>
/// Destroys its object once timerNum seconds of scaled time have passed, so it also waits while the
/// game is paused.
/// </summary>
public class TimedDelete : MonoBehaviour {

	public float timerNum = 2.0f;
	
	// Update is called once per frame
	void Update () {
		if(timerNum > 0) {
			timerNum -= Time.deltaTime;
		}
		else {
			Destroy(this.gameObject);
		}
	}
}
