using UnityEngine;

/// <summary>
/// What occupies a cell of the tunnel grid.
/// </summary>
public enum GridType {
	None,
	Static,
	Dynamic,
	Essence
}
