/*
 * Register builds every template once into the static fields below and puts three scene builders
 * into Engine.Scenes. Each builder runs when its scene loads, creates that scene's root objects
 * and points their public fields at those shared templates. Register must therefore run before any
 * scene is built, as Program does before loading "MainMenu". Only the kill screen's essence
 * templates are made anew at each load.
 */
using System;
using UnityEngine;

/// <summary>
/// The three scenes the scripts load by name, built from the game's own classes with blank
/// placeholders (empty textures and meshes, clips of a set length, sphere colliders), and the
/// templates they instantiate.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Set only by Register and read by the builders at each load, so a scene built before Register
	/// would get nulls.
	/// </summary>
	static GameObject player, theCamera, tunnelZone, starGate;
	static GameObject[] tunnels, dynamics, statics, essences;
	static GameObject grass;

	/// <summary>Registers the scenes and the "TunnelZone" resource with the engine stand-in.</summary>
	public static void Register () {
		starGate	= Engine.Template ( "StarGate", typeof ( SphereCollider ) );
		// The star gate is on layer 10, the obstacles from Solid on 11 and the essences on 12.
		starGate.layer	= 10;
		starGate.GetComponent<SphereCollider> ().radius = 20;

		// Elements in the game's order: default, water, air, earth, fire.
		string[] names	= { "Default", "Water", "Air", "Earth", "Fire" };
		tunnels		= new GameObject[5];
		dynamics	= new GameObject[5];
		statics		= new GameObject[5];
		essences	= new GameObject[5];
		// Index i gives one tunnel, dynamic, static and essence template per element; for example,
		// i = 1 gives "Cylinder_water", "WaterDynamic", "WaterStatic" and "WaterEssence".
		for ( int i = 0; i < 5; i++ ) {
			tunnels[i]	= Engine.Template ( "Cylinder_" + names[i].ToLower (), typeof ( MeshFilter ), typeof ( MeshRenderer ) );
			tunnels[i].GetComponent<MeshFilter> ().sharedMesh = new Mesh ();
			dynamics[i]	= Solid ( names[i] + "Dynamic", 11, typeof ( DynamicObstacle ) );
			statics[i]	= Solid ( names[i] + "Static", 11 );
			essences[i]	= Solid ( names[i] + "Essence", 12, typeof ( Essence ) );
		}
		// Only earth has a second static template, wired to EarthStatic2 in Proto.
		grass		= Solid ( "EarthStatic2", 11 );

		tunnelZone	= Engine.Template ( "TunnelZone", typeof ( TunnelZone ) );
		tunnelZone.GetComponent<TunnelZone> ().StarGate = starGate;
		// Resources.Load("TunnelZone") looks up this dictionary, so scripts loading that path get
		// this template with its star gate already set.
		Engine.Assets["TunnelZone"] = tunnelZone;

		// Built once, so every load of Proto hands its controller the same player and camera
		// templates.
		player		= Player ();
		theCamera	= Camera ();

		// Each load prints "scene: NAME" before building, which marks scene changes in the
		// program's output.
		Engine.Scenes["MainMenu"]	= () => Load ( "MainMenu", MainMenu );
		Engine.Scenes["Proto"]		= () => Load ( "Proto", Proto );
		Engine.Scenes["KillScreen"]	= () => Load ( "KillScreen", KillScreen );
	}

	static void Load ( string name, Action build ) {
		Console.WriteLine ( "scene: " + name );
		build ();
	}

	static void MainMenu () {
		GameObject menu = new GameObject ( "MainMenu", typeof ( MainMenuGUI ), typeof ( MainMenuGenerator ) );
		menu.GetComponent<MainMenuGUI> ().backdrop = Blank ( "backdrop" );
		MainMenuGenerator gen	= menu.GetComponent<MainMenuGenerator> ();
		// The menu takes no default tunnel; index 0 is used only in Proto.
		gen.WaterTunnel		= tunnels[1];
		gen.AirTunnel		= tunnels[2];
		gen.EarthTunnel		= tunnels[3];
		gen.FireTunnel		= tunnels[4];
		gen.StarGate		= starGate;
	}

	static void Proto () {
		TunnelController tc	= new GameObject ( "TunnelGenerator", typeof ( TunnelController ) ).GetComponent<TunnelController> ();
		tc.PlayerObject		= player;
		tc.TheCamera		= theCamera;
		tc.DefaultTunnel	= tunnels[0];
		tc.DefaultDynamic	= dynamics[0];
		tc.DefaultStatic	= statics[0];
		tc.DefaultEssence	= essences[0];
		tc.WaterTunnel		= tunnels[1];
		tc.WaterDynamic		= dynamics[1];
		tc.WaterStatic		= statics[1];
		tc.WaterEssence		= essences[1];
		tc.AirTunnel		= tunnels[2];
		tc.AirDynamic		= dynamics[2];
		tc.AirStatic		= statics[2];
		tc.AirEssence		= essences[2];
		tc.EarthTunnel		= tunnels[3];
		tc.EarthDynamic		= dynamics[3];
		tc.EarthStatic		= statics[3];
		tc.EarthStatic2		= grass;
		tc.EarthEssence		= essences[3];
		tc.FireTunnel		= tunnels[4];
		tc.FireDynamic		= dynamics[4];
		tc.FireStatic		= statics[4];
		tc.FireEssence		= essences[4];
	}

	static void KillScreen () {
		GameObject screen	= new GameObject ( "KillScreen", typeof ( KillScreenGUI ), typeof ( DataManager ) );
		KillScreenGUI gui	= screen.GetComponent<KillScreenGUI> ();
		gui.backdrop		= Blank ( "backdrop" );
		// These four essence templates, unlike the rest, are made again at every kill-screen load.
		gui.earthEssence	= Engine.Template ( "EarthEssence", typeof ( MeshRenderer ) );
		gui.windEssence		= Engine.Template ( "WindEssence", typeof ( MeshRenderer ) );
		gui.fireEssence		= Engine.Template ( "FireEssence", typeof ( MeshRenderer ) );
		gui.waterEssence	= Engine.Template ( "WaterEssence", typeof ( MeshRenderer ) );
	}

	/// <summary>The player: model, trail, collider, the four life spheres and the popups.</summary>
	static GameObject Player () {
		GameObject p	= Engine.Template ( "Player", typeof ( PlayerController ), typeof ( ScorePopup ), typeof ( TrailRenderer ),
		                                  typeof ( MeshRenderer ), typeof ( SphereCollider ), typeof ( Rigidbody ) );
		p.tag		= "Player";
		p.GetComponent<SphereCollider> ().radius = 1;
		string[] spheres	= { "EarthSphere", "WaterSphere", "FireSphere", "WindSphere" };
		for ( int i = 0; i < 4; i++ ) {
			// Places the spheres one unit from the centre at 90 degree steps in the xy-plane. For
			// i = 0 the position stays Vector3.up, i = 1 turns it to (-1, 0, 0), i = 2 to (0, -1,
			// 0) and i = 3 to (1, 0, 0), so earth, water, fire and wind sit up, left, down and
			// right.
			Child ( p, spheres[i], typeof ( TrailRenderer ) ).transform.localPosition = Quaternion.Euler ( 0, 0, 90 * i ) * Vector3.up;
		}

		PlayerController pc	= p.GetComponent<PlayerController> ();
		ScorePopup popup	= p.GetComponent<ScorePopup> ();
		pc.collectedEffect	= Engine.Template ( "CollectedEffect", typeof ( ParticleEmitter ), typeof ( TimedDelete ) );
		// The controller and the popup point at each other, so either can reach the other.
		pc.popupRef		= popup;
		popup.pRef		= pc;
		popup.textNumRef	= Popup ( "NumberPopup" );
		popup.textLifeRef	= Popup ( "LifePopup" );
		popup.gainRef		= Engine.Template ( "GainEffect", typeof ( ParticleEmitter ), typeof ( TimedDelete ) );
		popup.loseRef		= Engine.Template ( "LoseEffect", typeof ( ParticleEmitter ), typeof ( TimedDelete ) );
		return p;
	}

	/// <summary>The camera with its controller, shake, music, scores, pause and sounds.</summary>
	static GameObject Camera () {
		GameObject c	= Engine.Template ( "Camera", typeof ( UnityEngine.Camera ), typeof ( CameraController ), typeof ( CameraShake ),
		                                  typeof ( MusicManager ), typeof ( DataManager ), typeof ( PauseEffect ), typeof ( GrayscaleEffect ) );
		c.tag		= "MainCamera";
		c.GetComponent<GrayscaleEffect> ().enabled = false;

		CameraController view	= c.GetComponent<CameraController> ();
		// The camera's default offset is 3 up and 10 back along z.
		view._DefaultOffset	= new Vector3 ( 0, 3, -10 );
		view._deadRotateSpeed	= 45;
		view._deadDecreaseSpeed	= 10;

		CameraShake shake	= c.GetComponent<CameraShake> ();
		// The shake moves the camera's own transform.
		shake.toNoise		= c.transform;
		shake.shakeTime		= 0.5f;
		shake.shakeRate		= 10;
		shake.shakeRange	= new Vector3 ( 0.5f, 0.5f, 0 );

		AudioSource[] music	= new AudioSource[4];
		// Four sources sit on the camera itself, with 60-second clips named Music1 to Music4, in
		// the order MusicManager receives them.
		for ( int i = 0; i < 4; i++ ) {
			music[i]	= c.AddComponent<AudioSource> ();
			music[i].clip	= Clip ( "Music" + ( i + 1 ), 60 );
		}
		c.GetComponent<MusicManager> ().musicSources = music;

		SFXTestManager sfx	= Child ( c, "SFX", typeof ( SFXTestManager ) ).GetComponent<SFXTestManager> ();
		sfx.essenceCollection	= Clip ( "EssenceCollection", 0.5f );
		sfx.obstacleHit		= Clip ( "ObstacleHit", 0.5f );
		sfx.stargateHit		= Clip ( "StargateHit", 1 );
		sfx.playerDeath		= Clip ( "PlayerDeath", 1 );
		return c;
	}

	/// <summary>An obstacle or essence: a blank model with a sphere collider on its layer.</summary>
	static GameObject Solid ( string name, int layer, params Type[] scripts ) {
		GameObject o	= Engine.Template ( name, scripts );
		o.AddComponent<MeshRenderer> ();
		// Every obstacle and essence gets a unit sphere collider, the same radius as the player's.
		o.AddComponent<SphereCollider> ().radius = 1;
		o.layer		= layer;
		return o;
	}

	/// <summary>Floating text that removes itself after a while.</summary>
	static GameObject Popup ( string name ) {
		GameObject o	= Engine.Template ( name, typeof ( TimedDelete ) );
		// The text sits on a child object, which the program's screen command finds among the live
		// TextMesh objects.
		Child ( o, "Text", typeof ( TextMesh ) );
		return o;
	}

	static GameObject Child ( GameObject parent, string name, params Type[] types ) {
		GameObject o	= Engine.Template ( name, types );
		o.transform.parent = parent.transform;
		return o;
	}

	static Texture2D Blank ( string name ) {
		// A 1x1 texture whose name is what GUI.DrawTexture records, as in "texture: backdrop".
		Texture2D t	= new Texture2D ( 1, 1 );
		t.name		= name;
		return t;
	}

	static AudioClip Clip ( string name, float length ) {
		// The length is set directly, with no audio data behind it.
		AudioClip a	= new AudioClip ();
		a.name		= name;
		a.length	= length;
		return a;
	}
}
