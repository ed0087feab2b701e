/*
 * Draws an immediate-mode menu in OnGUI and picks its screens from three flags: a main screen with
 * a title and three buttons, an about page and a credits page. Buttons flip the flags, so the next
 * OnGUI pass draws the other screen, while PLAY loads the scene named Proto instead.
 * ExecuteInEditMode makes the menu draw in the editor as well. Every rectangle is placed as an
 * offset from the screen centre, so the layout stays centred at any resolution, though fixed sizes
 * can run past the edges of small screens.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class MainMenuGUI : MonoBehaviour 
{
	public bool mainBool = true;
	public bool aboutBool = false;
	public bool creditsBool = false;
	public Texture backdrop;
	public GUISkin gSkin;
	
	void OnGUI () 
	{
		GUI.skin = gSkin;
		// The flags are checked one by one, so if the inspector sets more than one, several
		// screens are drawn over each other in this order.
		if(mainBool)
			MainMenu();
		if(aboutBool)
			AboutMenu();
		if(creditsBool)
			CreditsMenu();
	}
	
	void MainMenu()
	{
		// The title is drawn twice, 10 pixels apart on both axes, with the Title style and then
		// the skin's default label style; the later label is drawn over the first.
		Rect title = new Rect (Screen.width/2-375, Screen.height/2-240, 800, 600);
		GUI.Label(title, "FINAL SPARK", "Title");
		
		Rect titleBack = new Rect (Screen.width/2-385, Screen.height/2-250, 800, 600);
		GUI.Label(titleBack, "FINAL SPARK");
		
		Rect playButton = new Rect (Screen.width/2-75, Screen.height/2-100, 150, 75);
		if(GUI.Button(playButton, "PLAY")){
			mainBool = false;
			// Clearing mainBool before the load stops the menu from drawing its buttons for the
			// rest of this scene's frames.
			Application.LoadLevel("Proto");
		}
		
		Rect aboutButton = new Rect (Screen.width/2-250, Screen.height/2, 150, 75);
		if(GUI.Button(aboutButton, "ABOUT"))
		{
			mainBool = false;
			aboutBool = true;
		}
		
		Rect creditButton = new Rect (Screen.width/2+100, Screen.height/2, 150, 75);
		if(GUI.Button (creditButton, "CREDITS"))
		{
			mainBool = false;
			creditsBool = true;
		}
	}
	
	void AboutMenu()
	{	
		// The backdrop covers the whole screen, so the scene behind the page is hidden.
		Rect back = new Rect(0,0,Screen.width,Screen.height);
		GUI.DrawTexture(back, backdrop);
		// Each header is drawn twice, with the header1 and header2 styles 5 pixels apart, e.g.
		// About at centre -80/-245 and then at -85/-250.
		Rect aboutR = new Rect(Screen.width/2-80, Screen.height/2-245, 100,100);
		GUI.Label(aboutR, "About", "header1");
		
		Rect about = new Rect(Screen.width/2-85, Screen.height/2-250, 100,100);
		GUI.Label(about, "About", "header2");
		
		Rect controlsR = new Rect(Screen.width/2-108, Screen.height/2-70, 100,100);
		GUI.Label(controlsR, "Controls", "header1");
		
		Rect controls = new Rect(Screen.width/2-113, Screen.height/2-75, 100,100);
		GUI.Label(controls, "Controls", "header2");
		
		Rect textC = new Rect(Screen.width/2-260, Screen.height/2-120, 520,270);
		GUI.TextArea(textC, "You are the Final Spark to creating the world.\nYou must travel the realms of the four elements collecting\ntheir essences in order to create this new world\n\n\n\nUse the right and left arrow keys to move along the tunnel\nCollect essence spheres by running into them\nYou will lose health when you run into an obstacle\nGet a life back for every 25 essence spheres you collect\nPress 'Escape' to pause\nSupah secret keys: \nDo not hit 'D'\nTry out 'F'\n", "about");
		
		Rect main = new Rect(Screen.width/2-100, Screen.height/2+215, 200,75);
		// Going back clears only aboutBool and sets mainBool; creditsBool is left as it was.
		if(GUI.Button(main,"MAIN MENU"))
		{
			mainBool = true;
			aboutBool = false;
		}
	}
	
	void CreditsMenu()
	{
		Rect back = new Rect(0,0,Screen.width,Screen.height);
		GUI.DrawTexture(back, backdrop);
		Rect credsR = new Rect(Screen.width/2-95, Screen.height/2-270, 100,100);
		GUI.Label(credsR, "Credits", "header1");
		
		Rect creds = new Rect(Screen.width/2-100, Screen.height/2-275, 100,100);
		GUI.Label(creds, "Credits", "header2");
		
		Rect text = new Rect(Screen.width/2-200, Screen.height/2-130, 400,240);
		GUI.Label(text, "-Alex Morgan- \n Manager, Game Designer, Level Designer, Artist, Audio Designer\n\n-Sam Carter- \n Programmer, Playtester, Artist, Audio Designer\n\n-Chris Dale- \n Game Designer, Level Designer, Character Designer, Menu Designer/Programmer\n\n-Pat Ellis- \n Super Lead Programmer, Playtester\n\n-Special Thanks to Robin Hale for music-", "about");
		
		Rect main = new Rect(Screen.width/2-100, Screen.height/2+215, 200,75);
		// Like the about page, this clears only its own flag and turns the main screen back on.
		if(GUI.Button(main,"MAIN MENU"))
		{
			mainBool = true;
			creditsBool = false;
		}
	}
}
