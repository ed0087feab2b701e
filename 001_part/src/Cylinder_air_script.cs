using UnityEngine;

public class Cylinder_air_script : MonoBehaviour {

   
	// Use this for initialization
	void Start () {
	}
	
    /// <summary>
    /// Holds inspector references only and has no behaviour of its own.
    /// </summary>
    public GameObject _airSprite;
    TunnelController _tunnel;

	void Awake()
	{
	}

	// Update is called once per frame
	void Update () {
	}
}
