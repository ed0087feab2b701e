/*
 * Shows the end-of-run screen. Start copies the per-element counts from ItemManager.score and
 * schedules one essence prefab spawn per collected item. OnGUI then redraws the backdrop, the
 * per-element and total counts, the top five stored scores and a menu button on each call. Stored
 * scores come from a DataManager on the same GameObject, and theAPI decides the high-score heading
 * and whether statistics are submitted.
 */
using UnityEngine;
using System.Collections.Generic;

public class KillScreenGUI : MonoBehaviour {

	public GUISkin gSkin;

	public int earthTotal;
	public int windTotal;
	public int fireTotal;
	public int waterTotal;

	string scoreData;
    List<KeyValuePair<string, int>> scoreList;
	int total;
	int[] scores;
	DataManager dtm;
	public GameObject earthEssence;
	public GameObject windEssence;
	public GameObject fireEssence;
	public GameObject waterEssence;
	public Texture backdrop;

	public KongAPI theAPI;
	private bool isConnected;

	string totalScore = "Total Score";
	string earthScore = "Earth Score";
	string windScore = "Wind Score";
	string fireScore = "Fire Score";
	string waterScore = "Water Score";

	string distanceTraveled = "Distance Traveled";
    /// <summary>
    /// These field initializers read PlayerController's static values once, when this component is
    /// constructed, so later changes to them are not picked up.
    /// </summary>
    public int distanceTotal = (int) PlayerController.DistanceTraveled;

    string totalTime = "Total Time";
    public int timeNumber = (int) PlayerController.TotalTime;
	bool guest = true;

	void OnGUI () 
	{
		// Connection and guest state are re-read on every OnGUI call, so the heading can change
		// while the screen is shown.
		isConnected = theAPI.APILoaded;
		guest = theAPI.isGuest;

		Rect backdropRect = new Rect(0,0,Screen.width,Screen.height);
		GUI.DrawTexture(backdropRect, backdrop);

		////HIGH SCORE stuff //////////

		scoreData = "";
		// The list is rebuilt from PlayerPrefs on each call and arrives sorted highest first, so
		// the first five entries are the top five. Only the values are printed, for example "---
		// 50 ---".
		scoreList = dtm.buildScoreList();
		int count =0;
        for (int i = 0; i < scoreList.Count; i++) 
        {
            if (count == 5)
                break;
			
            scoreData +="--- " + scoreList[i].Value + " ---\n";

            count++;
        }

		//////////////////////////////
		////////// Score stuff ///////

		total = earthTotal + windTotal + fireTotal + waterTotal;

		GUI.skin = gSkin;

		// Each heading is drawn twice, in styles header1 and header2, with the second copy shifted
		// 5 pixels left and up.
		Rect headRect = new Rect(Screen.width/2 - 300 , Screen.height/2 - 265, 100, 100);
		GUI.Label (headRect ,"Total Essence Collected", "header1");

		Rect headRect2 = new Rect(Screen.width/2 - 305 , Screen.height/2 - 270, 100, 100);
		GUI.Label(headRect2, "Total Essence Collected", "header2");

		if (!isConnected)
		{
			Rect headRect3 = new Rect(Screen.width/2 - 225 , Screen.height/2 - 45, 100, 100);
			GUI.Label(headRect3, "Your High Score s", "header1");

			Rect headRect4 = new Rect(Screen.width/2 - 230 , Screen.height/2 - 50, 100, 100);
			GUI.Label(headRect4, "Your High Score s", "header2");
		}
		else if(guest)
		{
			Rect headRect3 = new Rect(Screen.width/2 - 225 , Screen.height/2 - 45, 100, 100);
			GUI.Label(headRect3, "Your High Scores", "header1");

			Rect headRect4 = new Rect(Screen.width/2 - 230 , Screen.height/2 - 50, 100, 100);
			GUI.Label(headRect4, "Your High Scores", "header2");
		}
		else
		{
			Rect headRect3 = new Rect(Screen.width/2 - 225 , Screen.height/2 - 45, 100, 100);
			GUI.Label(headRect3, theAPI.userName + " High Scores", "header1");

			Rect headRect4 = new Rect(Screen.width/2 - 230 , Screen.height/2 - 50, 100, 100);
			GUI.Label(headRect4, theAPI.userName +  " High Scores", "header2");
		}

		Rect scoreRect = new Rect(Screen.width/2 - 50, Screen.height/2 - 220,  100, 50);
		GUI.Label(scoreRect, "EARTH      WIND      FIRE      WATER", "text");
		
		// The four count labels sit at fixed x offsets of -145, -50, +35 and +130 from screen
		// centre, under the column titles.
		Rect EarthRect = new Rect(Screen.width/2 - 145, Screen.height/2 -165,  10, 10);
		GUI.Label(EarthRect, "- "+earthTotal+" -", "text");
		
		Rect WindRect = new Rect(Screen.width/2 - 50, Screen.height/2 -165,  10, 10);
		GUI.Label(WindRect, "- "+windTotal+" -", "text");
		
		Rect FireRect = new Rect(Screen.width/2 + 35, Screen.height/2 -165,  10, 10);
		GUI.Label(FireRect, "- "+fireTotal+" -", "text");
		
		Rect WaterRect = new Rect(Screen.width/2 + 130, Screen.height/2 -165,  10, 10);
		GUI.Label(WaterRect, "- "+waterTotal+" -", "text");
		
		Rect totalRect = new Rect(Screen.width/2 - 5, Screen.height/2 -100,  10, 10);
		GUI.Label(totalRect, "--- TOTAL - " + total + " ---", "text");

		// Statistics are submitted only while theAPI reports loaded, and then again on every OnGUI
		// call.
		if (isConnected) {
			theAPI.SubmitStatistic (totalScore, total);
			theAPI.SubmitStatistic (earthScore, earthTotal);
			theAPI.SubmitStatistic (windScore, windTotal);
			theAPI.SubmitStatistic (fireScore, fireTotal);
			theAPI.SubmitStatistic (waterScore, waterTotal);

			theAPI.SubmitStatistic(distanceTraveled, distanceTotal);

			theAPI.SubmitStatistic(totalTime, timeNumber);
		}
		
		Rect highScoreRect = new Rect(Screen.width/2 - 50, Screen.height/2 +100,  100, 50);
		GUI.Label(highScoreRect, scoreData,"text");
		
		Rect reloadRect = new Rect(Screen.width/2 - 100, Screen.height/2 +215,  200, 75);
		// GUI.Button returns true on the call that handles the click, which loads the MainMenu
		// scene.
		if(GUI.Button(reloadRect, "MAIN MENU"))
		{
			Application.LoadLevel("MainMenu");
		}

	}

