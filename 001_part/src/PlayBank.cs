/*
 * Draws a BANK button in the top-left corner; clicking it plays the animation clip named Bank.
 */
using UnityEngine;

public class PlayBank : MonoBehaviour
{
	public Animation myAnimation;

	private AnimationState myAnimationState;

	void Awake()
	{
		myAnimationState = myAnimation["Bank"];
	}

	void OnGUI()
	{
		Rect buttonPosition = new Rect (10, 10, 50, 50);
		if (GUI.Button(buttonPosition, "BANK")) {
			myAnimation.Play("Bank");
		}
	}


}
