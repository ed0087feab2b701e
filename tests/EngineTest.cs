using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine stand-in: no objects, time 0, no saved prefs.
/// </summary>
public abstract class EngineTest {

	protected EngineTest () {
		Engine.Reset ();
		Environment.SetEnvironmentVariable ( "PORTAL_USER", null );
	}

	protected static void Frames ( int count ) {
		for ( int i = 0; i < count; i++ )
			Engine.Frame ();
	}

	/// <summary>An inactive scene object, so fields can be set before its scripts wake; set
	/// active to true to wake them.</summary>
	protected static GameObject Make ( string name, params Type[] types ) {
		GameObject o	= new GameObject ( name );
		o.active	= false;
		foreach ( Type t in types )
			o.AddComponent ( t );
		return o;
	}
}
