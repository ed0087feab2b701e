/*
 * Builds one zone of the tunnel as a run of segments laid along +z. Awake picks a random segment
 * count and copies sizes and per-segment counts from static TunnelController values. Start fetches
 * the zone's prefab set from the linked controller and runs a coroutine that places each segment,
 * fills it with obstacles and essences unless in menu mode, and ends with a gate. Every spawned
 * object is kept in a list so DeleteZone can destroy it. SetTunnelLink must be called before
 * Start, and the accessors report the zone's length and where the next zone begins.
 */
using UnityEngine;
using System.Collections;

public class TunnelZoneNew : MonoBehaviour {
	
	public int _numSegments = 10;
	public int _segVariance = 4;
	
	private TunnelController _tunnelLink;
	private int _totalSegments;
	private float _segmentLength;
	private Vector3 _spawnPos;
	private Vector3 _initialPos = Vector3.zero;
	private float _tunnelRadius;
	private float _playerRadius;
	private int _zone = -1;
	
	// obstacle placement
	//---------------------------------
	public float _numObst = 0f; 
	public float _numDynObst = 0f;
	public float _numStaObst = 0f;
	public float _numEssence = 0f;
	
	public float _obstacleDegree = 12f;
	public float _obstacleSize = 0f;
	
	private string _segmentString;
	private string _smallObstacleString;
	private string _bigObstacleString;
	private string _grassObstacleString;
	
	public ZoneElements _elements;

	public GameObject StarGate;
	private GameObject _gate;
	private GameObject waypoint;

	
	private bool _tunnelMade = false;
	
		
	
	private MeshCombineUtility.MeshInstance[] _meshUtility;

	private ArrayList _obstacles;
	private ArrayList _tunnel;
	private ArrayList _essence;
	
	public bool _mainMenu;
	
	public void SetTunnelLink(TunnelController ctrl){
		_tunnelLink = ctrl;
	}
	
	void Start() {
		SetZoneElements();
		StartCoroutine(CreateTunnel());
	}
	
	void Awake() {
		
		_totalSegments = _numSegments;
		// Random.value*variance - variance lies in [-variance, 0], so the count never grows. With
		// 10 segments and a variance of 4, a value of 0.3 gives round(-2.8) = -3, which leaves 7
		// segments.
		_totalSegments += (int)Mathf.Round((Random.value * _segVariance) - _segVariance);

		_tunnel = new ArrayList ();
		_meshUtility = new MeshCombineUtility.MeshInstance[_totalSegments];
		_obstacles = new ArrayList();
		_essence = new ArrayList();
		
		_initialPos = TunnelController.SpawnPos;
		_spawnPos = TunnelController.SpawnPos;
		_zone = TunnelController.Zone;
		
		_segmentLength = TunnelController.SegmentLength;
		
		_tunnelRadius = TunnelController.Radius ;
		_playerRadius = TunnelController.PlayerRadius;
		
		_obstacleSize = TunnelController.ObstSize;
		
		// Zero counts as unset and falls back to the controller's per-segment default, so an
		// inspector value of 0 cannot turn a category off.
		if(_numObst == 0){ 
			_numObst = TunnelController.TotalObstPerSeg;
		}
		if(_numDynObst == 0){
			_numDynObst = TunnelController.DynObstPerSeg;
		}
		
		if(_numStaObst == 0){
			_numStaObst = TunnelController.StaObstPerSeg;
		}
		if(_numEssence == 0){
			_numEssence = TunnelController.EssencePerSeg;
		}
		
		
	}
	
	
	void Update() {
		// The waypoint follows _spawnPos, which marks where the next segment will go while the
		// coroutine runs. The coroutine creates the waypoint before its first yield, so it exists
		// before the first Update.
		waypoint.transform.position = _spawnPos;
	}

	// Create TunnelUnits
	//-------------------------------------------------------------
	IEnumerator CreateTunnel() {

		//"grow" tunnel one unit at a time
		int j = 0;
		waypoint = (GameObject)Instantiate(_elements.StaticObject,transform.position,transform.rotation);
		for(j = 0; j < _totalSegments; j ++) {
			
			
			if(_elements.Tunnel != null) {
				GameObject tunnelSegment = Instantiate(_elements.Tunnel, _spawnPos, Quaternion.identity) as GameObject;
			
				tunnelSegment.transform.eulerAngles = new Vector3(90, 0, 0);
				
				_tunnel.Add(tunnelSegment);
			}
			
			// Integer division happens before rounding. With 10 segments, 10/4 = 2, so segments 0
			// to 2 appear in the same frame and each later segment waits 0.2s.
			if(j > (int)Mathf.Round( _totalSegments / 4 )) {
				
				yield return StartCoroutine(WaitForNextTunnel(0.2f));
			}
					
			if(!_mainMenu){
				CreateRandomObstacles();
				CreateRandomEssence();
			}
			
			// The advance comes after placement, because every Create method offsets from
			// _spawnPos as the current segment's position.
			_spawnPos += new Vector3(0, 0, _segmentLength);

		}
		
		// The gate sits half a segment behind the final _spawnPos and 10 units below it.
		_gate = (GameObject)Instantiate(StarGate,_spawnPos + new Vector3(0,-10, - _segmentLength / 2),Quaternion.identity);
		_tunnelMade = true;
		
	}