	/// <summary>
	/// Each display method spawns one prefab in its own column at y = -3.5, with x of -3, -1, 1 or
	/// 3.
	/// </summary>
	void displayEarth(){
		Instantiate(earthEssence, new Vector3(-3,-3.5F,0), Quaternion.identity);
	}
	void displayWind(){
		Instantiate(windEssence, new Vector3(-1,-3.5F,0), Quaternion.identity);
	}
	void displayFire(){
		Instantiate(fireEssence, new Vector3(1,-3.5F,0), Quaternion.identity);
	}
	void displayWater(){
		Instantiate(waterEssence, new Vector3(3,-3.5F,0), Quaternion.identity);
	}

	void Start () 
	{
		theAPI = KongAPI.getAPI;

		dtm = GetComponent<DataManager> ();

		// ItemManager.score is a static array filled by incrementElement, so it holds the counts
		// from the most recently constructed ItemManager.
		scores = ItemManager.score;

		// Essence is counted at zone - 1, so the index order is water, air, earth, fire; wind reads
		// the air slot.
		waterTotal = scores [0];
		earthTotal = scores [2];
		windTotal = scores [1];
		fireTotal = scores [3];
		
		// Each loop schedules one spawn per collected item, half a second apart; with earthTotal
		// at 3, displayEarth runs at 0, 0.5 and 1.0 seconds. All four columns start together.
		for (int i = 0; i < earthTotal; i++) {
			Invoke ("displayEarth",i*.5f);
		}

		
		for (int i = 0; i < windTotal; i++) {
			Invoke ("displayWind",i*.5f);
		}

		
		for (int i = 0; i < fireTotal; i++) {
			Invoke ("displayFire",i*.5f);
		}
		
		for (int i = 0; i < waterTotal; i++) {
			Invoke ("displayWater",i*.5f);
		}
	}

}
