/*
 * Each frame, reads the shared API object and rebuilds a debug string, which OnGUI draws as two
 * labels placed from the screen centre.
 */
using UnityEngine;

public class KongTest : MonoBehaviour
{ 
	public string debug;
	public KongAPI theAPI;
	public bool gettingLogin = false; 
	void Start()
	{
		theAPI = KongAPI.getAPI;
	}
	void Update()
	{
		if (theAPI.APILoaded)
		{
			// The string is cleared and rebuilt every frame, so text never piles up; until the API
			// loads, debug keeps its previous value.
			debug = "";
			if (theAPI.isGuest && !gettingLogin){
				debug += "Guest";
			}
			else{
				debug += "Name: ";
				debug += theAPI.userName;
				
				debug += "\nID: ";
				debug += theAPI.userID.ToString();
				
				debug += "\nAuth Token: ";
				debug += theAPI.game_auth_token;
			}
		}
	}
	void OnGUI() 
	{
		// Shifting right by one halves the size, e.g. 800 becomes 400.
		Rect labelRect = new Rect(Screen.width>>1, (Screen.height>>1)-150, 150, 50);
		GUI.Label(labelRect, 
		          "Kongregate User Info: ");
		Rect boxRect = new Rect (50, Screen.height>>1, 550, 150);
		GUI.Label(boxRect, debug);
	}
}
