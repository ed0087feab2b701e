/*
 * Keeps a moving run of tunnel segments around this object. Start lays down ten zones, each made
 * of _numSegments copies of one element's tunnel prefab plus one gate prefab. Update waits until
 * the object has moved more than one zone length since the last rebuild, then destroys the oldest
 * zone's gate and segments and adds a new zone at the far end. _tunnel and _gates stay in step,
 * with _numSegments segments for each gate.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuGenerator : MonoBehaviour 
{
	private float _segLength = 30.0f;
	public int _numSegments = 3;
	private float _progress;
	
	public GameObject WaterTunnel; 
	public GameObject AirTunnel; 
	public GameObject EarthTunnel; 
	public GameObject FireTunnel; 
	private List<GameObject> _tunnel; 

	public GameObject StarGate;
	private List<GameObject> _gates; 
	
	private int _zone; 
	private Vector3 _spawnPos = Vector3.zero;

	void Awake ()
	{
	}

	// Use this for initialization
	void Start () 
	{
		_tunnel = new List<GameObject>();	
		_gates = new List<GameObject>(); 
		// With 3 segments of 30 units, spawning starts 540 units back, six zones behind this
		// object, so zones exist behind it as well as ahead.
		_spawnPos = transform.position + new Vector3(0.0f,0.0f,-6*_numSegments*_segLength); 

		for(int i = 0; i < 10; i ++){ 
			DetermineNextZone();
			CreateZone(); 
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// By default one zone is 90 units long; _progress starts at 0, so the first rebuild waits
		// until z passes 90.
		if((transform.position.z - _progress) > (_segLength*_numSegments)){ //when do we generate? 
			_progress = transform.position.z; 
				
			Destroy(_gates[0]); 

			for(int i = 0; i < _numSegments; i ++){ 
				Destroy(_tunnel [i]);
			}
			_gates.RemoveAt(0); 
			_tunnel.RemoveRange(0, _numSegments); 
			DetermineNextZone();
			CreateZone(); 
		}
	}
	
	void CreateZone()
	{ 
		Vector3 rot = new Vector3(90.0f, 0, 0);
		
		for(int i = 0; i < _numSegments; i ++){ 
			GameObject temp; 
			switch(_zone){
			case 1: 
				temp = Instantiate(WaterTunnel, _spawnPos, Quaternion.identity) as GameObject; 
				break;
			case 2: 
				temp = Instantiate(AirTunnel, _spawnPos, Quaternion.identity) as GameObject; 
				break;
			case 3:
				temp = Instantiate(EarthTunnel, _spawnPos, Quaternion.identity) as GameObject; 
				break;
			default: 
				temp = Instantiate(FireTunnel, _spawnPos, Quaternion.identity) as GameObject; 
				break;
			}
			temp.transform.eulerAngles = rot;
			_tunnel.Add(temp);
			_spawnPos.z += _segLength; 
		}
		// The gate goes 10 units down and half a segment back from the next spawn point, which is
		// the middle of this zone's last segment.
		_gates.Add(Instantiate(StarGate, _spawnPos-new Vector3(0, 10, (_segLength)/2), Quaternion.identity) as GameObject); 
	}

	void DetermineNextZone()
	{ 
		int nextZone = _zone; 
		float rng = 0.0f;
		
		// This loops until the draw differs from the current zone, so two neighbouring zones never
		// share an element; with nothingPercentage at 0, each of zones 1 to 4 covers a quarter of
		// the draws.
		while(nextZone == _zone){ 
			rng = Random.value; 
			float nothingPercentage = 0.0f; 
			
			if(rng < nothingPercentage){ 
				nextZone = -1; 
			}
			else if(rng < nothingPercentage+(1.0f-nothingPercentage)*1.0f/4.0f){ 
				nextZone = 1;
			}
			else if(rng < nothingPercentage+(1.0f-nothingPercentage)*2.0f/4.0f){ 
				nextZone = 2; 
			}
			else if(rng < nothingPercentage + (1.0f-nothingPercentage)*3.0f/4.0f){ 
				nextZone = 3;
			}
			else{ 
				nextZone = 4; 
			}
		}
		_zone = nextZone; 
		
	}
	
}
