using UnityEngine;
using System.Collections.Generic;

public partial class RockSpawner : MonoBehaviour {

	void Start ()
	{
		spawnArray = new List<Rigidbody>();
		for (int i = 0; i < spawnNum; i++) {
			Spawn();
			// The starting batch also takes the starting flags, on top of the spawn ones.
			Rigidbody rb = spawnArray[spawnArray.Count - 1];
			if (randOffStart)
				rb.transform.rotation = Quaternion.Euler(Random.value * 360, Random.value * 360, Random.value * 360);
			if (randForceStart)
				rb.AddForce(Vector3.Scale(rForce, new Vector3(Random.value, Random.value, Random.value)));
		}
	}

	/// <summary>
	/// Makes one rigidbody from spawnGO around spawnLoc, pushes it by rForce and by an explosion
	/// at eLoc, and adds it to spawnArray.
	/// </summary>
	void Spawn ()
	{
		Vector3 pos = spawnLoc.position + new Vector3(Random.Range(spawnRangeX.rMin, spawnRangeX.rMax), 0, Random.Range(spawnRangeZ.rMin, spawnRangeZ.rMax));
		Quaternion rot = spawnLoc.rotation;
		if (randOffSpawn)
			rot = Quaternion.Euler(Random.value * 360, Random.value * 360, Random.value * 360);

		Rigidbody rb = (Instantiate(spawnGO, pos, rot) as GameObject).GetComponent<Rigidbody>();

		Vector3 force = rForce;
		if (randForceSpawn)
			force = Vector3.Scale(rForce, new Vector3(Random.value, Random.value, Random.value));
		rb.AddForce(force);

		eForce = Random.Range(eForceR.rMin, eForceR.rMax);
		rb.AddExplosionForce(eForce, eLoc.position + eOffset, eRad, upMod);

		spawnArray.Add(rb);
	}
}
