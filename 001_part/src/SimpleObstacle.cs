using UnityEngine;

/// <summary>
/// Stores the player link but does nothing with it each physics step.
/// </summary>
public class SimpleObstacle : MonoBehaviour {

	private bool			_nearPlayer;
	private PlayerController _Player;
	private float			_zPos;

	private float			_testDistance = 20.0f;

	// Use this for initialization
	void Start () {
		_zPos		= transform.position.z;
	}

	// Update is called once per frame
	void FixedUpdate () {
		if ( _Player != null ) {
		}
	}

	public void SetPlayerLink ( GameObject obj ) {
		_Player		= obj.GetComponent < PlayerController > ();
	}
}
