/*
 * Builds a random terrain heightmap and turns it into a rendered, collidable mesh with a blend
 * texture and a raycast lightmap. Start runs the whole pipeline. It makes a
 * BaseMeshResolution-square grid of zero heights in PointArray and adds noise. It then doubles the
 * grid with Subdivide again and again, adding smaller noise each time, so with the defaults 3
 * points per side grow to 5, 9, 17, 33 and finally 65. The grid then feeds GenerateMesh,
 * GenerateTexture and GenerateLightmap in that order. The later two write into the material
 * GenerateMesh assigns, and the lightmap rays can only hit the MeshCollider GenerateMesh creates.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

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

    /// <summary>
    /// Square grid of heights, an Array of row Arrays holding boxed floats; the first index is the
    /// x column and the second the z row, as both the debug lines and GenerateMesh read it.
    /// </summary>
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
        this.PointArray = this.Create2DArray(this.BaseMeshResolution);
        this.PointArray = this.AddNoise(this.PointArray, this.TerrainAmplitude);
        for (int i = 0; i < this.TerrainSubdivisions; i++)
        {
            this.PointArray = this.Subdivide(this.PointArray);
            // Noise shrinks with each pass: with NoiseAmplitude 0.1 the range is ±0.05 after the
            // first subdivision, ±0.0125 after the second and about ±0.0056 after the third.
            this.PointArray = this.AddNoise(this.PointArray, this.NoiseAmplitude / (2 * (i + 1) * (i + 1)));
        }
        // Spacing is TerrainSize over the point count, so the last point sits at (n-1)/n of
        // TerrainSize: with 65 points and size 100 spacing is about 1.54 and the grid ends near
        // 98.5.
        float spacing = this.TerrainSize / this.PointArray.length;
        // Draws the grid in red as a debug aid; this loop joins neighbours along x, the next one
        // along z.
        for (int i = 1; i < this.PointArray.length; i++)
        {
            for (int j = 0; j < this.PointArray.length; j++)
            {
                Vector3 start = new Vector3((i - 1) * spacing, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i - 1], string.Empty, new object[]{j})), j * spacing);
                Vector3 end = new Vector3(i * spacing, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i], string.Empty, new object[]{j})), j * spacing);
                Debug.DrawLine(start, end, Color.red);
            }
        }
        for (int i = 0; i < this.PointArray.length; i++)
        {
            for (int j = 1; j < this.PointArray.length; j++)
            {
                Vector3 start = new Vector3(i * spacing, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i], string.Empty, new object[]{j - 1})), (j - 1) * spacing);
                Vector3 end = new Vector3(i * spacing, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(this.PointArray[i], string.Empty, new object[]{j})), j * spacing);
                Debug.DrawLine(start, end, Color.red);
            }
        }
        this.GenerateMesh(this.PointArray);
        this.GenerateTexture(this.PointArray, 128f);
        this.GenerateLightmap(128, this.LightmapSunAngle, 5);
    }

    /// <summary>
    /// Returns a Dimensions-square Array of row Arrays with every cell a boxed 0f; zero or negative
    /// Dimensions leaves it empty.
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
    /// Returns a new (2n-1)-square grid and leaves the input untouched, so 3 points per side become
    /// 5. Old points land on even indices and edge midpoints are averaged from them. Cell centres
    /// come last, because each centre averages the four edge midpoints around it.
    /// </summary>
    public Array Subdivide(Array TerrainArray)
    {
        int size = TerrainArray.length * 2 - 1;
        Array array = this.Create2DArray(size);
        for (int i = 0; i < size; i += 2)
        {
            for (int j = 0; j < size; j += 2)
            {
                RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, RuntimeServices.GetSlice(TerrainArray[i / 2], string.Empty, new object[]{j / 2})});
            }
        }
        // Edge midpoints come first; even rows average left and right, odd rows average the points
        // above and below, out to the last row and column.
        for (int i = 0; i < size; i++)
        {
            // Even rows stop two short of the end because each step writes j+1 from j and j+2. For
            // size 5, row 0 fills columns 1 and 3, and row 1 fills columns 0, 2 and 4 from rows 0
            // and 2.
            for (int j = 0; j < (i % 2 == 0 ? size - 2 : size); j += 2)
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
        // Cell centres sit at odd-odd positions; for size 5 these are (1,1), (1,3), (3,1) and
        // (3,3).
        for (int i = 1; i < size - 1; i += 2)
        {
            for (int j = 1; j < size - 1; j += 2)
            {
                object value = RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(array[i - 1], string.Empty, new object[]{j}), RuntimeServices.GetSlice(array[i + 1], string.Empty, new object[]{j})), RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j - 1})), RuntimeServices.GetSlice(array[i], string.Empty, new object[]{j + 1})), 4);
                RuntimeServices.SetSlice(array[i], string.Empty, new object[]{j, value});
            }
        }
        return array;
    }

    /// <summary>
    /// Adds a uniform random offset in [-NoiseValue, NoiseValue] in place and returns the same
    /// Array. The loops stop at length-1, so the last row and column keep their heights, and with
    /// length 1 nothing changes.
    /// </summary>
    public Array AddNoise(Array TerrainArray, float NoiseValue)
    {
        for (int i = 0; i < TerrainArray.length - 1; i++)
        {
            for (int j = 0; j < TerrainArray.length - 1; j++)
            {
                RuntimeServices.SetSlice(TerrainArray[i], string.Empty, new object[]{j, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(TerrainArray[i], string.Empty, new object[]{j}), UnityEngine.Random.Range(NoiseValue * -1f, NoiseValue))});
            }
        }
        return TerrainArray;
    }

    /// <summary>
    /// Adds a MeshFilter, MeshRenderer and MeshCollider, then builds the mesh from the grid. Vertex
    /// (i, j) goes to index j*n+i at x = i*spacing and z = j*spacing, with its height from the
    /// grid. Spacing comes from PointArray's length, which equals TerrainArray's when Start calls
    /// it.
    /// </summary>
    public void GenerateMesh(Array TerrainArray)
    {
        this.gameObject.AddComponent(typeof (MeshFilter));
        this.gameObject.AddComponent("MeshRenderer");
        object meshCollider = this.gameObject.AddComponent(typeof (MeshCollider));
        Mesh mesh = (Mesh) RuntimeServices.Coerce(RuntimeServices.GetProperty(this.GetComponent(typeof (MeshFilter)), "mesh"), typeof (Mesh));
        Vector3[] vertices = new Vector3[TerrainArray.length * TerrainArray.length];
        int[] triangles = new int[(TerrainArray.length - 1) * (TerrainArray.length - 1) * 6];
        Vector2[] uvs = new Vector2[TerrainArray.length * TerrainArray.length];
        float spacing = this.TerrainSize / this.PointArray.length;
        for (int i = 0; i < TerrainArray.length; i++)
        {
            for (int j = 0; j < TerrainArray.length; j++)
            {
                vertices[RuntimeServices.NormalizeArrayIndex(vertices, j * TerrainArray.length + i)] = new Vector3(i * spacing, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(TerrainArray[i], string.Empty, new object[]{j})), j * spacing);
            }
        }
        int index = 0;
        // Each grid cell makes two triangles, six indices, which matches the size of triangles,
        // (n-1)^2*6.
        for (int i = 0; i < TerrainArray.length - 1; i++)
        {
            for (int j = 0; j < TerrainArray.length - 1; j++)
            {
                // For n=3 and cell (0,0) the indices are 0, 3, 1 and then 3, 4, 1, splitting the
                // square along the diagonal from vertex 3 to vertex 1.
                triangles[RuntimeServices.NormalizeArrayIndex(triangles, index++)] = j * TerrainArray.length + i;
                triangles[RuntimeServices.NormalizeArrayIndex(triangles, index++)] = (j + 1) * TerrainArray.length + i;
                triangles[RuntimeServices.NormalizeArrayIndex(triangles, index++)] = j * TerrainArray.length + i + 1;
                triangles[RuntimeServices.NormalizeArrayIndex(triangles, index++)] = (j + 1) * TerrainArray.length + i;
                triangles[RuntimeServices.NormalizeArrayIndex(triangles, index++)] = (j + 1) * TerrainArray.length + i + 1;
                triangles[RuntimeServices.NormalizeArrayIndex(triangles, index++)] = j * TerrainArray.length + i + 1;
            }
        }
        // uv steps by 1/(n-1) so the far edge reaches exactly 1; with 65 points the step is 1/64.
        float uvStep = 1f / (TerrainArray.length - 1);
        for (int i = 0; i < TerrainArray.length; i++)
        {
            for (int j = 0; j < TerrainArray.length; j++)
            {
                uvs[RuntimeServices.NormalizeArrayIndex(uvs, j * TerrainArray.length + i)] = new Vector3(i * uvStep, j * uvStep);
            }
        }
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        RuntimeServices.SetProperty(meshCollider, "mesh", mesh);
        this.renderer.material = this.MeshMaterial;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Pixel (i, j) takes height [i][j], matching the mesh uv layout, stored as height divided by
    /// TerrainAmplitude in the alpha of a white colour; the texture goes to the material's
    /// _BlendMap.
    /// </summary>
    public void GenerateTexture(Array TerrainArray, float TextureResolution)
    {
        Texture2D texture2D = new Texture2D(TerrainArray.length, TerrainArray.length);
        for (int i = 0; i < TerrainArray.length; i++)
        {
            for (int j = 0; j < TerrainArray.length; j++)
            {
                float alpha = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.GetSlice(TerrainArray[i], string.Empty, new object[]{j}), TerrainAmplitude));
                Color color = new Color(1f, 1f, 1f, alpha);
                texture2D.SetPixel(i, j, color);
            }
        }
        texture2D.Apply();
        this.renderer.material.SetTexture("_BlendMap", texture2D);
    }

    /// <summary>
    /// Casts one ray per texel towards a ground-level grid point and paints the first surface hit
    /// white at that hit's mesh uv. It then blurs the result SmoothPasses times and gives it to the
    /// material and to the shadow projector.
    /// </summary>
    public void GenerateLightmap(int LightmapResolution, Vector3 LightAngle, int SmoothPasses)
    {
        Texture2D texture2D = new Texture2D(LightmapResolution, LightmapResolution);
        float spacing = this.TerrainSize / LightmapResolution;
        for (int i = 0; i < LightmapResolution; i++)
        {
            for (int j = 0; j < LightmapResolution; j++)
            {
                Vector3 groundPoint = new Vector3(i * spacing, 0f, j * spacing);
                RaycastHit raycastHit = default(RaycastHit);
                // Each ray starts 1000 LightAngle lengths back from the ground point. With the
                // default (500, -200, 0) that is 500000 units back along x and 200000 up.
                // textureCoord is only meaningful on a MeshCollider.
                if (Physics.Raycast(groundPoint - LightAngle * 1000f, LightAngle, out raycastHit, 5000000f))
                {
                    texture2D.SetPixel((int) (raycastHit.textureCoord.x * LightmapResolution), (int) (raycastHit.textureCoord.y * LightmapResolution), Color.white);
                }
                // On a miss raycastHit stays default, so the yellow line ends at the world origin.
                Debug.DrawLine(groundPoint - LightAngle, raycastHit.point, Color.yellow);
            }
        }
        texture2D.Apply();
        this.renderer.material.SetTexture("_LightMap", texture2D);
        // Blurs in place with a plus-shaped mean of red: an interior texel averages 5 values, an
        // edge texel 4 and a corner 3. Texels earlier in the scan already hold this pass's value
        // when their neighbours read them.
        for (int i = 0; i < SmoothPasses; i++)
        {
            for (int j = 0; j < LightmapResolution; j++)
            {
                for (int k = 0; k < LightmapResolution; k++)
                {
                    float sum = texture2D.GetPixel(j, k).r;
                    int count = 1;
                    if (j + 1 < LightmapResolution)
                    {
                        sum += texture2D.GetPixel(j + 1, k).r;
                        count++;
                    }
                    if (j - 1 >= 0)
                    {
                        sum += texture2D.GetPixel(j - 1, k).r;
                        count++;
                    }
                    if (k + 1 < LightmapResolution)
                    {
                        sum += texture2D.GetPixel(j, k + 1).r;
                        count++;
                    }
                    if (k - 1 >= 0)
                    {
                        sum += texture2D.GetPixel(j, k - 1).r;
                        count++;
                    }
                    sum /= count;
                    texture2D.SetPixel(j, k, new Color(sum, sum, sum, 1f));
                }
            }
        }
        texture2D.Apply();
        this.renderer.material.SetTexture("_LightMap", texture2D);
        this.ShadowProjector.orthographic = true;
        this.ShadowProjector.orthographicSize = this.TerrainSize;
        this.ShadowProjector.material = this.ShadowProjectorMaterial;
        this.ShadowProjector.material.SetTexture("_ShadowTex", texture2D);
    }
}
