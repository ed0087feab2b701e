/*
 * Spawns floating text above the player. A running essence total appears when the total changes,
 * and "+Life" or "-Life" with a particle burst appears when PlayerController calls GainLife or
 * LoseLife. Each popup is instantiated from a prefab, parented here, lifted by yOffset and
 * zOffset, then scaled and shifted according to the main camera's CameraController mode. Every
 * spawn stores the current total in lastPoint, which is how Update tells a new total from one
 * already shown.
 */
using UnityEngine;

public class ScorePopup : MonoBehaviour {
	public PlayerController pRef;
	public GameObject textNumRef;
	public GameObject textLifeRef;
	public GameObject gainRef;
	public GameObject loseRef;
	
	Vector3 fpOffset = new Vector3(0, 1, 0);
	Vector3 fpScale = new Vector3(.2f, .2f, .2f);
	Vector3 viewOffset = new Vector3(0, 7, 0);
	Vector3 viewScale = new Vector3(1.5f, 1.5f, 1.5f);
	Vector3 defOffset = new Vector3(0, 2f, 0);

	public float yOffset = 2.0f;
	public float zOffset = 0.0f;

	private int lastPoint;

	public void Start() {
		// If the player's Start has not run yet this is -1. Update then sees a change, but a total
		// of zero fails both tests, so nothing shows until the first orb.
		lastPoint = pRef.GetEssenceSum();
	}
	public void Update() {
		int curPoint = pRef.GetEssenceSum();
		print ("A");
		// A total that isn't a multiple of OrbsPerLife always shows. A multiple shows only with
		// all spheres active, because when a sphere was restored, GainLife has already set
		// lastPoint to the new total.
		if(lastPoint != curPoint && curPoint % pRef.OrbsPerLife != 0) {
			SpawnPopUp();
		} else if(lastPoint != curPoint && curPoint != 0 && lastPoint != 0 &&
		       (curPoint % pRef.OrbsPerLife) == 0 && pRef.AreAllSpheresActive()) {
			SpawnPopUp();		
		}
	}
	
	public void SpawnPopUp() {
		print ("B");
		var popup = (GameObject)Instantiate (textNumRef, transform.position, Quaternion.identity);
		Transform tempTransform = popup.transform;
		tempTransform.rotation = transform.rotation;
		tempTransform.parent = this.transform;
		tempTransform.localPosition = new Vector3(tempTransform.localPosition.x,
		                                     tempTransform.localPosition.y + yOffset,
		                                     tempTransform.localPosition.z + zOffset);
		
		TextMesh textReference = popup.GetComponentInChildren<TextMesh>();
		textReference.text = "" + pRef.GetEssenceSum();
		
		// Mode 2 adds viewScale and viewOffset, mode 3 adds the smaller first-person values, and
		// any other mode adds only defOffset. Because the scale is added rather than multiplied, a
		// prefab scale of 1 becomes 2.5 in mode 2.
		if ( Camera.main.GetComponent < CameraController > ().GetMode () == 2 ) {
			tempTransform.transform.localScale += viewScale;
			tempTransform.transform.localPosition += viewOffset;
		}
		else if ( Camera.main.GetComponent < CameraController > ().GetMode () == 3 ) {
			tempTransform.transform.localScale += fpScale;
			tempTransform.transform.localPosition += fpOffset;
		}
		else {
			tempTransform.transform.localPosition += defOffset;
		}

		lastPoint = pRef.GetEssenceSum();
	}

	public void GainLife(Vector3 incPos) {
		print ("C");
		var popup = (GameObject)Instantiate (textLifeRef, transform.position, Quaternion.identity);
		Transform tempTransform = popup.transform;
		tempTransform.rotation = transform.rotation;
		tempTransform.parent = this.transform;
		tempTransform.localPosition = new Vector3(tempTransform.localPosition.x,
                                                  tempTransform.localPosition.y + yOffset,
                                                  tempTransform.localPosition.z + zOffset);
		
		TextMesh textReference = popup.GetComponentInChildren<TextMesh>();
		textReference.text = "+Life";
		// The particle burst starts at the sphere's position and drifts along z at the player's
		// speed minus 5.
		GameObject inc = (GameObject)Instantiate (gainRef, incPos, Quaternion.identity);
		ParticleEmitter emitter = inc.GetComponent < ParticleEmitter > ();
				
		emitter.worldVelocity = new Vector3 ( 0.0f, 0.0f, pRef.Speed - 5.0f );
		
		if ( Camera.main.GetComponent < CameraController > ().GetMode () == 2 ) {
			tempTransform.transform.localScale += viewScale;
			tempTransform.transform.localPosition += viewOffset;
		}
		else if ( Camera.main.GetComponent < CameraController > ().GetMode () == 3 ) {
			tempTransform.transform.localScale += fpScale;
			tempTransform.transform.localPosition += fpOffset;
		}
		else {
			tempTransform.transform.localPosition += defOffset;
		}

		lastPoint = pRef.GetEssenceSum();
	}
	
	/// <summary>
	/// Called for each hit that removes a sphere. It differs from GainLife only in the text and the
	/// particle prefab.
	/// </summary>
	public void LoseLife(Vector3 incPos) {
		var popup = (GameObject)Instantiate (textLifeRef, transform.position, Quaternion.identity);
		Transform tempTransform = popup.transform;
		tempTransform.rotation = transform.rotation;
		tempTransform.parent = this.transform;
		tempTransform.localPosition = new Vector3(tempTransform.localPosition.x,
		                                     tempTransform.localPosition.y + yOffset,
		                                     tempTransform.localPosition.z + zOffset);
		
		TextMesh textReference = popup.GetComponentInChildren<TextMesh>();
		textReference.text = "-Life";
		GameObject inc = (GameObject)Instantiate (loseRef, incPos, Quaternion.identity);
		ParticleEmitter emitter = inc.GetComponent < ParticleEmitter > ();
				
		emitter.worldVelocity = new Vector3 ( 0.0f, 0.0f, pRef.Speed - 5.0f );
		
		if ( Camera.main.GetComponent < CameraController > ().GetMode () == 2 ) {
			tempTransform.transform.localScale += viewScale;
			tempTransform.transform.localPosition += viewOffset;
		}
		else if ( Camera.main.GetComponent < CameraController > ().GetMode () == 3 ) {
			tempTransform.transform.localScale += fpScale;
			tempTransform.transform.localPosition += fpOffset;
		}
		else {
			tempTransform.transform.localPosition += defOffset;
		}

		lastPoint = pRef.GetEssenceSum();
	}
}