	IEnumerator WaitForNextTunnel(float t){
		
		yield return new WaitForSeconds(t);
	}
	
	void CombineTunnelMeshes() {

	}

	public void DeleteZone() {
		//Delete all children

		foreach(GameObject o in _tunnel){
			Destroy(o);
		}
		// The menu variant never created obstacles or essence.
		if(!_mainMenu){
			foreach(GameObject o in _obstacles){
				Destroy(o);
			}
			foreach(GameObject o in _essence){
				Destroy(o);
			}
		}

		
		Destroy(_gate);
		Destroy(waypoint);
			
		Destroy(gameObject);
		Destroy(this);
	}
	
	
	// Obstacle Spawning
	//-------------------------------------------------------------------------------------
	TPoint DetermineSpawnPoint() {
		
		TPoint ret;
		
		// z coordinate (uniform distribution)
		float z = Random.value;
		float r = Random.value;
		float p = Random.value;
		
		// Maps [0,1] to [-L/2, L/2]. The next line snaps it to a multiple of _obstacleSize below
		// the slot count. With L=40 and size 4 there are 5 slots, so 13.3 becomes 13%5=3, giving
		// 12, and -13.3 becomes -12 because C# % keeps the sign.
		z = (z-0.5f) * _segmentLength;
		
		z = (int)Mathf.Round(z) % (int)(Mathf.Round((_segmentLength / 2) / _obstacleSize)) * _obstacleSize;
		
		if (Mathf.Abs(z) >= (_segmentLength / 2)) {
			print("ObstSpawn position - " + z );	
		} 
		
		
		r = r  * 360f;
		// Snaps to one of _obstacleDegree angles. With 12, a value of 250 gives 250%12=10, which
		// times 30 is 300°. A value of exactly 360 wraps to 0.
		r = (((int)r) % (int)_obstacleDegree)  * (360f / _obstacleDegree);
		
		
		p = p * _tunnelRadius;
		// Picks one of three radial bands: 0, R/3 or 2R/3. With R=10, p=7.4 gives 7%3=1, which is
		// about 3.33.
		p = (((int)p) %  3)  * (_tunnelRadius / 3);
		
		ret.Position = z;
		ret.Rotation = r;
		ret.Offset = p;
		return ret;
	}

	bool CheckTPoint(TPoint tp){
		return false;
	}
	
	// Create Random Collectible Essences
	//-------------------------------------------------------------------------------------
	void CreateRandomEssence() {
		for(int i = 0; (i < _numEssence) ; i++){
			
			TPoint ret = DetermineSpawnPoint();
			CreateEssence(ret);
		}
	}
	
	
	// Create Random Obstacles
	//-------------------------------------------------------------------------------------
	void CreateRandomObstacles() {
		
		// The fractional part is the chance of rounding up. A count of 1.3 spawns 2 obstacles 30%
		// of the time and 1 otherwise, so the average matches the fractional setting.
		float dDyn = _numDynObst - Mathf.Floor(_numDynObst);
		float dSta = _numStaObst - Mathf.Floor(_numStaObst);
		
		
		float r = Random.value; 
		float nDyn = 0, nSta = 0;
		if (r < dDyn){
			nDyn = Mathf.Ceil(_numDynObst);
		} else {
			nDyn = Mathf.Floor(_numDynObst);
		}
		
		r = Random.value; 
		
		if (r < dSta){
			nSta = Mathf.Ceil(_numStaObst);
		} else {
			nSta = Mathf.Floor(_numStaObst);
		}
		
		TPoint ret; 
		for(int i = 0; i < nDyn ; i++){
			
			ret = DetermineSpawnPoint();
			
			while(CheckDynamic(ret)){
				ret = DetermineSpawnPoint();
			}
			
			CreateDynamic(ret);
		}
		
		
		for(int i = 0; i < nSta; i++){
			ret = DetermineSpawnPoint();
			
			// Grass is added only for a tunnel prefab with this exact name. It uses the first
			// spawn point drawn, before CheckStatic may redraw one for the static obstacle.
			if(_elements.Tunnel != null && _elements.Tunnel.name == "Cylinder_earth") {
				CreateGrass(ret);
			}
			
			// Redraws until no hit is found, with no retry limit.
			while(CheckStatic(ret)){
				ret = DetermineSpawnPoint();
			}
			
			CreateStatic(ret);
		}

		
	}
	
