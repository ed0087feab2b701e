using UnityEngine;

public class CameraShake : MonoBehaviour {

    public Transform toNoise;
    public Vector3 shakeRange;
    Vector3 savePos;
    Vector3 resetPos;
    public float shakeTime;
    public float shakeRate;
    public float shakeTimer;
    bool shaking;

    // Use this for initialization
    void Start()
    {
        // These are overwritten by StartShake before each shake.
        savePos = toNoise.localPosition;
        resetPos = toNoise.localPosition;
        shaking = true;
    }


    Perlin Noise;
	// Update is called once per frame
	void Update () {
        if (Noise == null)
			Noise = new Perlin();
        // shakeTimer starts at 0 and the check uses >=, so shaking runs for one frame on start
        // even without StartShake being called; Start sets shaking, so that frame is reset.
        if (shakeTimer >= 0)
        {
            shakeTimer -= Time.deltaTime;

            // Smooth noise is scaled by a random amount up to shakeRange on each axis, then added
            // to the position saved at the start of the shake.
            Vector3 pos = savePos + Vector3.Scale(SmoothRandom.GetVector3(shakeRate),
                new Vector3(
                Random.Range(-shakeRange.x, shakeRange.x),
                Random.Range(-shakeRange.y, shakeRange.y),
                Random.Range(-shakeRange.z, shakeRange.z)));

            // Depth is held fixed so the shake only moves the view sideways and up or down.
            pos.z = resetPos.z;

            toNoise.localPosition = pos;
        }
        else
        {
            // The shaking flag ensures the position is reset once, when the shake ends, rather
            // than every frame.
            if (shaking)
            {
                toNoise.localPosition = resetPos;
                shaking = false;
            }
        }
	}
    public void StartShake()
    {
        resetPos = toNoise.localPosition;
        savePos = toNoise.localPosition;
        shakeTimer = shakeTime;
        shaking = true;
    }
}
