using UnityEngine;
using System.Collections.Generic;

public partial class RockSpawner : MonoBehaviour {

    [System.Serializable]
    public class RangeSet
    {
        public float rMin;
        public float rMax;
    }

    public RangeSet spawnRangeX;
    public RangeSet spawnRangeZ;
    public RangeSet eForceR;
	public RangeSet timerR;


	public bool randOffStart;   //Random starting rotation, X Y Z
	public bool randOffSpawn; //Random spawn rotation, X Y Z
	public bool randForceStart; //Random starting force, available to all axis depending on  rForce multipliers
	public bool randForceSpawn; //Random spawn force, available to all axis depending on rForce multipliers
    public bool timerSpawn;
    public float eRad;          //Radius for which explosions will effect rigidbodies
    public float rForceDown; //Force which constantly applies downwards
	public Transform spawnLoc;  //Spawn location
	public int spawnNum;        //Amount of rigidbodies spawned every spawn
	public Transform eLoc; //Explosion location
	public GameObject spawnGO;  //What rigidbody spawns
	public Vector3 rForce;    //Constant Starting Force
    public Vector3 eOffset;
    public float upMod;

	private float eForce;
    private float timer;
	private List<Rigidbody> spawnArray;

    void Update()
    {
        // Spawning only runs while timerSpawn is set; otherwise Update does nothing.
        if (timerSpawn)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                // When the countdown reaches zero, a batch of spawnNum spawns happens in one
                // frame, then a new delay is drawn from timerR.
                for (int i = 0; i < spawnNum; i++)
                {
                    Spawn();
                }
                // Random.Range with floats includes both ends, so rMin equal to rMax gives a fixed
                // interval.
                timer = Random.Range(timerR.rMin, timerR.rMax);
            }
        }
        
    }
	void FixedUpdate ()
	{
		// spawnArray is expected to be assigned before the first physics step.
		for (int i = 0; i < spawnArray.Count; i++) {
			if(spawnArray[i] == null){
				// Removing at i shifts the next entry into slot i, and that entry is then skipped
				// until the next FixedUpdate.
				spawnArray.RemoveAt(i);
			} else {
				// A constant push along this spawner's local down direction, scaled by rForceDown
				// and applied every physics step.
				spawnArray[i].AddForce(transform.TransformDirection(0,-1,0)*rForceDown);
			}
		}
	}

	void OnGUI(){
	}
}