	//-----------------------------
	void CreateGrass(TPoint tp) {
		//Create grass in the level
		GameObject GrassObst = (GameObject) Instantiate(_elements.StaticObject2);
		
		// Random.Range with int arguments returns an int whose upper bound is excluded, so the z
		// jitter is -10 to 9 and the angle jitter is -20 to 19.
		GrassObst.transform.position = _spawnPos + new Vector3(0, -_playerRadius, tp.Position + Random.Range(-10, 10) );
		// Swings the object around the world z axis through the origin, starting from below the
		// axis, by the chosen angle.
		GrassObst.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation + Random.Range(-20,20));
		
		_obstacles.Add(GrassObst);
	}
	
	// determine whether the spawn point intersects with another object
	//-------------------------------------------------------
	bool CheckStatic(TPoint tp) {

		//initialize raycast
		Ray intersectRay = new Ray ();
		RaycastHit hit;

		//grab and calculate collection of points from rotational x , y and from z value
		float x = Mathf.Cos((270f - tp.Rotation) * Mathf.Deg2Rad) * -_playerRadius * 1.5f;
		float y = Mathf.Sin((270f - tp.Rotation) * Mathf.Deg2Rad) * (_playerRadius * 1.5f); 
		
		intersectRay.origin = _spawnPos + 
			new Vector3(x, y, tp.Position);
		
		intersectRay.direction = intersectRay.origin - 
			(_spawnPos + new Vector3(0,0,tp.Position));

		int layerMask = 1 << 11;

		Debug.DrawLine(intersectRay.origin, intersectRay.origin + (intersectRay.direction * -10), Color.green);
		
		if(Physics.Raycast(intersectRay, out hit, _playerRadius * 0.5f,layerMask)){
			Debug.Log("intersection when placing");

			// Each hit also adds a Light component to this zone's GameObject.
			this.gameObject.AddComponent<Light>();
			return true;

		}
		return false;
	}
	
	bool CheckDynamic(TPoint tp) {
			return false;
		
	}
	
	//Creates a Static Obstacle
	void CreateStatic(TPoint tp) {
		
		//create static obstacle elements(large cylinder structures)
		Vector3 pos = _spawnPos + new Vector3(0,-(_playerRadius + .5f), tp.Position);
		GameObject staticObst;
		
		staticObst = Instantiate(_elements.StaticObject, pos, Quaternion.identity) as GameObject;
		staticObst.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation);
		_obstacles.Add(staticObst);
	}
	
	void CreateDynamic(TPoint tp) {
		
		//-------------------------------
		Vector3 pos = _spawnPos + new Vector3(tp.Offset,0,tp.Position);
		// Scaling down by (0, 2R, 0) yields (0, -2R, 0), so dynamic obstacles start two tunnel
		// radii below the axis, shifted sideways by the band offset.
		pos += Vector3.Scale(Vector3.down, new Vector3(0, _tunnelRadius * 2, 0));
		
		GameObject obst;
		
		obst = Instantiate(_elements.DynamicObject, pos, Quaternion.identity) as GameObject;
		obst.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation);
		// Hands the controller's player to whatever scripts on the obstacle handle SetPlayerLink.
		obst.SendMessage("SetPlayerLink", TunnelController.Player);
		_obstacles.Add(obst);
	}
	
	
	void CreateEssence(TPoint tp) {
		
		GameObject essence = (GameObject) Instantiate(_elements.Collectible);
		
		
		essence.transform.position = _spawnPos + new Vector3(0,-(_playerRadius), tp.Position);
		
		essence.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation);
		_essence.Add(essence);
	}
	
	// Set Zone Elements
	//-------------------------------------------- 
	void SetZoneElements() {
		// This throws unless SetTunnelLink ran first.
		_elements = _tunnelLink.GetElements(_zone);
	}
	
	
	// Accessors
	//---------------------------
	
	public void SetMainMenu() {
		_mainMenu = true;
	}
	
	public int Zone {
		get {return _zone;}
	}
	
	public Vector3 GetNewSpawnPos () {
		// Equals the initial position moved one zone length along z. For a start at z=0 with 8
		// segments of 40, this gives z=320, the same value as LastSpawn.
		return (new Vector3(0, 0, _totalSegments * _segmentLength)) + _initialPos;
	}
	
	public float ZoneLength {
		get {
			return _segmentLength * _totalSegments;
		}
	}
	
	public float LastSpawn {
		get{ 
			return (_initialPos + new Vector3(0,0,(_segmentLength * _totalSegments))).z;
		}
	}
	
	public float NumDynObst {
		get { return _numDynObst; }
		set {
			// A negative value restores the controller default, while zero is stored as given.
			// Setting the count after Awake therefore can switch a category off.
			if(value < 0)
				value = TunnelController.DynObstPerSeg;
			
			_numDynObst = value;
					
		}
	}
	
	public float NumStaObst {
		get { return _numStaObst; }
		set { 
			if(value < 0)
				value = TunnelController.StaObstPerSeg;
			
			_numStaObst = value;
		}
	}
	
	
}
