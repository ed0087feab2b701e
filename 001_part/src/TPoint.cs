using UnityEngine;

/// <summary>
/// A place on the tunnel wall: Position along z, Rotation around z in degrees, and an Offset
/// toward the axis.
/// </summary>
public struct TPoint {
	public float Position;
	public float Rotation;
	public float Offset;
}
