/*
 * Plays a sprite sheet of uvAnimationTileX by uvAnimationTileY frames at framesPerSecond by moving
 * the material's _MainTex offset and scale each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureAnimation : MonoBehaviour
{
    public int uvAnimationTileX;

    public int uvAnimationTileY;

    public float framesPerSecond;

    private Material mat;

    private Vector2 size;

    private Vector2 offset;

    private float sizeScale;

    private int index;

    public TextureAnimation()
    {
        this.uvAnimationTileX = 9;
        this.uvAnimationTileY = 1;
        this.framesPerSecond = 9f;
    }

    public void Start()
    {
        this.mat = this.renderer.material;
        // Each frame samples one whole tile of the sheet.
        this.sizeScale = 1f;
    }

    public void Update()
    {
        this.index = (int) (Time.time * this.framesPerSecond);
        this.index %= this.uvAnimationTileX * this.uvAnimationTileY;
        this.size.x = this.sizeScale / this.uvAnimationTileX;
        this.size.y = this.sizeScale / this.uvAnimationTileY;
        this.offset.x = (this.index % this.uvAnimationTileX) * this.size.x;
        // Frames run left to right, then downward from the top row, since v starts at the bottom.
        // With 9 by 1 tiles at 9 fps and Time.time 2.5, index is 22 % 9 = 4, giving offset (4/9,
        // 0).
        this.offset.y = 1f - this.size.y - (this.index / this.uvAnimationTileX) * this.size.y;
        this.mat.SetTextureOffset("_MainTex", this.offset);
        this.mat.SetTextureScale("_MainTex", this.size);
    }
}
