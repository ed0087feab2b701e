/*
 * Plays the start's own scenes through Scenes.Register and checks what players and screens see.
 * Run loads the run scene and waits until the player moves. Ahead drops a sphere collider on a
 * given layer 2 units in front of the player, so the next frame's contact acts like a gate (10),
 * an obstacle (11) or an essence (12). The other helpers query the scene for named objects, text,
 * the player's spheres, zones and segments.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs played through the start's own scenes: menu, run, steering, collecting, hits,
/// death, camera views, pause, music and the kill screen.</summary>
public class StartSceneTests : EngineTest {

	// A run whose player has just started to move (after its 1 s initial pause).
	static PlayerController Run ( bool debug = true ) {
		Scenes.Register ();
		Engine.Scenes["Proto"] ();
		Frames ( 1 );
		TunnelController.PlayerScript.debug = debug;
		// debug is set after the first frame, once the player exists, and 55 more frames carry the
		// player past its pause.
		Frames ( 55 );
		return TunnelController.PlayerScript;
	}

	// A sphere on the layer just ahead of the player, hit on the next frame.
	static GameObject Ahead ( int layer, params System.Type[] types ) {
		GameObject o	= new GameObject ( "Thing", types );
		o.AddComponent<SphereCollider> ();
		o.layer		= layer;
		o.transform.position = TunnelController.Player.transform.position + new Vector3 ( 0, 0, 2 );
		return o;
	}

	static GameObject Essence () { return Ahead ( 12, typeof ( MeshRenderer ), typeof ( Essence ) ); }

	static GameObject[] Named ( string prefix ) {
		return Object.FindObjectsOfType ( typeof ( Transform ) ).Select ( t => ( (Transform) t ).gameObject ).Where ( g => g.name.StartsWith ( prefix ) ).ToArray ();
	}

	static string[] Texts () { return Object.FindObjectsOfType ( typeof ( TextMesh ) ).Select ( t => ( (TextMesh) t ).text ).ToArray (); }

	static GameObject[] Spheres ( PlayerController pc ) {
		// The child objects carrying TrailRenderer, excluding the player, are the spheres that
		// count as lives.
		return pc.GetComponentsInChildren<TrailRenderer> ().Select ( t => t.gameObject ).Where ( g => g != pc.gameObject ).ToArray ();
	}

	static TunnelZone[] Zones () {
		// Ordered by LastSpawn, so the oldest zone comes first.
		return Object.FindObjectsOfType ( typeof ( TunnelZone ) ).Cast<TunnelZone> ().OrderBy ( z => z.LastSpawn ).ToArray ();
	}

	// The z of each tunnel segment of the zone, in order.
	static float[] Segments ( TunnelZone zone ) {
		return Object.FindObjectsOfType ( typeof ( MeshFilter ) ).Select ( f => ( (MeshFilter) f ).transform )
			.Where ( t => t.parent == zone.transform ).Select ( t => t.position.z ).OrderBy ( z => z ).ToArray ();
	}

	[Fact]
	public void MainMenuShowsAboutAndCreditsWithAWayBackAndPlayLoadsTheRun () {
		Scenes.Register ();
		Engine.Scenes["MainMenu"] ();
		Frames ( 1 );
		string[] main	= { "label: FINAL SPARK", "label: FINAL SPARK", "button: PLAY", "button: ABOUT", "button: CREDITS" };
		// The title label is drawn twice above the buttons.
		Assert.Equal ( main, Engine.Drawn );
		foreach ( string screen in new[] { "ABOUT", "CREDITS" } ) {
			Engine.Click ( screen );
			Frames ( 2 );
			Assert.Equal ( "texture: backdrop", Engine.Drawn[0] );
			Assert.Contains ( screen == "ABOUT" ? "label: Controls" : "label: Credits", Engine.Drawn );
			Assert.Equal ( "button: MAIN MENU", Engine.Drawn.Last () );
			Engine.Click ( "MAIN MENU" );
			Frames ( 2 );
			Assert.Equal ( main, Engine.Drawn );
		}
		Engine.Click ( "PLAY" );
		Frames ( 1 );
		Assert.NotNull ( GameObject.Find ( "TunnelGenerator" ) );
		// PLAY replaces the menu scene with the run's tunnel generator.
		Assert.Null ( GameObject.Find ( "MainMenu" ) );
	}

	[Fact]
	public void MenuTunnelKeepsTenZonesOfThreeAndReplacesTheOldestEachZoneLength () {
		Scenes.Register ();
		Engine.Scenes["MainMenu"] ();
		Frames ( 1 );
		GameObject[] segs	= Named ( "Cylinder_" ).OrderBy ( s => s.transform.position.z ).ToArray ();
		GameObject[] gates	= Named ( "StarGate" ).OrderBy ( g => g.transform.position.z ).ToArray ();
		// Ten zones of three segments each, with a gate per zone.
		Assert.Equal ( 30, segs.Length );
		Assert.Equal ( 10, gates.Length );
		for ( int i = 0; i < 30; i++ ) {
			// Zones start 540 behind, one element each, never the same twice in a row.
			Assert.Equal ( -540 + 30 * i, segs[i].transform.position.z, 3 );
			// Inside a zone (i % 3 not 0) a segment shares its neighbour's element name; at a zone
			// boundary it differs.
			Assert.True ( i == 0 || ( segs[i].name == segs[i - 1].name ) == ( i % 3 != 0 ) );
		}

		GameObject.Find ( "MainMenu" ).transform.position = new Vector3 ( 0, 0, 89 );
		Frames ( 1 );
		Assert.Equal ( 30, Named ( "Cylinder_" ).Length );
		// Moving past 90 drops the oldest zone's three segments and first gate, and appends a zone
		// at 360, 390 and 420.
		GameObject.Find ( "MainMenu" ).transform.position = new Vector3 ( 0, 0, 91 );
		Frames ( 1 );
		Assert.True ( segs.Take ( 3 ).All ( s => s == null ) && gates[0] == null );
		Assert.True ( segs.Skip ( 3 ).All ( s => s != null ) );
		Assert.Equal ( new float[] { 360, 390, 420 }, Named ( "Cylinder_" ).Select ( s => s.transform.position.z ).Where ( z => z > 340 ).OrderBy ( z => z ) );
		Assert.Equal ( 10, Named ( "StarGate" ).Length );
	}

	[Fact]
	public void RunLinksPlayerAndCameraAndBuildsZonesAheadOverFramesDeletingPassedOnes () {
		Scenes.Register ();
		Engine.Scenes["Proto"] ();
		Frames ( 1 );
		PlayerController pc	= TunnelController.PlayerScript;
		Assert.Same ( TunnelController.Player.GetComponent<PlayerController> (), pc );
		Assert.Same ( TunnelController.Player.transform, TunnelController.Camera.transform.parent );
		pc.debug	= true;
		TunnelZone[] zones	= Zones ();
		Assert.Equal ( 3, zones.Length );
		TunnelZone a	= zones[1], b = zones[2];
		// The current zones hold a's type twice, then b's, and the two types differ.
		Assert.Equal ( new[] { a.Zone, a.Zone, b.Zone }, TunnelController.CurrentZones );
		Assert.NotEqual ( a.Zone, b.Zone );
		int early	= Segments ( a ).Length;
		// The camera stays inside the tunnel, the start shake included.
		for ( int i = 0; i < 150; i++ ) {
			Vector3 cam	= TunnelController.Camera.transform.position;
			// The camera's distance from the tunnel axis stays within the tunnel radius.
			Assert.InRange ( new Vector3 ( cam.x, cam.y, 0 ).magnitude, 0, TunnelController._TunnelRadius );
			Frames ( 1 );
		}
		Assert.True ( early < Segments ( a ).Length );
		Assert.NotEmpty ( Object.FindObjectsOfType ( typeof ( DynamicObstacle ) ) );
		// Static obstacles are named by element; zone types 1 to 4 index the name list.
		Assert.NotEmpty ( Named ( new[] { "", "Water", "Air", "Earth", "Fire" }[a.Zone] + "Static" ) );
		Assert.NotEmpty ( Object.FindObjectsOfType ( typeof ( Essence ) ) );
		Assert.NotEmpty ( Named ( "StarGate" ) );

		// Pass several zones: each pass shifts the zone types and makes one zone ahead; the second
		// deletes the first passed zone.
		int passes	= 0;
		for ( int i = 0; passes < 4 && i < 5000; i++ ) {
			int[] before	= (int[]) TunnelController.CurrentZones.Clone ();
			Frames ( 1 );
			// A pass is seen when the middle current zone changes.
			if ( TunnelController.CurrentZones[1] == before[1] )
				continue;
			passes++;
			TunnelZone made	= Zones ().Last ();
			Assert.Equal ( new[] { before[1], before[2], made.Zone }, TunnelController.CurrentZones );
			// The new zone starts ahead of the player.
			Assert.True ( made.LastSpawn - made.ZoneLength > pc.transform.position.z );
			Assert.True ( ( a == null ) == ( passes >= 2 ) );
		}
		Assert.Equal ( 4, passes );
		Frames ( 100 );
		Assert.Empty ( Engine.Errors );
		// Each zone is its segments end to end, 30 each, and starts where the one before ends.
		zones	= Zones ().Skip ( 1 ).ToArray ();
		for ( int i = 0; i < zones.Length; i++ ) {
			float start	= zones[i].LastSpawn - zones[i].ZoneLength;
			// Segments fill each zone from its start, 30 apart. The oldest zone is skipped, as it
			// may already be partly deleted.
			Assert.Equal ( Enumerable.Range ( 0, (int) zones[i].ZoneLength / 30 ).Select ( k => start + 30 * k ), Segments ( zones[i] ) );
			if ( i > 0 )
				Assert.Equal ( zones[i - 1].LastSpawn, zones[i].LastSpawn - zones[i].ZoneLength, 3 );
		}
	}

	[Fact]
	public void ArrowsTurnThePlayerAroundTheAxisAcceleratingToATopSpeedThenDecaying () {
		PlayerController pc	= Run ();
		Transform p	= pc.transform;
		float turned	= 0;
		Engine.Hold ( "right" );
		Frames ( 1 );
		// 10 degrees/s more each frame, for a frame of 0.02 s.
		Assert.Equal ( 0.2f, pc.DR, 3 );
		turned	+= pc.DR;
		for ( int i = 0; i < 14; i++ ) {
			Frames ( 1 );
			turned	+= pc.DR;
		}
		// The top speed is 2 degrees a frame (100 degrees/s). Ten frames sum 0.2 + 0.4 + … + 2.0 =
		// 11 degrees, and five more at 2 add 10, for 21.
		Assert.Equal ( 2, pc.DR, 3 );
		// Atan2 of the position plus 90 is the angle turned, so the player starts straight below
		// the axis, at radius 8.
		float angle	= (float) ( System.Math.Atan2 ( p.position.y, p.position.x ) * 180 / System.Math.PI ) + 90;
		Assert.Equal ( turned, angle, 2 );
		Assert.Equal ( 8, new Vector3 ( p.position.x, p.position.y, 0 ).magnitude, 3 );

		Engine.Release ( "right" );
		Frames ( 1 );
		// Releasing cuts the speed to 1.5 at once; it then decays to 0 within 35 frames.
		Assert.Equal ( 1.5f, pc.DR, 3 );
		Frames ( 35 );
		Assert.Equal ( 0, pc.DR );
		// Kept short: essences ahead, once collected, would raise the top speed.
		Engine.Hold ( "left" );
		Frames ( 12 );
		Assert.Equal ( -2, pc.DR, 3 );
		Assert.Equal ( 8, new Vector3 ( p.position.x, p.position.y, 0 ).magnitude, 3 );
	}

	[Fact]
	public void CollectingCountsTheZonesElementSpeedsUpAndEvery25thGivesALostSphereBack () {
		PlayerController pc	= Run ();
		// Zone types 1 to 4 map to score slots 0 to 3.
		int element	= TunnelController.CurrentZones[1] - 1;
		GameObject e	= Essence ();
		Frames ( 2 );
		Assert.True ( e == null );
		Assert.Equal ( 1, ItemManager.score[element] );
		Assert.Equal ( 1, ItemManager.score.Sum () );
		Assert.Contains ( "1", Texts () );
		Assert.Equal ( 1.3f, TunnelController.Camera.GetComponent<MusicManager> ().FadeSpeed, 3 );
		// One essence raises the music FadeSpeed to 1.3 and the player speed to 30.3.
		Assert.Equal ( 30.3f, pc.Speed, 3 );

		GameObject[] spheres	= Spheres ( pc );
		spheres[2].active	= false;
		for ( int i = 0; i < 24; i++ )
			Essence ();
		Frames ( 2 );
		Assert.Equal ( 25, ItemManager.score[element] );
		Assert.True ( spheres.All ( s => s.active ) );
		Assert.Contains ( "+Life", Texts () );
		// The 25th essence restores the lost sphere and shows "+Life" instead of the count.
		Assert.DoesNotContain ( "25", Texts () );
	}

	[Fact]
	public void GateSoundsAndAHitShakesAndTakesASphereThenSparesTheNextUntilTheSpellEnds () {
		PlayerController pc	= Run ( false );
		SFXTestManager sfx	= TunnelController.Camera.GetComponentInChildren<SFXTestManager> ();
		Assert.False ( sfx.IsClipPlaying ( 2 ) );
		Ahead ( 10 );
		Frames ( 2 );
		// Passing a gate starts SFX clip 2.
		Assert.True ( sfx.IsClipPlaying ( 2 ) );

		TrailRenderer trail	= pc.GetComponent<TrailRenderer> ();
		float full	= trail.time;
		GameObject[] spheres	= Spheres ( pc );
		Ahead ( 11 );
		Frames ( 2 );
		Assert.True ( TunnelController.Camera.GetComponent<CameraShake> ().shakeTimer > 0 );
		// A hit shakes the camera, shortens the trail and leaves 3 of the 4 spheres.
		Assert.Equal ( 3, spheres.Count ( s => s.active ) );
		Assert.Contains ( "-Life", Texts () );
		Assert.True ( trail.time < full );
		Ahead ( 11 );
		Frames ( 5 );
		// A second hit soon after takes no sphere, and after 50 more frames the trail is back to
		// full.
		Assert.Equal ( 3, spheres.Count ( s => s.active ) );
		Frames ( 50 );
		Assert.Equal ( full, trail.time );

		foreach ( GameObject s in spheres )
			s.active	= false;
		Ahead ( 11 );
		Frames ( 2 );
		// A hit with every sphere gone unparents the camera, as dying does.
		Assert.Null ( TunnelController.Camera.transform.parent );
	}

	[Fact]
	public void DyingSavesTheScoreSendsTheCameraAdriftHidesTheModelAndLoadsTheKillScreen () {
		PlayerController pc	= Run ();
		Essence ();
		Frames ( 2 );
		Transform cam	= TunnelController.Camera.transform;
		MeshRenderer model	= pc.GetComponent<MeshRenderer> ();
		Engine.Hold ( "d" );
		Frames ( 1 );
		Assert.Null ( cam.parent );
		// Dying saves the run's single collected essence as the first high score.
		Assert.Equal ( 1, PlayerPrefs.GetInt ( "highScores" ) );
		Assert.Equal ( 1, PlayerPrefs.GetInt ( "highScore1" ) );
		Vector3 at	= cam.position;
		Frames ( 50 );
		Assert.True ( cam.position.z > at.z );
		// Spinning about the tunnel axis moves it off x = 0.
		Assert.True ( System.Math.Abs ( cam.position.x - at.x ) > 1 );
		Assert.True ( model.enabled );
		Frames ( 150 );
		Assert.False ( model.enabled );
		Assert.Null ( GameObject.Find ( "KillScreen" ) );
		Frames ( 60 );
		// The model hides within 200 frames, and the kill screen loads within 60 more.
		Assert.NotNull ( GameObject.Find ( "KillScreen" ) );
	}

	[Fact]
	public void KeyFCyclesTheCameraViews () {
		Run ();
		CameraController view	= TunnelController.Camera.GetComponent<CameraController> ();
		Assert.Equal ( 1, view.GetMode () );
		// F steps the view 1, 2, 3, then back to 1.
		foreach ( int mode in new[] { 2, 3, 1 } ) {
			Engine.Hold ( "f" );
			// Held through the change lock (0.5 s), it changes the view once.
			Frames ( 20 );
			Engine.Release ( "f" );
			Frames ( 10 );
			Assert.Equal ( mode, view.GetMode () );
		}
	}

	[Fact]
	public void EscapePausesTimeAndSoundGreysTheViewAndEscapeAgainResumes () {
		PlayerController pc	= Run ();
		GrayscaleEffect grey	= TunnelController.Camera.GetComponent<GrayscaleEffect> ();
		Engine.Hold ( "escape" );
		Frames ( 1 );
		Engine.Release ( "escape" );
		float z	= pc.transform.position.z;
		Frames ( 10 );
		Assert.Equal ( 0, Time.timeScale );
		Assert.True ( AudioListener.pause && grey.enabled );
		Assert.Contains ( "label: Paused", Engine.Drawn );
		// With timeScale 0 the player does not move, sound pauses and the view turns grey.
		Assert.Equal ( z, pc.transform.position.z );

		Engine.Hold ( "escape" );
		Frames ( 2 );
		Assert.Equal ( 1, Time.timeScale );
		Assert.False ( AudioListener.pause || grey.enabled );
		Assert.DoesNotContain ( "label: Paused", Engine.Drawn );
		Assert.True ( pc.transform.position.z > z );
		// After resuming, the player moves on and the camera's position is still a number.
		Assert.False ( float.IsNaN ( TunnelController.Camera.transform.position.z ) );
	}

	[Fact]
	public void MusicLoopsFourTracksPlaysTheZonesAndCrossFadesOnAZoneChange () {
		Run ();
		AudioSource[] music	= TunnelController.Camera.GetComponent<MusicManager> ().musicSources;
		int cur	= TunnelController.CurrentZones[1] - 1, next = ( cur + 1 ) % 4;
		Assert.Equal ( 4, music.Length );
		Assert.All ( music, m => Assert.True ( m.loop && m.isPlaying ) );
		// Each of the four tracks loops and plays; only the current zone's track is at full
		// volume.
		Assert.Equal ( Enumerable.Range ( 0, 4 ).Select ( i => i == cur ? 1f : 0f ), music.Select ( m => m.volume ) );

		// Setting the middle zone directly starts the cross-fade.
		TunnelController._zones[1]	= next + 1;
		Frames ( 25 );
		Assert.InRange ( music[next].volume, 0.3f, 0.7f );
		// Midway through, the two volumes still sum to 1.
		Assert.Equal ( 1, music[cur].volume + music[next].volume, 3 );
		Frames ( 30 );
		Assert.Equal ( Enumerable.Range ( 0, 4 ).Select ( i => i == next ? 1f : 0f ), music.Select ( m => m.volume ) );
	}

	[Fact]
	public void KillScreenShowsTotalsTopFiveScoresAndEssencesOneByOne () {
		Scenes.Register ();
		// Water, air (wind), earth, fire.
		ItemManager.score	= new[] { 1, 2, 3, 0 };
		int[] saved	= { 4, 9, 1, 7, 3, 8 };
		for ( int i = 1; i <= saved.Length; i++ ) {
			PlayerPrefs.SetString ( "player" + i, "p" + i );
			PlayerPrefs.SetInt ( "highScore" + i, saved[i - 1] );
		}
		PlayerPrefs.SetInt ( "highScores", saved.Length );
		Engine.Scenes["KillScreen"] ();
		Frames ( 1 );
		// Earth, wind, fire, water, the total, then the saved scores.
		Assert.Equal ( new[] { "label: - 3 -", "label: - 2 -", "label: - 0 -", "label: - 1 -", "label: --- TOTAL - 6 ---",
			"label: --- 9 ---\n--- 8 ---\n--- 7 ---\n--- 4 ---\n--- 3 ---\n" }, Engine.Drawn.Where ( d => d.StartsWith ( "label: -" ) ) );

		string[] kinds	= { "EarthEssence(", "WindEssence(", "FireEssence(", "WaterEssence(" };
		// Each kind spawns one essence at a time, up to its score; fire, at 0, spawns none.
		Assert.Equal ( new[] { 1, 1, 0, 1 }, kinds.Select ( k => Named ( k ).Length ) );
		Frames ( 30 );
		Assert.Equal ( new[] { 2, 2, 0, 1 }, kinds.Select ( k => Named ( k ).Length ) );
		Frames ( 60 );
		Assert.Equal ( new[] { 3, 2, 0, 1 }, kinds.Select ( k => Named ( k ).Length ) );

		Engine.Click ( "MAIN MENU" );
		Frames ( 1 );
		// MAIN MENU loads the menu scene.
		Assert.NotNull ( GameObject.Find ( "MainMenu" ) );
	}
}
