using System;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in: loads "MainMenu", then takes one command a line from
/// standard input (frames N, hold KEY, release KEY, click TEXT, screen) until the input ends or
/// the game quits.
/// </summary>
public static class Program {

	public static void Main () {
		Scenes.Register ();
		Engine.Scenes["MainMenu"] ();
		string line;
		while ( !Engine.Quit && ( line = Console.ReadLine () ) != null ) {
			string[] words	= line.Trim ().Split ( new char[] { ' ' }, 2 );
			string arg	= words.Length > 1 ? words[1] : "";
			int count;
			if ( words[0] == "frames" && int.TryParse ( arg, out count ) ) {
				for ( int i = 0; i < count && !Engine.Quit; i++ )
					Engine.Frame ();
			}
			else if ( words[0] == "hold" )
				Engine.Hold ( arg );
			else if ( words[0] == "release" )
				Engine.Release ( arg );
			else if ( words[0] == "click" )
				Engine.Click ( arg );
			else if ( words[0] == "screen" )
				Screen ();
			else if ( words[0] != "" )
				Console.WriteLine ( "unknown command: " + line );
		}
	}

	/// <summary>What the last frame drew, then each 3D text alive.</summary>
	static void Screen () {
		Console.WriteLine ( "-- screen --" );
		foreach ( string drawn in Engine.Drawn )
			Console.WriteLine ( drawn );
		foreach ( TextMesh text in UnityEngine.Object.FindObjectsOfType ( typeof ( TextMesh ) ) )
			Console.WriteLine ( "3D text: " + text.text );
	}
}
