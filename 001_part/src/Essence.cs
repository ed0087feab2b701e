/*
 * Marks a collectible that removes itself once it is more than 30 units behind the player on z.
 * Start switches off any attached Light and caches its range.
 */
using UnityEngine;

public class Essence : MonoBehaviour {

	Transform trans;
	Light myLight;
	static float _playerPos;
	float _baseLightRange;
	bool DEAD;
    bool SILENT;
    public int pointValue = 1;
	private static bool PPOSSET;  //PlayerPositionSET

    private bool BURST = true;

	// Use this for initialization
	void Start () {
		trans = transform;
		myLight = GetComponent<Light>();
		if(myLight!=null)
		{
			_baseLightRange = myLight.range;
			myLight.intensity=0;
			myLight.enabled=false;
		}
	}
	
	void FixedUpdate()
	{
		Vector3 pos = trans.position;
			if (pos.z < TunnelController._Player.transform.position.z -30)
               {
                    SILENT = true;
                    DEAD = true;
                    Kill();
               }
	}
	
	void LateUpdate()
	{
		PPOSSET = false;
	}
	
	/// <summary>
	/// The renderer is hidden first because Destroy only takes effect at the end of the frame.
	/// </summary>
	public void Kill()
	{
		DEAD = true;
		renderer.enabled = false;
		Destroy(gameObject);
	}

}
