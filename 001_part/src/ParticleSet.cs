/*
 * Once at start, sets particle force along local down scaled by fAmount.
 */
using UnityEngine;

public class ParticleSet : MonoBehaviour {
	//particle stuff
	public ParticleAnimator paRef;
	public float fAmount = -1.5f;
	
	void Start () 
	{
		paRef.force = transform.TransformDirection(0, -1, 0) * fAmount;
	}
}
