/*
 * Removes an object once the player has passed it. Each physics step it waits until
 * TunnelController._Player comes within 20 units, then destroys the object as soon as the distance
 * grows past 20 again.
 */
using UnityEngine;

public class SimpleObject : MonoBehaviour {

	private bool		_nearPlayer;
	private float		_zPos;

	private float		_testDistance = 20.0f;

	// Use this for initialization
	void Start() {
		_zPos		= transform.position.z;
	}

	// Update is called once per frame
	void FixedUpdate() {
		if ( !_nearPlayer ) {
			if ( Vector3.Distance ( transform.position, TunnelController._Player.transform.position ) < _testDistance ) {
				_nearPlayer = true;
			}
		}
		else {
			if ( Vector3.Distance ( transform.position, TunnelController._Player.transform.position ) > _testDistance ) {
				Destroy ( gameObject );
				Destroy ( this );
			}
		}
	}
}
