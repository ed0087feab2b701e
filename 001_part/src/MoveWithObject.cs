using UnityEngine;

public class MoveWithObject : MonoBehaviour {

    public Transform toTrack;
    public Transform toMove;
    public TunnelController _tunnel;
    
	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update () {
        if(toTrack == null)
        {
            // Looked up lazily, so a Player that appears after Start is still found. This throws
            // if nothing is tagged Player.
            toTrack = GameObject.FindWithTag("Player").GetComponent<Transform>();
        }

        // Only z follows the target; x and y stay pinned at 0.
        Vector3 newPos = new Vector3(0, 0, toTrack.position.z);
        toMove.position = newPos; 
	}
}
