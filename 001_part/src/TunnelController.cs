using UnityEngine;
using System.Collections;

/// <summary>
/// creates the level and controls some aspects of difficulty
/// </summary>
public class TunnelController : MonoBehaviour 
{
    // number of obstacles/essences per segment (required to compute obstacle size)
    private static float _DynObstPerSeg, _StaObstPerSeg;
    // increment the number of dynamic obstacles as you collect essences
    private static float _DynObstIncr, _StaObstIncr;
    // toggle pausing as soon as the game starts (toggling mouse cursor takes a frame)
    private bool pauseActive = false;
    // number of essences per segment
    private static float _NumEssencePerSeg, _NumEssenceIncr;
    // the number of zones passed before increasing the num obstacles/essences per segment
    private static int _ZonesBeforeIncr, _OrbsBeforeIncr;
    // keep track of how many zones you have passed; and which zone it currently is
    private static int _NumZones;
    public static int _zone = 5;

    // the following variables are accessible by usr;
    // determine how many obstacles/essences per segment of the tunnel
    public float _DynObstacles = 1.0f, _DynObstaclesIncrement = 0.2f;
    public float _StaObstacles = 2.0f, _StaObstaclesIncrement = 0.2f;
    public float _NumEssence = 1.0f, _NumEssenceIncrement = 0.2f;
    // how many zones before you increment the number of obstacles/essences per segment
    public int _ZonesBeforeIncrement = 10, _OrbsBeforeIncrement = 10;

    void Awake () {

    }

	// Use this for initialization
	void Start () 
    {
        transform.position = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        // mark the current position as the initial spawn position
        _spawnPos = transform.position;

        // The player and camera are static, so one left from an earlier run is destroyed before
        // new ones are made.
        if (_Player != null)
        {
            Destroy(_Player);
            _Player = null;
        }

        if (_Camera != null)
        {
            Destroy(_Camera);
            _Camera = null;
        }

        // create and link the player and camera
        CreatePlayer();

        // initialize all variables that control the generation of the level
        _DynObstPerSeg = _DynObstacles;
        _StaObstPerSeg = _StaObstacles;
        _DynObstIncr = _DynObstaclesIncrement;
        _StaObstIncr = _StaObstaclesIncrement;
        _NumEssencePerSeg = _NumEssence;
        _NumEssenceIncr = _NumEssenceIncrement;
        _ZonesBeforeIncr = _ZonesBeforeIncrement;
        _OrbsBeforeIncr = _OrbsBeforeIncrement;
        _NumZones = 0;
        // Statics survive between runs, so every counter and rate is reset here from the inspector
        // values.
        _zone = 5;

        // find the next zone
        _lastZone = CreateZone();
        // Start calls CreateZone three times and DetermineNextZone once more, so _NumZones is 3
        // after Start; the first zone stands as the last zone and is deleted at the first pass.
        DetermineNextZone();

        // create the next two zones that will be used
        _currentZone = CreateZone();
        _newZone = CreateZone();

        // save the zone types
        int zoneCur = _currentZone.Zone;
        // Both past and current slots hold the current zone's element at start, since no zone has
        // been passed yet.
        _zones[1] = zoneCur;
        _zones[0] = zoneCur;
        _zones[2] = _newZone.Zone;
	}

