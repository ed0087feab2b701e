/*
 * Holds a grid entry's ID, two point values and a type that starts as None.
 */
using UnityEngine;

public struct TunnelGrid
{
    public ulong ID;
    public TPoint tpoint;
    public Point point;
    public GridType type;

    /// <summary>
    /// A struct constructor must assign every field, so both points are set here.
    /// </summary>
    public TunnelGrid(ulong id)
    {
        this.ID = id;
        this.type = GridType.None;
        tpoint = new TPoint();
        point = new Point();
    }
}
