/*
 * Runs a two-state countdown in FixedUpdate that switches a lightning particle renderer on and
 * off, and before each new off period moves a target and an emitter to fresh random local
 * positions, with the emitter partway along the line from the parent's origin to the target.
 */
using UnityEngine;

public class LightningManager : MonoBehaviour 
{
	private float timer;		// time until a new lightning is created

	public Transform lightningTarget;
	public ParticleRenderer lightningPR;
	public Transform lightningEmitter;

	public float posTMin = .5f;
	public float posTMax = 1f;
	public float posLMin = .4f;
	public float posLMax = .6f;
	public float timerBMin = 1f;		// min time between lightning calls
	public float timerBMax = 2f;		// max ^
	public float timerAMin = 1f;		// min time spent calling lightning
	public float timerAMax = 2f;		// max ^
	public float posLRate = .5f;			// determines where lightning fires
	int state;

	void Start ()
	{
		timer = Random.Range(timerBMin, timerBMax);
		CallLightning();
	}

	void FixedUpdate()
	{
		// State 0 is the off phase, timed from timerB, and state 1 the on phase, timed from
		// timerA; a phase ends when the countdown reaches zero or below.
		if(timer > 0)
			timer -= Time.deltaTime;

		else if(state == 0)
		{
			timer = Random.Range(timerAMin, timerAMax);
			state = 1;
			lightningPR.active = true;
		}
		else if(state == 1)
		{
			timer = Random.Range(timerBMin, timerBMax);
			state = 0;
			lightningPR.active = false;
			CallLightning();
		}
	}

	void CallLightning()
	{
		lightningTarget.localPosition = new Vector3(Random.Range(posTMin,posTMax) * getSign(),
													Random.Range(posTMin,posTMax) * getSign(),
													Random.Range(posTMin,posTMax) * getSign());
		// This overwrites posLRate, so its inspector value matters only until the first call; e.g.
		// a target at (0.8, -0.6, 0.5) with a rate of 0.5 puts the emitter at (0.4, -0.3, 0.25).
		posLRate = Random.Range(posLMin,posLMax);
		lightningEmitter.localPosition = new Vector3(lightningTarget.localPosition.x * posLRate,
													 lightningTarget.localPosition.y * posLRate,
													 lightningTarget.localPosition.z * posLRate);
	}

	int getSign()
	{
		// Integer Random.Range excludes its maximum, so a is 1 or 2, which gives -1 or 1 with
		// equal odds.
		int a = Random.Range(1,3);
		if(a == 1)
			a = -1;
		else
			a = 1;
		return a;
	}
}
