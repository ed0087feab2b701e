/*
 * Accumulates time scaled by WaveSpeed and passes it each frame to the material's _WindTime, so
 * the value grows by WaveSpeed per second.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainGrassWave_Script : MonoBehaviour
{
    public float WaveSpeed;

    private float WaveValue;

    public TerrainGrassWave_Script()
    {
        this.WaveSpeed = 0.1f;
        this.WaveValue = 0f;
    }

    public void Update()
    {
        this.WaveValue += Time.deltaTime * this.WaveSpeed;
        this.renderer.material.SetFloat("_WindTime", this.WaveValue);
    }
}
