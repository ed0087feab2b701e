using UnityEngine;
using System.Collections;
public class KongAPI : MonoBehaviour {
	private const bool isKongregate = true; 
	public bool APILoaded = false; 
	string KongregateUserInfo = "";
	public string userName = "";
	public string game_auth_token = "";
	public bool isGuest; 
	public int userID;
	float timer; 
	private static KongAPI _instance; 

	//KongAPI is a modifed singleton class; if there is no instance, creates a game object containing
	// the script. If there is an instance but it is either another
	//version of the object or another instance, kills the object and leaves the old one alone.
	public static KongAPI getAPI {
		get
		{
			if (_instance == null)
			{
				// The name must match 'kongregateAPIManager' in the initAPI call, because the page
				// sends its callbacks to the object with that name.
				GameObject go = new GameObject("kongregateAPIManager", typeof(KongAPI));
				go.hideFlags = HideFlags.DontSave;
				_instance = go.GetComponent<KongAPI>();
			}
			return _instance;
		}
	}

	public void Awake()
	{
		if (_instance && this != _instance)
		{
			Destroy(this);
		}
		else
		{
			if(isKongregate)
				Application.ExternalEval("if(typeof(kongregateUnitySupport) != undefined){kongregateUnitySupport.initAPI('kongregateAPIManager', 'OnKongregateAPILoaded');}");
		}
	}

	//Safeguard keeps edge case bugs from  hanging the loading.
	public void Update () {
		if(!APILoaded)
			timer += Time.deltaTime;
		// Init is retried every 2 seconds until OnKongregateAPILoaded arrives. Subtracting 2
		// instead of zeroing keeps the leftover time.
		if(!APILoaded && timer >= 2){
			timer -= 2;
			if(isKongregate)
				Application.ExternalEval("if(typeof(kongregateUnitySupport) != undefined){kongregateUnitySupport.initAPI('kongregateAPIManager', 'OnKongregateAPILoaded');}");
		}

	}
	
	/// <summary>
	/// userInfo is split on '|' into id, name and token. The id must parse as an int or
	/// Convert.ToInt32 throws.
	/// </summary>
	public void OnKongregateAPILoaded(string userInfo) {
		APILoaded = true;
		KongregateUserInfo = userInfo;
		string[] userInfoArray = KongregateUserInfo.Split("|"[0]); 
		userID = System.Convert.ToInt32(userInfoArray[0]);
		userName = userInfoArray[1];
		game_auth_token = userInfoArray[2];
		CheckIfGuest(); 
	}

	void CheckIfGuest()
	{
		if(userName == "Guest"){
			isGuest = true; 
		} else {
			isGuest = false; 
		}
	}

	public void SubmitStatistic(string name, int value) 
	{
		
		// Stats sent before the API loads are dropped, not queued.
		if(APILoaded)
		{
			// If the API is loaded, then just submit the stat
			Application.ExternalCall("kongregate.stats.submit", name, value); 
		} 
	}

	//Stop the user from hanging the game by closing the toolbar but not logging in.
	public IEnumerator GetLogin(){

		if(isKongregate){
			if(isGuest){
				Application.ExternalCall("kongregate.services.showSignInBox"); 
				// One frame per check; only OnKongregateUserSignedIn changing userName from
				// "Guest" ends this loop.
				do{
					CheckIfGuest(); 
					yield return 0; 
				}while(isGuest); 
			}
		}
	}

	public void OnKongregateUserSignedIn(string userInfo) 
	{
		KongregateUserInfo = userInfo;
		string[] userInfoArray = KongregateUserInfo.Split("|"[0]); 
		userID = System.Convert.ToInt32(userInfoArray[0]);
		userName = userInfoArray[1];
		game_auth_token = userInfoArray[2];
	}


}
