/*
 * Makes the object wander around its position at Start, adding each frame a SmoothRandom vector
 * taken at speed and scaled per axis by range.
 */
using System;
using UnityEngine;

[Serializable]
public class SmoothRandomPosition : MonoBehaviour
{
    public float speed;

    public Vector3 range;

    private Perlin noise;

    private Vector3 position;

    public SmoothRandomPosition()
    {
        this.speed = 1f;
        this.range = new Vector3(1f, 1f, 1f);
        this.noise = new Perlin();
    }

    public void Start()
    {
        this.position = this.transform.position;
    }

    public void Update()
    {
        this.transform.position = this.position + Vector3.Scale(SmoothRandom.GetVector3(this.speed), this.range);
    }
}
