/*
 * Each test here drives one small game component through the engine's frame loop. It builds the
 * object inactive with Make, sets the component's fields, then activates it and advances with
 * Frames. After that it checks the transforms, renderers, materials, audio sources or scene
 * contents the component changed. Clones and Rocks look up what the components spawned by scanning
 * the whole scene. Static links such as TunnelController._Player are assigned inside the tests
 * that need them, before the component wakes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The small components of 001_part, each run on its objects as the engine runs it.</summary>
public class ComponentTests : EngineTest {

	/// <summary>
	/// Scans every Transform in the scene and keeps the objects named like the template plus
	/// "(Clone)", the name Instantiate gives copies. The template itself, and anything renamed
	/// after instantiation, is not counted.
	/// </summary>
	static GameObject[] Clones ( GameObject template ) {
		return Object.FindObjectsOfType ( typeof ( Transform ) ).Select ( t => ( (Transform) t ).gameObject )
			.Where ( g => g.name == template.name + "(Clone)" ).ToArray ();
	}

	[Fact]
	public void AirCylinderLaysPointsAroundACircleWithItsOwnMaterial () {
		// Four points, 90 degrees apart, start at the object's own z rotation of 30 degrees. They
		// sit on a radius of 3 around the position's x and y, and z steps by Spacing. For example,
		// point 1 is at angle 120 degrees: (1 + 3 cos 120, 2 + 3 sin 120, 3 + 2) = (-0.5, about
		// 4.598, 5).
		GameObject o	= Make ( "Air", typeof ( AirCylinder ), typeof ( LineRenderer ) );
		AirCylinder air	= o.GetComponent<AirCylinder> ();
		air.Precision	= 4;
		air.CurveSpeed	= 90;
		air.Spacing	= 2;
		air.Radius	= 3;
		o.transform.position	= new Vector3 ( 1, 2, 3 );
		o.transform.rotation	= Quaternion.Euler ( 0, 0, 30 );
		LineRenderer line	= o.GetComponent<LineRenderer> ();
		Material shared	= new Material ();
		shared.SetColor ( "_TintColor", Color.red );
		line.sharedMaterial	= shared;
		// Activated last, so all fields and the shared material are in place when the component
		// wakes and lays out its points on the first frame.
		o.active	= true;
		Frames ( 1 );

		Assert.Equal ( 4, line.positions.Length );
		for ( int i = 0; i < 4; i++ ) {
			float a	= ( 30 + 90 * i ) * Mathf.Deg2Rad;
			Assert.Equal ( new Vector3 ( 1 + 3 * Mathf.Cos ( a ), 2 + 3 * Mathf.Sin ( a ), 3 + 2 * i ), line.positions[i] );
		}
		// The renderer ends with a different material that still carries the red tint. The
		// material assigned here keeps its main texture offset x at 0, so any scrolling happens on
		// the new one.
		Assert.NotSame ( shared, line.sharedMaterial );
		Assert.Equal ( Color.red, line.sharedMaterial.GetColor ( "_TintColor" ) );
		Assert.Equal ( 0, shared.GetTextureOffset ( "_MainTex" ).x );
	}

	[Fact]
	public void CameraFacingBillboardTakesTheCamerasTurnedRotation () {
		GameObject cam	= new GameObject ( "Cam", typeof ( Camera ) );
		cam.transform.rotation	= Quaternion.Euler ( 10, 20, 0 );
		GameObject o	= Make ( "Board", typeof ( CameraFacingBillboard ) );
		o.GetComponent<CameraFacingBillboard> ().m_Camera = cam.GetComponent<Camera> ();
		o.active	= true;
		Frames ( 1 );

		// The camera's Euler angles (10, 20, 0) plus 90 degrees on x and 180 on y give (100, 200,
		// 0). Directions are compared rather than quaternions because q and -q are the same
		// rotation but are not equal values.
		Quaternion want	= Quaternion.Euler ( 100, 200, 0 );
		Assert.Equal ( want * Vector3.forward, o.transform.rotation * Vector3.forward );
		Assert.Equal ( want * Vector3.up, o.transform.rotation * Vector3.up );
	}

	[Fact]
	public void CameraShakeShakesAroundItsPlaceForShakeTimeThenReturns () {
		GameObject o	= Make ( "Cam", typeof ( CameraShake ) );
		CameraShake shake	= o.GetComponent<CameraShake> ();
		shake.toNoise	= o.transform;
		shake.shakeTime	= 0.5f;
		shake.shakeRate	= 10;
		shake.shakeRange	= new Vector3 ( 0.5f, 0.5f, 0 );
		o.transform.localPosition	= new Vector3 ( 1, 2, 3 );
		o.active	= true;
		// One frame lets the component start before the resting place is recorded.
		Frames ( 1 );

		Vector3 place	= o.transform.localPosition;
		shake.StartShake ();
		bool moved	= false;
		// 25 frames of 0.02 s span exactly the 0.5 s shakeTime. Each offset stays within
		// shakeRange on x and y and never leaves z, because the z range is 0.
		for ( int i = 0; i < 25; i++ ) {
			Frames ( 1 );
			Vector3 d	= o.transform.localPosition - place;
			Assert.InRange ( Mathf.Abs ( d.x ), 0, 0.5f );
			Assert.InRange ( Mathf.Abs ( d.y ), 0, 0.5f );
			Assert.Equal ( 0, d.z );
			// The threshold makes sure at least one frame really moved, rather than only passing
			// the range checks by standing still.
			moved	|= d.magnitude > 1e-4f;
		}
		Assert.True ( moved );
		// Two frames after the shake time runs out, the local position is back exactly on its
		// recorded place.
		Frames ( 2 );
		Assert.Equal ( place, o.transform.localPosition );
	}

	[Fact]
	public void DestroyOnAnimationFadesTheTintWhileTheClipPlaysAndDestroysOnRequest () {
		GameObject o	= Make ( "Text", typeof ( DestroyOnAnimation ), typeof ( Animation ), typeof ( MeshRenderer ) );
		AnimationClip clip	= new AnimationClip { length = 1 };
		o.GetComponent<DestroyOnAnimation> ().clip = clip;
		o.GetComponent<Animation> ().AddClip ( clip, "Fade" );
		Material mat	= o.GetComponent<MeshRenderer> ().material;
		mat.SetColor ( "_TintColor", new Color ( 1, 1, 1, 0.8f ) );
		o.active	= true;
		// Without the clip playing, two frames leave the alpha at its starting 0.8.
		Frames ( 2 );
		Assert.Equal ( 0.8f, mat.GetColor ( "_TintColor" ).a );

		o.GetComponent<Animation> ().Play ( "Fade" );
		// The 26th frame draws the alpha at 25 frames, half the clip.
		Frames ( 26 );
		// Half the clip halves the starting alpha: 0.8 * 0.5 = 0.4, checked to four decimals.
		Assert.Equal ( 0.4f, mat.GetColor ( "_TintColor" ).a, 4 );

		o.GetComponent<DestroyOnAnimation> ().DestroyThis ();
		Frames ( 1 );
		// Unity's overloaded == reports a destroyed object as null, so one frame after DestroyThis
		// the reference compares equal to null.
		Assert.True ( o == null );
	}

	[Fact]
	public void EssenceIsRemovedOnce30BehindThePlayer () {
		// The static player link is set before the essence wakes, since the essence measures its
		// distance against it.
		TunnelController._Player	= new GameObject ( "Player" );
		GameObject o	= Make ( "Essence", typeof ( Essence ), typeof ( MeshRenderer ), typeof ( Light ) );
		o.transform.position	= new Vector3 ( 0, -8, 10 );
		o.active	= true;
		// The player at z 39 is 29 past the essence at z 10, so the essence is kept.
		TunnelController._Player.transform.position	= new Vector3 ( 0, -8, 39 );
		Frames ( 2 );
		Assert.False ( o == null );

		// At z 41 the player is 31 past, beyond the 30 in the test name, and one frame removes the
		// essence.
		TunnelController._Player.transform.position	= new Vector3 ( 0, -8, 41 );
		Frames ( 1 );
		Assert.True ( o == null );
	}

	[Fact]
	public void LightningManagerFiresForTimerAPausesForTimerBAndRedrawsEachCycle () {
		GameObject o	= Make ( "Lightning", typeof ( LightningManager ) );
		LightningManager lm	= o.GetComponent<LightningManager> ();
		GameObject bolt	= Make ( "Bolt", typeof ( ParticleRenderer ) );
		lm.lightningPR	= bolt.GetComponent<ParticleRenderer> ();
		lm.lightningTarget	= Make ( "Target" ).transform;
		lm.lightningEmitter	= Make ( "Emitter" ).transform;
		// The bolt, target and emitter become children of the manager, so their local positions
		// are measured from it.
		foreach ( Transform c in new[] { bolt.transform, lm.lightningTarget, lm.lightningEmitter } )
			c.parent	= o.transform;
		// Equal minimum and maximum make the timers deterministic: the bolt is on for 0.2 s and
		// off for 0.4 s.
		lm.timerAMin	= lm.timerAMax = 0.2f;
		lm.timerBMin	= lm.timerBMax = 0.4f;
		o.active	= true;
		Frames ( 1 );

		float since	= Time.time;
		int switches	= 0;
		for ( int i = 0; i < 150; i++ ) {
			Vector3 t	= lm.lightningTarget.localPosition;
			foreach ( float c in new[] { t.x, t.y, t.z } )
				Assert.InRange ( Mathf.Abs ( c ), 0.5f, 1 );
			Assert.InRange ( lm.posLRate, 0.4f, 0.6f );
			// The emitter sits on the line to the target, at posLRate of its offset, and posLRate
			// stays between 0.4 and 0.6.
			Assert.Equal ( t * lm.posLRate, lm.lightningEmitter.localPosition );
			bool was	= bolt.active;
			Frames ( 1 );
			// A new target is drawn exactly when the bolt goes off.
			Assert.Equal ( was && !bolt.active, t != lm.lightningTarget.localPosition );
			if ( bolt.active == was )
				continue;
			// A switch comes up to two frames after its timer runs out.
			float length	= was ? 0.2f : 0.4f;
			Assert.InRange ( Time.time - since, length, length + 0.045f );
			since	= Time.time;
			switches++;
		}
		// 150 frames of 0.02 s make 3 s. An on-off pair takes 0.6 s, so at most 10 switches fit.
		// The lower bound allows for the lag before each switch. The manager object stays active
		// throughout; only the bolt toggles.
		Assert.InRange ( switches, 6, 10 );
		Assert.True ( o.active );
	}

	[Fact]
	public void MoveWithObjectFollowsThePlayersZOnTheAxis () {
		GameObject player	= Make ( "P" );
		// The tag is what lets the mover find the player, because it is given no link.
		player.tag	= "Player";
		player.active	= true;
		player.transform.position	= new Vector3 ( 3, 4, 25 );
		GameObject o	= Make ( "Mover", typeof ( MoveWithObject ) );
		o.GetComponent<MoveWithObject> ().toMove = o.transform;
		o.transform.position	= new Vector3 ( 5, 5, 5 );
		o.active	= true;
		Frames ( 1 );
		// Only the player's z is copied. The mover's own (5, 5) and the player's (3, 4) on x and y
		// are both dropped to 0, keeping it on the tunnel axis.
		Assert.Equal ( new Vector3 ( 0, 0, 25 ), o.transform.position );

		player.transform.position	= new Vector3 ( -2, 1, 40 );
		Frames ( 1 );
		// Each frame follows the player's current z, here 40.
		Assert.Equal ( new Vector3 ( 0, 0, 40 ), o.transform.position );
	}

	[Fact]
	public void ParticleSetPushesAlongLocalDownTimesFAmount () {
		GameObject o	= Make ( "Particles", typeof ( ParticleSet ), typeof ( ParticleAnimator ) );
		o.GetComponent<ParticleSet> ().paRef = o.GetComponent<ParticleAnimator> ();
		// Turned 90 degrees about z, local down points along world +x.
		o.transform.rotation	= Quaternion.Euler ( 0, 0, 90 );
		o.active	= true;
		Frames ( 1 );
		// With local down along world +x, the expected (-1.5, 0, 0) shows the amount the component
		// multiplies by is -1.5 by default.
		Assert.Equal ( new Vector3 ( -1.5f, 0, 0 ), o.GetComponent<ParticleAnimator> ().force );
	}

	[Fact]
	public void PlayBankPlaysTheBankClipOnTheBankButton () {
		GameObject o	= Make ( "Bank", typeof ( PlayBank ), typeof ( Animation ) );
		Animation anim	= o.GetComponent<Animation> ();
		anim.AddClip ( new AnimationClip { length = 1 }, "Bank" );
		o.GetComponent<PlayBank> ().myAnimation = anim;
		o.active	= true;
		Frames ( 1 );
		// Engine.Drawn lists the GUI elements drawn in the last frame. The BANK button shows on
		// the first frame, but the clip waits for a click.
		Assert.Contains ( "button: BANK", Engine.Drawn );
		Assert.False ( anim.isPlaying );

		Engine.Click ( "BANK" );
		Frames ( 1 );
		// The click is taken on the next frame and starts the clip named "Bank".
		Assert.True ( anim.isPlaying );
	}

	[Fact]
	public void RandomFlipTurnsNoneOrHalfAboutY () {
		bool flipped = false, kept = false;
		// Objects are made until both outcomes are seen, at most 200. Each is created active, so
		// RandomFlip runs at once.
		for ( int i = 0; i < 200 && !( flipped && kept ); i++ ) {
			GameObject o	= new GameObject ( "Rock", typeof ( RandomFlip ) );
			Frames ( 1 );
			Vector3 f	= o.transform.rotation * Vector3.forward;
			// Up is left alone, and forward is either +z or -z, so the only turn allowed is 0 or
			// 180 degrees about y.
			Assert.Equal ( Vector3.up, o.transform.rotation * Vector3.up );
			Assert.True ( f == Vector3.forward || f == -Vector3.forward );
			flipped	|= f.z < 0;
			kept	|= f.z > 0;
		}
		Assert.True ( flipped && kept );
	}

	[Fact]
	public void RuntimeRotateTurnsRotateRateDegreesPerSecond () {
		GameObject o	= Make ( "Spinner", typeof ( runtimeRotate ) );
		runtimeRotate spin	= o.GetComponent<runtimeRotate> ();
		spin.rotVec	= Vector3.forward;
		spin.rotateRate	= 90;
		o.active	= true;
		// Ten fixed steps of 0.02 s: 18 degrees.
		Frames ( 10 );
		float a	= 18 * Mathf.Deg2Rad;
		Assert.Equal ( new Vector3 ( Mathf.Cos ( a ), Mathf.Sin ( a ), 0 ), o.transform.rotation * new Vector3 ( 1, 0, 0 ) );
	}

	[Fact]
	public void SimpleObjectGoesOnceThePlayerHasComeNearAndPassedBeyond20 () {
		TunnelController._Player	= new GameObject ( "Player" );
		GameObject o	= new GameObject ( "Thing", typeof ( SimpleObject ) );
		o.transform.position	= new Vector3 ( 0, 0, 50 );
		// Two frames with the player at the origin, 50 short of the object, then two with it at
		// 40, which is 10 short.
		Frames ( 2 );
		TunnelController._Player.transform.position	= new Vector3 ( 0, 0, 40 );
		Frames ( 2 );
		Assert.False ( o == null );

		// At z 75 the player is 25 beyond the object at 50. That is past 20, after having come
		// near, and one frame removes it.
		TunnelController._Player.transform.position	= new Vector3 ( 0, 0, 75 );
		Frames ( 1 );
		Assert.True ( o == null );
	}

	[Fact]
	public void TimedDeleteRemovesItsObjectAfterTimerNumSeconds () {
		GameObject o	= Make ( "Effect", typeof ( TimedDelete ) );
		o.GetComponent<TimedDelete> ().timerNum = 0.5f;
		o.active	= true;
		// 0.5 s is 25 frames. After 24 frames (0.48 s) the object is still there; three more
		// frames allow for the frame the timer starts on and for the removal.
		Frames ( 24 );
		Assert.False ( o == null );
		Frames ( 3 );
		Assert.True ( o == null );
	}

	[Fact]
	public void SfxManagersPlayClipsByIndexAtAVolume () {
		AudioClip[] clips	= Enumerable.Range ( 0, 4 ).Select ( i => new AudioClip { length = 0.5f } ).ToArray ();
		SFXManager one	= Make ( "SFX", typeof ( SFXManager ), typeof ( AudioSource ) ).GetComponent<SFXManager> ();
		one.SFX	= one.GetComponent<AudioSource> ();
		one.essenceCollection	= clips[0];
		one.obstacleHit	= clips[1];
		one.stargateHit	= clips[2];
		// SFXManager plays through the one AudioSource assigned to it by hand. SetUp readies it
		// before any clip is played.
		one.SetUp ();
		one.PlayClip ( 1, 0.3f );
		// Index 1 maps to obstacleHit, which becomes the source's clip with the given volume.
		Assert.Same ( clips[1], one.SFX.clip );
		Assert.Equal ( 0.3f, one.SFX.volume );
		Assert.True ( one.SFX.isPlaying );

		SFXTestManager many	= new GameObject ( "SFX", typeof ( SFXTestManager ) ).GetComponent<SFXTestManager> ();
		many.essenceCollection	= clips[0];
		many.obstacleHit	= clips[1];
		many.stargateHit	= clips[2];
		many.playerDeath	= clips[3];
		// SFXTestManager's SetUp builds child AudioSources, one per assigned clip. The test later
		// finds the death clip among them.
		many.SetUp ();
		many.PlayClip ( 0, 1 );
		many.PlayClip ( 3, 0.4f );
		many.PlayClip ( 4, 1 );
		// Index 4 has no clip. It reports false and, by the Errors check at the end, logged no
		// error.
		Assert.Equal ( new[] { true, false, false, true, false }, Enumerable.Range ( 0, 5 ).Select ( many.IsClipPlaying ) );
		AudioSource death	= many.GetComponentsInChildren<AudioSource> ().Single ( s => s.clip == clips[3] );
		Assert.Equal ( 0.4f, death.volume );
		// 26 frames (0.52 s) outlast the 0.5 s clips, so the death clip has stopped.
		Frames ( 26 );
		Assert.False ( many.IsClipPlaying ( 3 ) );
		Assert.Empty ( Engine.Errors );
	}

	[Fact]
	public void TunnelZoneNewBuildsSegmentsObstaclesEssencesAndGateOverFrames () {
		Scenes.Register ();
		// The Proto scene supplies the TunnelController whose element prefabs the new zone uses.
		Engine.Scenes["Proto"] ();
		Frames ( 1 );
		// The scene's own zones use the same elements: clear them away first, essence and all.
		foreach ( TunnelZone z in Object.FindObjectsOfType ( typeof ( TunnelZone ) ) )
			z.DeleteZone ();
		Frames ( 1 );
		Assert.Empty ( Object.FindObjectsOfType ( typeof ( Essence ) ) );

		TunnelController tc	= GameObject.Find ( "TunnelGenerator" ).GetComponent<TunnelController> ();
		// el holds the current zone's prefabs: tunnel segment, static and dynamic obstacles,
		// collectible.
		ZoneElements el	= tc.GetElements ( TunnelController.Zone );
		float s	= TunnelController.SpawnPos.z;
		GameObject template	= Engine.Template ( "Zone", typeof ( TunnelZoneNew ) );
		template.GetComponent<TunnelZoneNew> ().StarGate = Engine.Template ( "Gate" );
		TunnelZoneNew zone	= ( (GameObject) Object.Instantiate ( template ) ).GetComponent<TunnelZoneNew> ();
		zone.SetTunnelLink ( tc );
		// n is the zone's length in 30-unit segments.
		int n	= (int) ( zone.ZoneLength / 30 );
		Frames ( 1 );

		int first	= Clones ( el.Tunnel ).Length;
		// After one frame some segments exist but not all, so building is spread over frames. The
		// gate is not placed yet.
		Assert.InRange ( first, 1, n - 1 );
		Assert.Empty ( Clones ( zone.StarGate ) );
		// The waypoint is the only static-object clone on the tunnel axis. It stands on the newest
		// built segment.
		GameObject waypoint	= Clones ( el.StaticObject ).Single ( g => g.transform.position.x == 0 && g.transform.position.y == 0 );
		Assert.Equal ( s + 30 * ( first - 1 ), waypoint.transform.position.z );

		// Up to 300 frames are run until the gate appears, then one more so the last frame's work
		// settles.
		for ( int i = 0; i < 300 && Clones ( zone.StarGate ).Length == 0; i++ )
			Frames ( 1 );
		Frames ( 1 );
		GameObject[] segments	= Clones ( el.Tunnel );
		// Segments lie end to end from the spawn z, at s, s + 30, up to s + 30(n - 1), each turned
		// so its local up points along world forward.
		Assert.Equal ( Enumerable.Range ( 0, n ).Select ( j => new Vector3 ( 0, 0, s + 30 * j ) ), segments.Select ( g => g.transform.position ).OrderBy ( p => p.z ) );
		Assert.All ( segments, g => Assert.Equal ( Vector3.forward, g.transform.rotation * Vector3.up ) );
		// The controller's defaults: one dynamic, two static obstacles and one essence a segment.
		Assert.Equal ( n, Clones ( el.DynamicObject ).Length );
		// Two static obstacles per segment, plus the waypoint.
		Assert.Equal ( 2 * n + 1, Clones ( el.StaticObject ).Length );
		Assert.Equal ( n, Clones ( el.Collectible ).Length );
		// Collectibles fall between 12 before the zone's start and 18 before its end.
		Assert.All ( Clones ( el.Collectible ), g => Assert.InRange ( g.transform.position.z, s - 12, s + 30 * n - 18 ) );
		// The gate sits 10 below the axis, 15 short of the zone's end. The waypoint has moved to
		// the end itself.
		Assert.Equal ( new Vector3 ( 0, -10, s + 30 * n - 15 ), Clones ( zone.StarGate ).Single ().transform.position );
		Assert.Equal ( new Vector3 ( 0, 0, s + 30 * n ), waypoint.transform.position );
		Assert.Empty ( Engine.Errors );

		// DeleteZone removes the zone's essences too, not only its segments.
		zone.DeleteZone ();
		Frames ( 1 );
		Assert.Empty ( Clones ( el.Collectible ) );

		// Elements with no tunnel still get their obstacles.
		tc.WaterTunnel	= tc.AirTunnel = tc.EarthTunnel = tc.FireTunnel = null;
		zone	= ( (GameObject) Object.Instantiate ( template ) ).GetComponent<TunnelZoneNew> ();
		zone.SetTunnelLink ( tc );
		Frames ( 1 );
		Assert.Empty ( Engine.Errors );
		// Even with every tunnel prefab set to null, a new zone spawns more than one static
		// obstacle and logs no errors.
		Assert.True ( Clones ( zone._elements.StaticObject ).Length > 1 );
	}

	[Fact]
	public void EssenceManagerChangesHealthByOneWhateverTheAmount () {
		// Health lives in static state, so the test reads its starting value instead of assuming
		// one.
		float health	= EssenceManager.GetHealth ();
		EssenceManager.AddHealth ( 5 );
		Assert.Equal ( health + 1, EssenceManager.GetHealth () );
		EssenceManager.SubHealth ( 3 );
		EssenceManager.SubHealth ( 0.5f );
		// Each call changes health by exactly 1: +5 adds 1, and -3 then -0.5 take 2, for a net of
		// -1.
		Assert.Equal ( health - 1, EssenceManager.GetHealth () );
	}

	static Rigidbody[] Rocks () {
		// Every rigidbody in the scene; in this test only spawned rocks have one.
		return Object.FindObjectsOfType ( typeof ( Rigidbody ) ).Cast<Rigidbody> ().ToArray ();
	}

	[Fact]
	public void RockSpawnerSpawnsBatchesInRangeAndPushesThemDown () {
		GameObject o	= Make ( "Spawner", typeof ( RockSpawner ) );
		RockSpawner rs	= o.GetComponent<RockSpawner> ();
		rs.spawnLoc	= rs.eLoc = new GameObject ( "Spot" ).transform;
		rs.spawnLoc.position	= new Vector3 ( 10, 5, 20 );
		rs.spawnGO	= Engine.Template ( "Rock", typeof ( Rigidbody ) );
		rs.spawnRangeX	= new RockSpawner.RangeSet { rMin = -2, rMax = 2 };
		rs.spawnRangeZ	= new RockSpawner.RangeSet { rMin = -1, rMax = 1 };
		rs.eForceR	= new RockSpawner.RangeSet ();
		rs.timerR	= new RockSpawner.RangeSet { rMin = 0.2f, rMax = 0.2f };
		rs.spawnNum	= 3;
		rs.timerSpawn	= true;
		rs.rForceDown	= 5;
		rs.randOffSpawn	= true;
		o.active	= true;
		Frames ( 1 );
		// Start's batch, and Update's first, as the timer starts run out.
		Assert.Equal ( 6, Rocks ().Length );
		// Five more frames (0.1 s) are short of the 0.2 s timer, so nothing new spawns.
		Frames ( 5 );
		Assert.Equal ( 6, Rocks ().Length );
		Frames ( 10 );
		Rigidbody[] rocks	= Rocks ();
		// By 0.32 s the timer has fired once more, adding a third batch of 3.
		Assert.Equal ( 9, rocks.Length );
		Assert.All ( rocks, r => {
			// Offsets stay within spawnLoc (10, 5, 20) plus spawnRangeX ±2 on x and spawnRangeZ ±1
			// on z.
			Assert.InRange ( r.transform.position.x, 8, 12 );
			Assert.InRange ( r.transform.position.z, 19, 21 );
			Assert.True ( r.velocity.y < 0 );
		} );

		// Turned rocks are pushed along the spawner's down only.
		Vector3 before	= rocks[1].velocity;
		Object.Destroy ( rocks[0].gameObject );
		Frames ( 2 );
		Assert.Equal ( before.x, rocks[1].velocity.x, 4 );
		Assert.Equal ( before.z, rocks[1].velocity.z, 4 );
		// The spawner keeps pushing live rocks: their downward speed grows while x and z are
		// unchanged.
		Assert.True ( rocks[1].velocity.y < before.y );
		// Nothing outside shows the list: the stand-in does not throw on a destroyed rigidbody.
		object list	= typeof ( RockSpawner ).GetField ( "spawnArray", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance ).GetValue ( rs );
		// The private spawnArray drops the destroyed rock, leaving the other 8.
		Assert.Equal ( 8, ( (System.Collections.IList) list ).Count );
		Assert.Empty ( Engine.Errors );
	}

	[Fact]
	public void DynamicObstacleRisesItsPopupHeightOnlyWithThePlayerInReach () {
		GameObject cam	= Make ( "Cam" );
		cam.tag	= "MainCamera";
		cam.active	= true;
		GameObject player	= Make ( "PLAYER", typeof ( PlayerController ), typeof ( TrailRenderer ) );
		player.tag	= "Player";
		player.active	= true;
		GameObject near	= Make ( "Near", typeof ( DynamicObstacle ) );
		near.transform.position	= new Vector3 ( 0, 0, 50 );
		GameObject far	= Make ( "Far", typeof ( DynamicObstacle ) );
		far.transform.position	= new Vector3 ( 0, 0, 100000 );
		// The far obstacle is linked by hand, while the near one finds the tagged player for
		// itself.
		far.GetComponent<DynamicObstacle> ().SetPlayerLink ( player );
		foreach ( GameObject g in new[] { near, far } ) {
			// Not a multiple of the 0.12 step, so the last step is cut.
			g.GetComponent<DynamicObstacle> ()._popupHeight = 1;
			g.active	= true;
		}
		Frames ( 5 );
		// Five steps of 0.12 reach 0.6.
		Assert.Equal ( 0.6f, near.transform.position.y, 4 );
		Frames ( 20 );
		// Eight steps reach 0.96; the ninth would give 1.08 and is cut to the popup height of 1.
		// The far obstacle, out of reach, never rises.
		Assert.Equal ( new Vector3 ( 0, 1, 50 ), near.transform.position );
		Assert.Equal ( new Vector3 ( 0, 0, 100000 ), far.transform.position );
		Assert.Empty ( Engine.Errors );
	}
}