    void OnGUI()
    {
        if(pauseActive == true)
        {
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // if the player has passed the first zone
        if ( _currentZone.LastSpawn < _Player.transform.position.z )
        {
            // destroy the outdated zone
            if (_lastZone != null) { _lastZone.DeleteZone(); }

            // rotate the zone types
            _zones[0] = _zones[1];
            // Slots hold past, current and next element types in that order; they shift left
            // before the new zone fills slot 2.
            _zones[1] = _zones[2];
            

            // assign the zones
            _lastZone = _currentZone;
            _currentZone = _newZone;
            // Creating the new zone also advances _spawnPos and adds a position, so the tunnel
            // stays two zones ahead of the current one.
            _newZone = CreateZone();
            _zones[2] = _newZone.Zone;
        }
	}

    private void PauseMenu()
    {
    }

    /// <summary>
    /// determines the next zone or environment
    /// </summary>
    private void DetermineNextZone()
    {
        // generate a random zone
        int _zoneTemp = _zone;
        // Rerolls until the pick differs from the current zone, so two consecutive zones never
        // share an element; it always ends because four distinct values are possible.
        while (_zoneTemp == _zone)
        {
            float random = Random.value;
            // With p at zero the -1 branch never fires and each of the four elements gets a
            // quarter of the range, e.g. 0.3 falls in the second quarter and picks 2.
            float p = 0;
            if(random < p) { _zoneTemp = -1; }
            else if (random < ( p + (1.0f - p)/4.0f )) { _zoneTemp = 1;} //water
            else if (random < ( p + (1.0f - p)/4.0f * 2.0f ) ) { _zoneTemp = 2; }//air
            else if (random < ( p + (1.0f - p)/4.0f * 3.0f ) ) { _zoneTemp = 3; } //earth
            else{ _zoneTemp = 4; }//fire
        }

        // Written back to the static field, so every CreateZone call advances the element that the
        // next instantiated zone will read.
        _zone = _zoneTemp;
    }

    /// <summary>
    /// creates a new zone
    /// </summary>
    /// <returns>returns a link to the new TunnelZone instance</returns>
    private TunnelZone CreateZone()
    {
        TunnelZone newZone;

        // create new zone and get link
        newZone = (Instantiate(Resources.Load("TunnelZone")) as GameObject).GetComponent<TunnelZone>();
        // Linked before _spawnPos moves, so the zone sees this controller while the spawn point
        // still marks its own start.
        newZone.SetTunnelLink(this);

        // update the location where the next segment will spawn
        _spawnPos = _spawnPos + new Vector3(0.0f, 0.0f, newZone.ZoneLength);

        //create new Z position for next zone
        this.Positions.Add(_spawnPos.z - _SegLength*0.5f);

        // increment the number of zones created and determine the next zone type
        _NumZones++;
        // Rolled after the zone is built, so _zone already names the element for the following
        // zone, not this one.
        DetermineNextZone();

        return newZone;
    }


    /// <summary>
    /// creates the player object and links scripts
    /// </summary>
    private void CreatePlayer()
    {
        // create the player object and link its script
        _Player = Instantiate(PlayerObject) as GameObject;
        _PlayerLink = _Player.GetComponent<PlayerController>();

        // find the object in the scene; camera exists in Debug mode
        _Camera = GameObject.Find("GameCamera");
        // if camera doesn't exist, create it and link its scripts along with player script
        if (!_Camera) { CreateCamera(); }

        // link the camera to the player controller, so the player knows about the camera
        _PlayerLink.SetCameraLink(_Camera);

        // link the tunnel script to the player controller
        _PlayerLink.SetTunnelLink(this);

        // set the initial position of the player
        _Player.transform.position = new Vector3(0.0f, -_PlayerRadius, 0.0f);
    }

    /// <summary>
    /// creates the camera object and link scripts
    /// </summary>
    private void CreateCamera()
    {
        // create the camera and link the camera controller script
        _Camera = Instantiate(TheCamera, Vector3.zero, Quaternion.identity) as GameObject;
        _Camera.GetComponent<CameraController>().SetTunnelLink(this);
    }

    public ZoneElements GetElements(int zone)
    {
        ZoneElements Elements = new ZoneElements();
        // Any zone value outside 1 to 4 gets only the default tunnel, with no obstacles or
        // collectible set.
        if (zone == 1)
        {
            Elements.Tunnel = WaterTunnel;
            Elements.DynamicObject = WaterDynamic;
            Elements.StaticObject = WaterStatic;
            Elements.StaticObject2 = DefaultStatic;
            Elements.Collectible = WaterEssence;
        }
        else if (zone == 2)
        {
            Elements.Tunnel = AirTunnel;
            Elements.DynamicObject = AirDynamic;
            Elements.StaticObject = AirStatic;
            Elements.StaticObject2 = DefaultStatic;
            Elements.Collectible = AirEssence;
        }
        else if (zone == 3)
        {
            Elements.Tunnel = EarthTunnel;
            Elements.DynamicObject = EarthDynamic;
            Elements.StaticObject = EarthStatic;
            Elements.StaticObject2 = EarthStatic2;
            Elements.Collectible = EarthEssence;
        }
        else if (zone == 4)
        {
            Elements.Tunnel = FireTunnel;
            Elements.DynamicObject = FireDynamic;
            Elements.StaticObject = FireStatic;
            Elements.StaticObject2 = DefaultStatic;
            Elements.Collectible = FireEssence;
        }
        else
        {
            Elements.Tunnel = DefaultTunnel;
        }
        return Elements;
    }

    // INSTANCE VARIABLES
    private ArrayList Positions = new ArrayList();

    //private
    private TunnelZone _currentZone;
    private TunnelZone _lastZone;
    private TunnelZone _newZone;
    // the position in space where the next segment of tunnel is going to be spawned
    private static Vector3 _spawnPos;
    // the position of this tunnel in space
    private static Vector3 _forward = Vector3.forward;

    // body of the player
    public static GameObject _Player;
    // script controlling the player; giving instructions to body object
    private static PlayerController _PlayerLink;
    public GameObject PlayerObject;

    // reference to the main camera
    private static GameObject _Camera;
    public GameObject TheCamera;

    /// <summary>
    /// Element types of the past, current and next zones, indexed 0, 1 and 2.
    /// </summary>
    public static int[] _zones = new int[] { 0, 0, 0 };

    // CLASS VARIABLES

    // length of tunnel segment
    public static float _SegLength = 30.0f;
    // radius of the tunnel
    public static float _TunnelRadius = 10.0f;
    // the radius of the player object
    public static float _PlayerRadius = 8.0f;
    // length of each box that makes up the walls of the tunnel
    public static float _ObstSize = 3.0f;

    //terrain stuff
    public GameObject WaterTunnel;
    public GameObject WaterDynamic;
    public GameObject WaterStatic;
    public GameObject WaterEssence;

    public GameObject AirTunnel;
    public GameObject AirDynamic;
    public GameObject AirStatic;
    public GameObject AirEssence;

    public GameObject EarthTunnel;
    public GameObject EarthDynamic;
    public GameObject EarthStatic;
    public GameObject EarthStatic2;
    public GameObject EarthEssence;

    public GameObject FireTunnel;
    public GameObject FireDynamic;
    public GameObject FireStatic;
    public GameObject FireEssence;

    public GameObject DefaultTunnel;
    public GameObject DefaultDynamic;
    public GameObject DefaultStatic;
    public GameObject DefaultEssence;

    public Texture textureRamp;
    public float rampOffset;

    // ACCESSOR METHODS

    public static Vector3 Forward { get { return _forward; } }
    public static float Radius { get { return _TunnelRadius; } }
    public static float PlayerRadius { get { return _PlayerRadius; } }
    public static float SegmentLength { get { return _SegLength; } }
    public static int Zone { get { return _zone; } }
    public static float EssencePerSeg
    {
        get
        {
            // Steps up once per _OrbsBeforeIncr essences: with base 1.0, increment 0.2 and 10 per
            // step, 25 essences give 1.0 + 2 * 0.2 = 1.4. Needs the player to exist.
            return _NumEssencePerSeg + Mathf.Floor((float)_PlayerLink.GetEssenceScalar() / _OrbsBeforeIncr) * _NumEssenceIncr;
        }
    }
    /// <summary>
    /// Sum of both obstacle kinds at the current essence count, e.g. 1.2 + 2.2 = 3.4 after 10
    /// essences with default settings.
    /// </summary>
    public static float TotalObstPerSeg { get { return DynObstPerSeg + StaObstPerSeg; } }
    public static float DynObstPerSeg
    {
        get
        {
            // Same stepping as EssencePerSeg; the step size also comes from _OrbsBeforeIncr, not
            // from _ZonesBeforeIncr.
            return _DynObstPerSeg + Mathf.Floor((float)_PlayerLink.GetEssenceScalar() / _OrbsBeforeIncr) * _DynObstIncr;
        }
    }
    public static float StaObstPerSeg
    {
        get
        {
            return _StaObstPerSeg + Mathf.Floor((float)_PlayerLink.GetEssenceScalar() / _OrbsBeforeIncr) * _StaObstIncr;
        }
    }
    public static float ObstSize { get { return _ObstSize; } }
    public static int[] CurrentZones { get { return _zones; } }

    public static Vector3 SpawnPos
    {
        get { return _spawnPos; }                           // immutable by just accessing
        // Only points on the z axis are accepted; any value with nonzero x or y is silently
        // dropped.
        set { if (value.x == 0.0f && value.y == 0.0f) { _spawnPos = value; } } // sets the forward and elevation value when making position
    }

    public static GameObject Camera { get { return _Camera; } }
    public static GameObject Player { get { return _Player; } }
    /// <summary>
    /// Returns null until CreatePlayer has run.
    /// </summary>
    public static PlayerController PlayerScript { get { if (_PlayerLink != null) { return _PlayerLink; } return null; } }
}
