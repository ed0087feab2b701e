using UnityEngine;

/// <summary>
/// The arrow key the player is turning by, if any.
/// </summary>
public enum turningStates {
	_none_,
	_left_,
	_right_
}
