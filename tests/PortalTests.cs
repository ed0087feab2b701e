/*
 * Tests the portal API singleton, its test screen and the kill screen. The PORTAL_USER variable,
 * read as "id|name|token", sets what user the page reports; the base constructor clears it. Log
 * captures Console.Error, where the scripts' page evals and calls show up. KillScreen fills the
 * static scores and loads that scene.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The portal API (KongAPI), its test screen and the kill screen on the page stand-in.</summary>
public class PortalTests : EngineTest {

	/// <summary>What the scripts logged, page evals and calls included, while the action ran.</summary>
	static string Log ( Action action ) {
		// The old writer is restored in finally, so a throwing action still leaves Console.Error
		// as it was for later tests.
		TextWriter err	= Console.Error;
		StringWriter log	= new StringWriter ();
		Console.SetError ( log );
		try {
			action ();
		}
		finally {
			Console.SetError ( err );
		}
		return log.ToString ();
	}

	static void KillScreen () {
		// Slots are water, air, earth, fire.
		ItemManager.score	= new[] { 1, 2, 3, 4 };
		Scenes.Register ();
		Engine.Scenes["KillScreen"] ();
	}

	[Fact]
	public void OffThePortalInitIsRetriedEveryTwoSecondsAndTheKillScreenSaysYourHighScores () {
		string log	= Log ( () => {
			KillScreen ();
			Frames ( 250 );
		} );
		// The kill screen's Start makes the API, whose Awake asks once; 5 s bring two retries.
		Assert.Equal ( 3, Regex.Matches ( log, "page eval: .*initAPI" ).Count );
		// 250 frames are 5 s; the first ask plus retries at 2 s and 4 s make three evals. With no
		// user the API never loads and no stats are submitted.
		Assert.False ( KongAPI.getAPI.APILoaded );
		Assert.Contains ( "label: Your High Score s", Engine.Drawn );
		Assert.DoesNotContain ( "page call: kongregate.stats", log );
		Assert.Empty ( Engine.Errors );
	}

	[Fact]
	public void AGuestIsAskedToSignInUntilTheSignInNamesAUser () {
		Environment.SetEnvironmentVariable ( "PORTAL_USER", "7|Guest|t" );
		KongAPI api	= KongAPI.getAPI;
		Frames ( 1 );
		Assert.True ( api.APILoaded && api.isGuest );

		bool ended	= false;
		// Wraps GetLogin so the test can see when it finishes.
		IEnumerator Login () {
			yield return api.StartCoroutine ( api.GetLogin () );
			ended	= true;
		}
		string log	= Log ( () => {
			api.StartCoroutine ( Login () );
			Frames ( 10 );
		} );
		Assert.Contains ( "page call: kongregate.services.showSignInBox()", log );
		// A guest gets the sign-in box, and the login keeps waiting through 10 frames.
		Assert.False ( ended );
		Assert.Equal ( "Guest", api.userName );

		Environment.SetEnvironmentVariable ( "PORTAL_USER", "9|Ann|tok" );
		api.StartCoroutine ( api.GetLogin () );
		Frames ( 3 );
		// Once the variable names a user, the first login finishes too and takes the user's id,
		// name and token.
		Assert.True ( ended );
		Assert.False ( api.isGuest );
		Assert.Equal ( ( 9, "Ann", "tok" ), ( api.userID, api.userName, api.game_auth_token ) );
	}

	[Fact]
	public void ANamedUserShowsOnKongTestAndTheKillScreenSubmitsEachStat () {
		Environment.SetEnvironmentVariable ( "PORTAL_USER", "9|Ann|tok" );
		PlayerController.DistanceTraveled	= 120.7f;
		PlayerController.TotalTime	= 33;
		Make ( "Test", typeof ( KongTest ) ).active = true;
		string log	= Log ( () => {
			KillScreen ();
			Frames ( 3 );
		} );
		Assert.Contains ( "label: Name: Ann\nID: 9\nAuth Token: tok", Engine.Drawn );
		Assert.Contains ( "label: Ann High Scores", Engine.Drawn );
		// Score slots are water, air, earth, fire: 1, 2, 3, 4.
		foreach ( string stat in new[] { "Total Score, 10", "Earth Score, 3", "Wind Score, 2", "Fire Score, 4", "Water Score, 1", "Distance Traveled, 120", "Total Time, 33" } )
			Assert.Contains ( "page call: kongregate.stats.submit(" + stat + ")", log );
		Assert.Empty ( Engine.Errors );
	}
}
