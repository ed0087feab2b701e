using UnityEngine;

public class AirCylinder : MonoBehaviour {
    
    //numbers to edit
    public float MovementScalar = 1.0F; //scales up the multiplier of movement up or down the cylinder
    public float CurveSpeed;            //the value to increment the radius of the circle
    public float Spacing;               //how far apart the line objects will be
    public float Precision;             //how many line objects will exist at once
    public float Radius;                //the radius of the target circle

    LineRenderer line;                  //lines to display air cylinder
    Transform trans;
    float zrot;                         //the current rotation on z
    float ang;                          //the angle of this module
    float offsetSpeed;                  //how fast this cylinder will travel up or down
    /// <summary>
    /// This counter is static, so it keeps counting across every cylinder and is never reset here.
    /// </summary>
    static int cylinderCount;           //how many cylinders there are
    int dir;                            //decide if the cylinder  should be going up or down

    Material mat;                       //material of air cylinder
    Vector3 point;

    //test purposes
    public static bool IsMoving;
          
	// Use this for initialization
	void Start ()
    {
        if(line== null)
            line = GetComponent<LineRenderer>();
        if (line == null)
            line = GetComponentInChildren<LineRenderer>();
        if (line == null)
            line = gameObject.AddComponent<LineRenderer>();

        trans = GetComponent<Transform>();

        // Each new cylinder flips the direction of the one before, starting at -1 and going -1, 1,
        // -1, 1 for the first eight. From the ninth onward the direction is always 1.
        if (cylinderCount == 0)
        {
            dir = -1;
            cylinderCount++;
        }
        else if (cylinderCount == 1)
        {
            dir = 1;
            cylinderCount++;
        }
        else if (cylinderCount == 2)
        {
            dir = -1;
            cylinderCount++;
        }
        else if (cylinderCount == 3)
        {
            dir = 1;
            cylinderCount++;
        }
        else if (cylinderCount == 4)
        {
            dir = -1;
            cylinderCount++;
        }
        else if (cylinderCount == 5)
        {
            dir = 1;
            cylinderCount++;
        }
        else if (cylinderCount == 6)
        {
            dir = -1;
            cylinderCount++;
        }
        else if (cylinderCount == 7)
        {
            dir = 1;
            cylinderCount++;
        }
        else
        {
            dir = 1;
        }

        // offsetSpeed falls in [0, MovementScalar).
        offsetSpeed = Random.value* MovementScalar;

        // The material is copied so that changing the texture offset does not alter other
        // cylinders that share it.
        mat = new Material(line.material);
        line.material = mat;
        mat.SetTextureOffset("_MainTex", new Vector2(Random.value, 0));

        //initialize lineRenderer
        line.SetWidth(1, 1);

        // The flag is static, so starting any cylinder turns movement back on for all of them.
        IsMoving = true;

	}
	
	void FixedUpdate ()
    {
        if (IsMoving)
        {
            zrot = trans.eulerAngles.z;

            // Precision is a float, so a fractional value such as 4.5 gives five points (i from 0
            // to 4).
            for (int i = 0; i < Precision; i++)
            {
                point = trans.position;
                // Each point is CurveSpeed degrees further around the circle than the last. For
                // example, with zrot 0 and CurveSpeed 90, point 2 sits at 180 degrees.
                ang = (zrot + CurveSpeed * i) * Mathf.Deg2Rad;
                point.x += Mathf.Cos(ang) * Radius; //x
                point.y += Mathf.Sin(ang) * Radius; //y
                point.z += Spacing * i;             // z
                // The vertex count grows each pass so that it matches the number of points set so
                // far.
                line.SetVertexCount(i + 1);
                line.SetPosition(i, point);
            }
        }
	}
}
