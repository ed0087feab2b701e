/*
 * Half the time, toFlip (or this object's own transform if toFlip is unset) turns 180 degrees
 * about Y.
 */
using UnityEngine;

public class RandomFlip : MonoBehaviour {

	public Transform toFlip;

	// Use this for initialization
	void Start () {
		int RandomInt=Random.Range(0,2);

		if(!toFlip) {
			toFlip=gameObject.transform;
		}

		if(RandomInt==1) {
			toFlip.Rotate (0,180,0);
		}
	}
}
