/*
 * Fades the child mesh's _TintColor alpha linearly to zero over the clip's length while the
 * animation plays. DestroyThis removes the whole GameObject.
 */
using UnityEngine;

public class DestroyOnAnimation : MonoBehaviour {
	
	public AnimationClip clip;
	
	private float fadeTime;
	private float timing;

	private Material textMat;
	private Color startTint;
	
	public void Start()
	{
		fadeTime = clip.length;
		textMat = GetComponentInChildren<MeshRenderer>().material;
		startTint = textMat.GetColor ("_TintColor");
	}
	
	public void Update()
	{
		if (timing < fadeTime && animation.isPlaying) {
			// Halfway through the clip, alpha is 0.5 times the starting alpha.
			textMat.SetColor("_TintColor", new Color(startTint.r, startTint.g, startTint.b, (1.0f - (timing / fadeTime))*startTint.a));
			timing += Time.deltaTime;
		}
	}
	
	public void DestroyThis()
	{
		Destroy(gameObject);
	}
}
