// Stand-in for the engine's bundled standard-asset scripts that the game uses: Perlin and
// SmoothRandom (smooth noise), GrayscaleEffect (the camera's grayscale filter, here only its
// enabled flag, as nothing is drawn), MeshCombineUtility.MeshInstance and WaveAnimation (a mesh
// wave that nothing here draws). Written from the game's calls, not from the assets' code.
using System;
using UnityEngine;

/// <summary>Smooth one-dimensional gradient noise.</summary>
public class Perlin
{
	/// <summary>Noise in -1..1 that changes smoothly with x and is 0 at whole numbers.</summary>
	public float Noise(float x)
	{
		int i = (int)Math.Floor(x);
		float f = x - i;
		float fade = f * f * f * (f * (f * 6 - 15) + 10);
		float a = Gradient(i) * f, b = Gradient(i + 1) * (f - 1);
		return Math.Clamp(2 * (a + (b - a) * fade), -1f, 1f);
	}

	static float Gradient(int i)
	{
		uint h = (uint)i * 2654435761u;
		h ^= h >> 15;
		h *= 2246822519u;
		h ^= h >> 13;
		return (h & 0xffff) / 32767.5f - 1;
	}
}

public static class SmoothRandom
{
	static readonly Perlin noise = new Perlin();

	/// <summary>Each axis in -1..1, moving smoothly with game time at that speed.</summary>
	public static Vector3 GetVector3(float speed)
	{
		float t = Time.time * speed;
		return new Vector3(noise.Noise(t + 0.5f), noise.Noise(t + 101.5f), noise.Noise(t + 203.5f));
	}
}

public class GrayscaleEffect : MonoBehaviour { }

public class WaveAnimation : MonoBehaviour { }

public class MeshCombineUtility
{
	public struct MeshInstance { }
}
