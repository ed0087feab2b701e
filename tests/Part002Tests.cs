/*
 * Tests the start menu, the procedural terrain and several small visual effects. The menu tests
 * click buttons by label and read Engine.Drawn or the scene and quit flags. The terrain test
 * inspects the mesh, textures and shadow projector it builds and calls its grid helpers directly.
 * The effect tests read material values after a known number of frames.
 */
using UnityEngine;
using Xunit;

/// <summary>The 002 scripts: the start menu, the procedural terrain and the small effects.</summary>
public class Part002Tests : EngineTest {

	[Fact]
	public void StartMenuPlayLoadsProto () {
		bool loaded	= false;
		// The scene loader is replaced by a flag, so the test proves PLAY requests the load
		// without building the scene.
		Engine.Scenes["Proto"]	= () => loaded = true;
		// Created active, the menu wakes at once; the queued click is handled on the next frame.
		new GameObject ( "Menu", typeof ( StartMenuGUI ) );
		Engine.Click ( "PLAY" );
		Frames ( 1 );
		Assert.True ( loaded );
	}

	[Fact]
	public void StartMenuAboutAndCreditsReturnToTheMainScreen () {
		new GameObject ( "Menu", typeof ( StartMenuGUI ) );
		foreach ( string screen in new[] { "ABOUT", "Credits" } ) {
			// Buttons are clicked by their upper-case label, while the text area opens with the
			// screen name as cased in the array.
			Engine.Click ( screen.ToUpper () );
			// Two frames: one to take the click, one to draw the new screen.
			Frames ( 2 );
			Assert.DoesNotContain ( "button: PLAY", Engine.Drawn );
			Assert.StartsWith ( "text area: " + screen, Engine.Drawn[0] );
			Engine.Click ( "RETURN TO MAIN MENU" );
			Frames ( 2 );
			Assert.Equal ( new[] { "label: FINAL SPARK", "button: PLAY", "button: ABOUT", "button: CREDITS", "button: QUIT" }, Engine.Drawn );
		}
	}

	[Fact]
	public void StartMenuQuitEndsTheRunOffAWebPlayer () {
		new GameObject ( "Menu", typeof ( StartMenuGUI ) );
		Engine.Click ( "QUIT" );
		Frames ( 1 );
		// Engine.Quit records that the run was asked to end.
		Assert.True ( Engine.Quit );
	}

	[Fact]
	public void TerrainBuildsMeshBlendMapRaycastLightmapAndShadow () {
		Projector shadow	= new GameObject ( "Shadow", typeof ( Projector ) ).GetComponent<Projector> ();
		GameObject o	= Make ( "Terrain", typeof ( ProceduralTerrain3D_Script ) );
		ProceduralTerrain3D_Script t	= o.GetComponent<ProceduralTerrain3D_Script> ();
		t.BaseMeshResolution	= 3;
		t.TerrainSubdivisions	= 2;
		t.MeshMaterial	= new Material ();
		t.ShadowProjectorMaterial	= new Material ();
		t.ShadowProjector	= shadow;
		o.active	= true;
		Frames ( 1 );
		Assert.Empty ( Engine.Errors );

		// Side 2^2 * (3 - 1) + 1 = 9.
		Mesh mesh	= o.GetComponent<MeshFilter> ().sharedMesh;
		// A 9 by 9 grid has 81 vertices.
		Assert.Equal ( 81, mesh.vertices.Length );
		// 8 by 8 cells, each two triangles of 3 indices: 384.
		Assert.Equal ( 8 * 8 * 6, mesh.triangles.Length );
		Assert.Same ( mesh, o.GetComponent<MeshCollider> ().mesh );
		Material m	= o.renderer.material;
		Assert.Same ( t.MeshMaterial, m );
		Texture blend	= m.GetTexture ( "_BlendMap" );
		// The blend map holds one texel per vertex.
		Assert.Equal ( new[] { 9, 9 }, new[] { blend.width, blend.height } );
		Texture2D light	= (Texture2D) m.GetTexture ( "_LightMap" );
		Assert.Equal ( new[] { 128, 128 }, new[] { light.width, light.height } );
		// The middle of the lightmap lies well inside the terrain, where every ray hits.
		Assert.True ( light.GetPixel ( 64, 64 ).r > 0 );

		Assert.True ( shadow.orthographic );
		Assert.Equal ( t.TerrainSize, shadow.orthographicSize );
		Assert.Same ( t.ShadowProjectorMaterial, shadow.material );
		// The projector casts the lightmap itself as its shadow texture, over an orthographic area
		// of the terrain's size.
		Assert.Same ( light, shadow.material.GetTexture ( "_ShadowTex" ) );

		// A flat grid stays flat when subdivided, out to its far edges.
		UnityScript.Lang.Array flat	= t.Create2DArray ( 2 );
		for ( int i = 0; i < 4; i++ )
			( (UnityScript.Lang.Array) flat[i / 2] )[i % 2] = 1f;
		UnityScript.Lang.Array fine	= t.Subdivide ( flat );
		for ( int i = 0; i < 9; i++ )
			Assert.Equal ( 1f, ( (UnityScript.Lang.Array) fine[i / 3] )[i % 3] );
	}

