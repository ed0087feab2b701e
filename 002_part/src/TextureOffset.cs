/*
 * Scrolls the material's main texture diagonally, moving its offset by scrollSpeed per second on
 * both axes.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureOffset : MonoBehaviour
{
    public float scrollSpeed;

    public TextureOffset()
    {
        this.scrollSpeed = 0.25f;
    }

    public void FixedUpdate()
    {
        float offset = Time.time * this.scrollSpeed;
        this.renderer.material.mainTextureOffset = new Vector2(offset, offset);
    }
}
