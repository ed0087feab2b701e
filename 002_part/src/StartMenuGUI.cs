/*
 * Draws the start menu with immediate-mode GUI on each OnGUI call. Three flags switch between the
 * main menu, an about panel and a credits panel, and PLAY loads the scene named Proto.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class StartMenuGUI : MonoBehaviour
{
    public GUISkin gSkin;

    public Texture2D backdrop;

    public bool menuBool;

    public bool aboutBool;

    public bool creditsBool;

    public StartMenuGUI()
    {
        this.menuBool = true;
        this.aboutBool = false;
        this.creditsBool = false;
    }

    public void OnGUI()
    {
        // Without a skin the default one stays and a message is logged on every OnGUI call, which
        // can come several times per frame.
        if (this.gSkin)
        {
            GUI.skin = this.gSkin;
        }
        else
        {
            Debug.Log("StartMenuGUI: GUI Skin object missing!");
        }
        GUIStyle backdropStyle = new GUIStyle();
        backdropStyle.normal.background = this.backdrop;
        // Each button clears menuBool and sets one other flag. Because the about and credits
        // checks come after this block, the new panel is drawn in the same OnGUI pass as the
        // click.
        if (this.menuBool)
        {
            // Rectangles are placed from the screen centre: a 150-wide button at width/2 - 75 is
            // centred horizontally.
            GUI.Label(new Rect(Screen.width / 2 - 385, Screen.height / 2 - 250, 800f, 600f), "FINAL SPARK");
            if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 - 100, 150f, 75f), "PLAY"))
            {
                this.menuBool = false;
                Application.LoadLevel("Proto");
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 250, Screen.height / 2, 150f, 75f), "ABOUT"))
            {
                this.menuBool = false;
                this.aboutBool = true;
            }
            if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2, 150f, 75f), "CREDITS"))
            {
                this.menuBool = false;
                this.creditsBool = true;
            }
            // QUIT is shown everywhere except the OS X and Windows web players.
            bool isWebPlayer = Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer;
            if (!isWebPlayer)
            {
                if (GUI.Button(new Rect(Screen.width / 2 - 75, Screen.height / 2 + 150, 150f, 75f), "QUIT"))
                {
                    Application.Quit();
                }
            }
        }
        if (this.aboutBool)
        {
            GUI.TextArea(new Rect(Screen.width / 2 - 260, Screen.height / 2 - 175, 520f, 270f), "ABOUT\n\n" + "You are the Final Spark to creating the world.\n" + "You must travel the realms of the four elements collecting\n" + "their essences in order to create this new world\n\n" + "CONTROLS \n\n" + "Use the right and left arrow keys to move along the tunnel\n" + "Collect essence spheres by running into them\n" + "You will lose health when you run into an obstacle\n" + "Supah secret keys: \nDo not hit 'D'\nTry out 'F'\n");
            // Each return button sets menuBool again and clears its own panel's flag.
            if (GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height / 2 + 100, 400f, 75f), "RETURN TO MAIN MENU"))
            {
                this.menuBool = true;
                this.aboutBool = false;
            }
        }
        if (this.creditsBool)
        {
            GUI.TextArea(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 150, 400f, 240f), "Credits \n\n" + "Alex Sample \n Manager, Game Designer, Level Designer, Artist, Audio Designer\n\n" + "Sam Example \n Programmer, Playtester, Artist, Audio Designer\n\n" + "Robin Demo \n Game Designer, Level Designer, Character Designer, Menu Designer/Programmer\n\n" + "Casey Tester \n Super Lead Programmer, Playtester\n\n\n" + "Special Thanks to Jamie Placeholder for music.");
            if (GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height / 2 + 100, 400f, 75f), "RETURN TO MAIN MENU"))
            {
                this.menuBool = true;
                this.creditsBool = false;
            }
        }
    }
}
