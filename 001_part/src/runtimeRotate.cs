using UnityEngine;

public class runtimeRotate : MonoBehaviour {
	
	public Vector3 rotVec;
	public float rotateRate;
	public Transform rotateGO;

	// Use this for initialization
	void Start () {

		if (rotateGO == null) {
			rotateGO = gameObject.transform;
		}

	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Degrees per second about rotVec; in FixedUpdate deltaTime is the fixed step.
		rotateGO.Rotate(rotVec, rotateRate * Time.deltaTime);
	}
}