	[Fact]
	public void SmoothRandomPositionMovesWithinRangeOfItsStart () {
		GameObject o	= Make ( "Mover", typeof ( SmoothRandomPosition ) );
		Vector3 start	= new Vector3 ( 10, 20, 30 ), range = new Vector3 ( 1, 2, 3 );
		o.transform.position	= start;
		o.GetComponent<SmoothRandomPosition> ().range = range;
		o.active	= true;
		float moved	= 0;
		Vector3 last	= start;
		for ( int i = 0; i < 500; i++ ) {
			Frames ( 1 );
			Vector3 p	= o.transform.position, d = p - start;
			// All 500 frames (10 s) keep every axis within range of the start. The message prints
			// the position that failed.
			Assert.True ( Mathf.Abs ( d.x ) <= range.x && Mathf.Abs ( d.y ) <= range.y && Mathf.Abs ( d.z ) <= range.z, p.ToString () );
			moved	+= ( p - last ).magnitude;
			last	= p;
		}
		// A path longer than 1 shows the object really moves, not merely stays in range.
		Assert.True ( moved > 1 );
	}

	[Fact]
	public void GrassWindTimeGrowsWithWaveSpeed () {
		GameObject o	= Make ( "Grass", typeof ( MeshRenderer ), typeof ( TerrainGrassWave_Script ) );
		o.GetComponent<TerrainGrassWave_Script> ().WaveSpeed = 0.5f;
		o.active	= true;
		Frames ( 50 );
		// _WindTime grows as WaveSpeed times elapsed time: 0.5 * 50 frames * Engine.Step.
		Assert.Equal ( 0.5f * 50 * Engine.Step, o.renderer.material.GetFloat ( "_WindTime" ), 4 );
	}

	[Fact]
	public void TextureAnimationShowsTheTileOfTheTime () {
		GameObject o	= Make ( "Flames", typeof ( MeshRenderer ), typeof ( TextureAnimation ) );
		TextureAnimation a	= o.GetComponent<TextureAnimation> ();
		a.uvAnimationTileX	= 3;
		a.uvAnimationTileY	= 2;
		o.active	= true;
		Material m	= o.renderer.material;
		// At 9 fps, 0.6 s is tile 5 (column 2, row 1 from the top) and 0.8 s is tile 7, which wraps to 1.
		Frames ( 30 );
		// Offset x is column / 3 and y is 1 - (row + 1) / 2. Tile 5 gives (2/3, 0); the scale is
		// one tile, (1/3, 1/2).
		Assert.Equal ( new Vector2 ( 2 * ( 1f / 3 ), 0 ), m.GetTextureOffset ( "_MainTex" ) );
		Assert.Equal ( new Vector2 ( 1f / 3, 0.5f ), m.GetTextureScale ( "_MainTex" ) );
		Frames ( 10 );
		// Tile 1 is column 1, row 0, giving (1/3, 0.5).
		Assert.Equal ( new Vector2 ( 1f / 3, 0.5f ), m.GetTextureOffset ( "_MainTex" ) );
	}

	[Fact]
	public void TextureOffsetScrollsWithTime () {
		GameObject o	= Make ( "River", typeof ( MeshRenderer ), typeof ( TextureOffset ) );
		o.GetComponent<TextureOffset> ().scrollSpeed = 0.5f;
		o.active	= true;
		Frames ( 50 );
		// Both axes scroll at scrollSpeed times the elapsed time.
		Assert.Equal ( new Vector2 ( Time.time * 0.5f, Time.time * 0.5f ), o.renderer.material.mainTextureOffset );
	}
}
