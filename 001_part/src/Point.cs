using UnityEngine;

/// <summary>
/// A cell of the tunnel grid: x is the column around the tube, y the row along it.
/// </summary>
public struct Point {
	public int x;
	public int y;

	public Point(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
