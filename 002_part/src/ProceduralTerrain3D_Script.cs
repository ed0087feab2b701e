using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Builds a heightmap by repeated midpoint subdivision with shrinking noise, then turns it into a
/// mesh, a blend texture and a raycast lightmap, all once in Start.
/// </summary>
[Serializable]
public class ProceduralTerrain3D_Script : MonoBehaviour
{
    public int BaseMeshResolution;

    public int TerrainSubdivisions;

    public float TerrainSize;

    public float TerrainAmplitude;

    public float NoiseAmplitude;

    public Material MeshMaterial;

    public Material ShadowProjectorMaterial;

    public Projector ShadowProjector;

    public Vector3 LightmapSunAngle;

    private Array PointArray;

    public ProceduralTerrain3D_Script()
    {
        this.BaseMeshResolution = 3;
        this.TerrainSubdivisions = 5;
        this.TerrainSize = 100f;
        this.TerrainAmplitude = 1f;
        this.NoiseAmplitude = 0.1f;
        this.LightmapSunAngle = new Vector3(500f, -200f, 0f);
        this.PointArray = new Array();
    }

    public void Start()
    {
        ProceduralTerrain3D_Script terrain = this;
        // Grid side grows as n*2-1 per subdivision: with 3 and 5 passes it goes 3, 5, 9, 17, 33,
        // 65, so the final grid is 65 by 65.
        this.PointArray = terrain.Create2DArray(this.BaseMeshResolution);
        this.PointArray = terrain.AddNoise(this.PointArray, this.TerrainAmplitude);
        for (int i = 0; i < this.TerrainSubdivisions; i++)
        {
            this.PointArray = terrain.Subdivide(this.PointArray);
            // Noise shrinks with the square of the pass: for pass 0 it is 0.1/2 = 0.05, for pass 1
            // it is 0.1/8, so fine detail stays small.
            this.PointArray = terrain.AddNoise(this.PointArray, this.NoiseAmplitude / (float) (2 * (i + 1) * (i + 1)));
        }
        // Spacing is size over point count, not over count minus one, so the drawn grid spans
        // slightly less than TerrainSize.
        float num = this.TerrainSize / (float) this.PointArray.length;
        for (int i = 1; i < this.PointArray.length; i++)
        {
            for (int j = 0; j < this.PointArray.length; j++)
            {
                Vector3 start = new Vector3((i - 1) * num, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[checked(i - 1)], string.Empty, new object[]{j})), j * num);
                Vector3 end = new Vector3(i * num, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i], string.Empty, new object[]{j})), j * num);
                Debug.DrawLine(start, end, Color.red);
            }
        }
        for (int i = 0; i < this.PointArray.length; i++)
        {
            for (int j = 1; j < this.PointArray.length; j++)
            {
                Vector3 start = new Vector3(i * num, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i], string.Empty, new object[]{j - 1})), (j - 1) * num);
                Vector3 end = new Vector3(i * num, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i], string.Empty, new object[]{j})), j * num);
                Debug.DrawLine(start, end, Color.red);
            }
        }
        // The mesh collider must exist before GenerateLightmap, because its raycasts only hit
        // colliders.
        terrain.GenerateMesh(this.PointArray);
        terrain.GenerateTexture(this.PointArray, 128f);
        terrain.GenerateLightmap(128, this.LightmapSunAngle, 5);
    }

    /// <summary>
    /// Returns a square jagged array of boxed zero floats; a dimension of zero gives an empty
    /// array.
    /// </summary>
    public Array Create2DArray(int Dimensions)
    {
        Array array = new Array();
        for (int i = 0; i < Dimensions; i++)
        {
            array[i] = new Array();
            for (int j = 0; j < Dimensions; j++)
            {
                RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, 0f});
            }
        }
        return array;
    }

    /// <summary>
    /// Old points land on even indices of the new grid, and every gap is then filled by averaging
    /// its neighbours.
    /// </summary>
    public Array Subdivide(Array ArrayName)
    {
        ProceduralTerrain3D_Script terrain = this;
        int num = ArrayName.length * 2 - 1;
        Array array = terrain.Create2DArray(num);
        for (int i = 0; i < num; i += 2)
        {
            for (int j = 0; j < num; j += 2)
            {
                RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, RuntimeServices.GetSlice(ArrayName[i / 2], string.Empty, new object[]{j / 2})});
            }
        }
        // Edge midpoints come first; even rows average left and right, odd rows average the points
        // above and below, out to the last row and column.
        for (int i = 0; i < num; i++)
        {
            for (int j = 0; j < (i % 2 == 0 ? num - 2 : num); j += 2)
            {
                if (i % 2 == 0)
                {
                    object value = RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j}), RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j + 2})), 2);
                    RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j + 1, value});
                }
                else
                {
                    object value = RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(array[i - 1], string.Empty, new object[]{j}), RuntimeServices.GetSlice(array[i + 1], string.Empty, new object[]{j})), 2);
                    RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, value});
                }
            }
        }
        // Cell centres average their four edge midpoints, so they must run after the pass above.
        for (int i = 1; i < num - 1; i += 2)
        {
            for (int j = 1; j < num - 1; j += 2)
            {
                object value = RuntimeServices.InvokeBinaryOperator("op_Division", checked (RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(array[i - 1], string.Empty, new object[]{j}), RuntimeServices.GetSlice(array[i + 1], string.Empty, new object[]{j})), RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j - 1})), RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j + 1}))), 4);
                RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, value});
            }
        }
        return array;
    }

    public Array AddNoise(Array ArrayName, float NoiseValue)
    {
        Array array = ArrayName;
        // The last row and column are skipped, so the far edges keep only interpolated heights.
        for (int i = 0; i < array.length - 1; i++)
        {
            for (int j = 0; j < array.length - 1; j++)
            {
                RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j}), UnityEngine.Random.Range(NoiseValue * -1f, NoiseValue))});
            }
        }
        return array;
    }

    /// <summary>
    /// Vertices are laid out row by row along j with stride length; the triangle and uv indices use
    /// the same j*length+i order and must stay in step with it.
    /// </summary>
    public void GenerateMesh(Array ArrayName)
    {
        ((Component) this).gameObject.AddComponent(typeof (MeshFilter));
        ((Component) this).gameObject.AddComponent("MeshRenderer");
        object obj = ((Component) this).gameObject.AddComponent(typeof (MeshCollider));
        Mesh mesh = (Mesh) RuntimeServices.Coerce(RuntimeServices.GetProperty(((Component) this).GetComponent(typeof (MeshFilter)), "mesh"), typeof (Mesh));
        Vector3[] array = new Vector3[ArrayName.length * ArrayName.length];
        int[] array2 = new int[(ArrayName.length - 1) * (ArrayName.length - 1) * 6];
        Vector2[] array3 = new Vector2[ArrayName.length * ArrayName.length];
        // Reads PointArray rather than the argument, so both must be the same size or the vertex
        // spacing is off.
        float num = this.TerrainSize / (float) this.PointArray.length;
        for (int i = 0; i < ArrayName.length; i++)
        {
            for (int j = 0; j < ArrayName.length; j++)
            {
                array[RuntimeServices.NormalizeArrayIndex(array, j * ArrayName.length + i)] = new Vector3(i * num, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(ArrayName[i], string.Empty, new object[]{j})), j * num);
            }
        }
        int index = 0;
        // Each grid cell makes two triangles, six indices, which matches the array2 size of
        // (n-1)^2*6.
        for (int i = 0; i < ArrayName.length - 1; i++)
        {
            for (int j = 0; j < ArrayName.length - 1; j++)
            {
                array2[RuntimeServices.NormalizeArrayIndex(array2, index++)] = j * ArrayName.length + i;
                array2[RuntimeServices.NormalizeArrayIndex(array2, index++)] = (j + 1) * ArrayName.length + i;
                array2[RuntimeServices.NormalizeArrayIndex(array2, index++)] = j * ArrayName.length + i + 1;
                array2[RuntimeServices.NormalizeArrayIndex(array2, index++)] = (j + 1) * ArrayName.length + i;
                array2[RuntimeServices.NormalizeArrayIndex(array2, index++)] = (j + 1) * ArrayName.length + i + 1;
                array2[RuntimeServices.NormalizeArrayIndex(array2, index++)] = j * ArrayName.length + i + 1;
            }
        }
        // UVs run 0 to 1 across the grid; a one-point grid divides by zero here.
        float num2 = 1f / checked (ArrayName.length - 1);
        for (int i = 0; i < ArrayName.length; i++)
        {
            for (int j = 0; j < ArrayName.length; j++)
            {
                array3[RuntimeServices.NormalizeArrayIndex(array3, j * ArrayName.length + i)] = new Vector3(i * num2, (float) j * num2);
            }
        }
        mesh.vertices = array;
        mesh.triangles = array2;
        mesh.uv = array3;
        // The collider gets the mesh before normals and bounds are recomputed.
        RuntimeServices.SetProperty(obj, "mesh", mesh);
        ((Component) this).renderer.material = this.MeshMaterial;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Alpha is height divided by TerrainAmplitude, so heights outside 0 to 1 times the amplitude
    /// clamp in the blend map. The resolution argument is not used.
    /// </summary>
    public void GenerateTexture(Array TerrainArray, float TextureResolution)
    {
        Texture2D texture2D = new Texture2D(TerrainArray.length, TerrainArray.length);
        for (int i = 0; i < TerrainArray.length; i++)
        {
            for (int j = 0; j < TerrainArray.length; j++)
            {
                // A zero TerrainAmplitude would divide by zero here.
                float num = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.GetSlice(TerrainArray[i], string.Empty, new object[]{j}), TerrainAmplitude));
                Color color = new Color(1f, 1f, 1f, num);
                texture2D.SetPixel(i, j, color);
            }
        }
        texture2D.Apply();
        ((Component) this).renderer.material.SetTexture("_BlendMap", texture2D);
    }

    /// <summary>
    /// Casts one ray per lightmap texel from far back along the light direction and marks the hit
    /// point's texture coordinate white.
    /// </summary>
    public void GenerateLightmap(int LightmapResolution, Vector3 LightAngle, int SmoothPasses)
    {
        Texture2D texture2D = new Texture2D(LightmapResolution, LightmapResolution);
        float num = this.TerrainSize / (float) LightmapResolution;
        for (int i = 0; i < LightmapResolution; i++)
        {
            for (int j = 0; j < LightmapResolution; j++)
            {
                Vector3 vector = new Vector3(i * num, 0f, j * num);
                RaycastHit raycastHit = default(RaycastHit);
                // The ray starts 1000 light-vectors back so it begins above the terrain for any
                // angle that points downward.
                if (Physics.Raycast(vector - LightAngle * 1000f, LightAngle, out raycastHit, 5000000f))
                {
                    // A UV of exactly 1 maps to index LightmapResolution, one past the last pixel.
                    texture2D.SetPixel(checked ((int) (raycastHit.textureCoord.x * (float) LightmapResolution)), checked ((int) (raycastHit.textureCoord.y * (float) LightmapResolution)), Color.white);
                }
                Debug.DrawLine(vector - LightAngle, raycastHit.point, Color.yellow);
            }
        }
        texture2D.Apply();
        ((Component) this).renderer.material.SetTexture("_LightMap", texture2D);
        // Box blur done in place, so pixels already smoothed feed their later neighbours in the
        // same pass.
        for (int i = 0; i < SmoothPasses; i++)
        {
            for (int j = 0; j < LightmapResolution; j++)
            {
                for (int k = 0; k < LightmapResolution; k++)
                {
                    float num2 = texture2D.GetPixel(j, k).r;
                    int num3 = 1;
                    if (j + 1 < LightmapResolution)
                    {
                        num2 += texture2D.GetPixel(j + 1, k).r;
                        num3++;
                    }
                    if (j - 1 >= 0)
                    {
                        num2 += texture2D.GetPixel(j - 1, k).r;
                        num3++;
                    }
                    if (k + 1 < LightmapResolution)
                    {
                        num2 += texture2D.GetPixel(j, k + 1).r;
                        num3++;
                    }
                    if (k - 1 >= 0)
                    {
                        num2 += texture2D.GetPixel(j, k - 1).r;
                        num3++;
                    }
                    num2 /= (float) num3;
                    texture2D.SetPixel(j, k, new Color(num2, num2, num2, 1f));
                }
            }
        }
        texture2D.Apply();
        ((Component) this).renderer.material.SetTexture("_LightMap", texture2D);
        // The orthographic size equals the terrain size so the projected shadow covers the whole
        // terrain.
        this.ShadowProjector.orthographic = true;
        this.ShadowProjector.orthographicSize = this.TerrainSize;
        this.ShadowProjector.material = this.ShadowProjectorMaterial;
        this.ShadowProjector.material.SetTexture("_ShadowTex", texture2D);
    }

    public void Main()
    {
    }
}
