using UnityEngine;

public class EssenceManager : MonoBehaviour {
	private static float health;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	/// <summary>
	/// The amount parameter is ignored, so each call changes health by exactly one.
	/// </summary>
	public static void AddHealth(float amount)
	{
		health++;
	}
	public static void SubHealth(float amount)
	{
		health--;
	}
	
	public static float GetHealth()
	{
		return health;
	}
}
