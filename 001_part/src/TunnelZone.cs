using UnityEngine;
using System.Collections;
using System.Collections.Generic;

////////////////////////////////////////
// Zone
// Stellt in einem abgegrenzten 
// Bereich der Röhre Hindernisse dar
// Contains a segment of the track

public class TunnelZone : MonoBehaviour {
	
	private TunnelController 	_tunnelLink;					//verknüpfung zum eltern controller
	private int 						_totalSegments;			//Anzahl dargestellter Röhrenstücke
	public int 							_numSegments = 10;			//Anzahl min. dargestellter Röhrenstücke
	public int 							_segVariance = 4;				//Möglichkeit der Abweichung von oben genannter Anzahl an Röhrenstücken
	private float 						_segmentLength;		//länge eines Stückes
	
	private Vector3 					_spawnPos;		//startpunkt
	private Vector3 					_initialPos = Vector3.zero;
	private float 						_tunnelRadius;				//radius
	private float 						_playerRadius;				//grösse des Spielers
	private int 						_zone = -1;						//zone des Tunnels
	
	//setable
	public float _numObst = 0;					//Anzahl der Hindernisse des Tunnels
	public float _numDynObst = 0;
	public float _numStaObst = 0;
	public float _numEssence = 0;					//Anzahl der Essenz im Tunnel
	public float _obstacleDegree = 12;			//Anzahl der Ausrichtungsmöglichkeiten im Tunnel
	public int _obstacleNumOffsetSteps = 3;	//Anzahl der Offset-Positionen
	public float _obstacleSize;				//Grösse der Hindernisse
	
	private string _segmentString;				//Name des Tunnelstücks
	private string _smallObstacleString;		//Name des Kleinen Hindernisses
	private string _bigObstacleString;			//Name des Grossen Hinderises
	private string _grassObstacleString;		//Name des Gras Hindernisses
	private bool _tunnelMade = false;			//Flag für vollständige erstellung des Tunnels
	
	//Zoneninhalt
	public ZoneElements _elements;				//elemente der Zone
	private GameObject _gate;					//Eingangstor
	public GameObject StarGate;
	private GameObject waypoint;
	private List<GameObject> _obstacles;
	private List<GameObject> _tunnel;
	private List<GameObject> _essence;
	public bool _mainMenu;						//Flag, ob im Hauptmenü - keine Hinderniserstellung dann!
	private TunnelGrid[][] grid;
	private ulong gridID = 0;
	private MeshCombineUtility.MeshInstance[] 	_meshUtility;
	
	public void SetTunnelLink(TunnelController ctrl){ _tunnelLink = ctrl; }
	
	/// <summary>
	/// Die Zone wurde initialisiert und bekommt ihren Startpunkt zugewiesen.
	/// Nach diesem Punkt wird die Zone erstellt, d.h. der Tunnel, die Hindernisse,
	/// wichtigen Dinge werden zufällig im Sichtfenster des Spielers (der sich die
	/// Röhre entlangbewegt) erstellt.
	/// </summary>
	private void Start(){
		SetZoneElements();
		StartCoroutine( CreateTunnel() );
	}
	void Awake(){
		_totalSegments = _numSegments;
		// Random.value is in [0,1], so the variance only ever subtracts: with 10 and 4 the count
		// lands between 6 and 10 segments, never above _numSegments.
		_totalSegments += (int) (Mathf.Round(Random.value * _segVariance - _segVariance));
		
		_tunnel 			= new List<GameObject>();
		_meshUtility 	= new MeshCombineUtility.MeshInstance[_totalSegments];
		_obstacles 		= new List<GameObject>();
		_essence		= new List<GameObject>();
		
		Vector3 pos = TunnelController.SpawnPos;
		_initialPos = pos;
		_spawnPos = pos;
		
		_zone 			= TunnelController.Zone;
		_segmentLength 	= TunnelController.SegmentLength;
		_tunnelRadius 	= TunnelController.Radius;
		_playerRadius 	= TunnelController.PlayerRadius;
		_obstacleSize	= TunnelController.ObstSize;
		
		// Zones outside 1..4 get only two segments; this runs after _meshUtility was sized, so
		// that array keeps the larger length.
		if (_zone < 1 || _zone > 4)
			_totalSegments = 2;
		
		// Zero in the inspector means "use the controller default"; a value deliberately set to 0
		// is therefore replaced too.
		if(_numObst == 0)
			_numObst = TunnelController.TotalObstPerSeg;
		if(_numDynObst == 0)
			_numDynObst = TunnelController.DynObstPerSeg;
		if(_numStaObst == 0)
			_numStaObst = TunnelController.StaObstPerSeg;
		if(_numEssence == 0)
			_numEssence = TunnelController.EssencePerSeg;
	}
	
	void Update(){
		//Activate Obstacles progressively as they become visible
		//visibility range is _totalSegments * _segmentLenght
		float range = ZoneLength;
		// Obstacles and essence are spawned inactive and switched on here once their z falls
		// within one zone length ahead of the player.
		float playerZ = TunnelController.PlayerScript.GetPositionZ();
		for (int i = 0; i < _obstacles.Count; i++) {
			if(!_obstacles[i].active)
				if(_obstacles[i].transform.position.z < playerZ + range)
					_obstacles[i].SetActiveRecursively(true);
		}
		
		// i holds the live count; after RemoveAt both i and j step back so the element that slid
		// into slot j is checked next and the loop never reads past the end.
		for (int i = _essence.Count, j = 0; j < i; j++) {
			if(_essence[j] == null){
				_essence.RemoveAt(j);
				i--;
				j--;
			}
			else if(!_essence[j].active){
				if(_essence[j].transform.position.z < playerZ + range)
					_essence[j].SetActiveRecursively(true);
			}
		}
	}
	
	/// <summary>
	/// methode zur Tunnelerstellung - kann verzögert werden um sie in einzelne zeitscheiben einzuteilen.
	/// </summary>
	/// <returns>The tunnel.</returns>
	IEnumerator CreateTunnel(){
		for (int i = 0; i < _totalSegments; i++) {
			//add Segment
			if(_elements.Tunnel != null){
				GameObject tunnelElement = Instantiate(_elements.Tunnel, _spawnPos, Quaternion.identity) as GameObject;
				tunnelElement.transform.eulerAngles = new Vector3(90, 0, 0);
				tunnelElement.transform.parent = transform;
				_tunnel.Add(tunnelElement);
			}
			
			
			// Grid cells along z per segment: e.g. segment length 20 and obstacle size 2 give 10
			// rows; rotations around the tube come from _obstacleDegree, 12 giving 12 columns.
			int pointsInZ = (int) Mathf.Floor( _segmentLength / _obstacleSize);
			int pointsInXY = (int) Mathf.Floor( _obstacleDegree );
			
			// The grid is rebuilt for every segment, so collision checks only compare items inside
			// the same segment.
			grid = new TunnelGrid[pointsInXY][];
			
			for(int k = 0; k < pointsInXY; k++){
				grid[k] = new TunnelGrid[pointsInZ];
			}
			
			//after the first quarter of the segments add a time delay per segment
			if(i > Mathf.Round((_totalSegments / 4))){
				yield return StartCoroutine(WaitForNextTunnel(0.2f));
			}
			// In the main menu only tube pieces are built, no obstacles or essence.
			if(!_mainMenu){
				CreateRandomObstacles();
				CreateRandomEssence();
			}
			
			//Set next SpawnPos
			_spawnPos += new Vector3(0, 0, _segmentLength);
		}
		
		// Merging runs only after all segments exist, since it collects every child MeshFilter
		// present at that moment.
		CombineTunnelMeshes();
	
		//generate Gate
		_gate = Instantiate(StarGate, _spawnPos + new Vector3(0,-10,-_segmentLength / 2), Quaternion.identity) as GameObject;
		
		_tunnelMade = true;
	}
	/// <summary>
	/// This coroutine adds a delay (time) inbetween created tunnel segments.
	/// It is used to not create all tunnel segments at once.
	/// </summary>
	/// <returns>The for next tunnel segment.</returns>
	/// <param name="t">requested time to wait</param>
	IEnumerator WaitForNextTunnel(float t){
		yield return new WaitForSeconds(t);
	}
	
	/// <summary>
	/// Combines all tunnel meshes into one main mesh by adding a MeshFilter to this instance
	/// All tunnel meshes include their pivot point to their lower edges, so all
	/// the mesh info needs to be translated
	/// </summary>
	void CombineTunnelMeshes(){
		MeshFilter meshFilter = null;
		
		//if parent has meshFilter, use it for target mesh
		meshFilter = (MeshFilter) GetComponent(typeof(MeshFilter));
		if(meshFilter == null) {
			meshFilter = (MeshFilter)gameObject.AddComponent(typeof(MeshFilter));
		}
		
		MeshRenderer meshRend = null;
		//if parent has meshRenderer, use it for target
		meshRend = (MeshRenderer) GetComponent(typeof(MeshRenderer));
		if(meshRend == null)
			meshRend = (MeshRenderer)gameObject.AddComponent(typeof(MeshRenderer));
		
		//prepare storage for meshes
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		
		//take material from last submesh
		meshFilter.renderer.materials = meshFilters[meshFilters.Length-1].renderer.materials;
		
		//there might be wansted messages inside the array - besides nulls
		int m = 0;
		
		//get first non-null mesh
		int first = -1;
		// m counts only the meshes actually stored; combine is cut to that count after the loop.
		for (int i = 0; i < meshFilters.Length; i++) {
			if(meshFilters[i].sharedMesh == null)
				continue;
			
			if(first == -1)
				first = i;
			
			//skip if meshFilter is actually meshFilter of this
			//and dont add to mesh array
			if(meshFilters[i].Equals(meshFilter))
				continue;
			
			combine[m].mesh = meshFilters[i].sharedMesh;
			combine[m++].transform = meshFilters[i].transform.localToWorldMatrix;
			
			//remove the mesh renderer once the mesh is stored
			Destroy(meshFilters[i].renderer);
		}
		
		//combine stored meshes and assign them to parent meshFilter
		System.Array.Resize(ref combine, m);
		meshFilter.mesh.CombineMeshes(combine);

		
		// Zones 1 and 4 get the extra wave animation on the merged tube.
		if(_zone == 1 || _zone == 4)
			gameObject.AddComponent<WaveAnimation>();
		
	}
	
	
	//call this when zone has been passed
	public void DeleteZone(){
		
		//destroy tunnel (downsize from-update-)
		foreach(GameObject obj in _tunnel)
			Destroy(obj);
		
		// In the main menu no obstacles were created, so the list is skipped.
		if(!_mainMenu)
			foreach(GameObject obj in _obstacles)
				Destroy(obj);
		foreach(GameObject obj in _essence)
			Destroy(obj);
		
		Destroy(_gate);
		Destroy(this.gameObject);
		Destroy(this);
	}
	
	
	/// <summary>
	/// Converts a TPoint to a Point on the TunnelGrid.
	/// TPoints are defined in a cylindrical way: Position in Z, Rotation around Z, and an offset in x,y.
	/// </summary>
	/// <returns>The point on the TunnelGrid.</returns>
	/// <param name="tp">The TPoint to convert.</param>
	private Point WorldToGrid(TPoint tp){
				
		// Column = rotation divided by the degrees per step; row shifts position by half the grid
		// so a position of -length/2 maps to row 0, e.g. 10 rows, size 2, position -4 gives row 3.
		return new Point( (int)(tp.Rotation / (360 / _obstacleDegree)), (int) Mathf.Floor(tp.Position / _obstacleSize + grid[0].Length * 0.5f));
	}
	
	/// <summary>
	/// Converts form Point to Tpoint on the TunnelGrid.
	/// (Less computing than the TPoint to Point Conversion)
	/// </summary>
	/// <returns>The TPoint.</returns>
	/// <param name="p">The Point to convert.</param>
	private TPoint GridToWorld(Point p){
		return new TPoint();
	}
	/// <summary>
	/// Converts from Point to TPoint on the TunnelGrid.
	/// here the corresponding TPoint is calculated using two points on the grid - the first being
	/// the initial point in question. TPoints describe the position on a cylinder, which can be
	/// described with the following parts: the position on the z axis, the rotation around the z axis
	/// and a third part which discribes the position within a circle, which has a constant length against z,
	/// and is thus a magic third part.
	/// Now this third part can be described as an angle with an offset from either a reference or on the
	/// x-y-plane - then the offset can be described as an angle or as a radius of a certain length within
	/// a slice of the cylinder, in a certain rotation setting (which can evenly distribute slices)
	/// </summary>
	/// <returns>The Tpoint</returns>
	/// <param name="p1">The initial Point</param>
	/// <param name="p2">The Point to calculate the Offset</param>
	private TPoint GridToWorld(Point p1, Point p2){
		TPoint tp = new TPoint();
		int dX = Mathf.Abs(p1.x - p2.x);
		// Offset is read back as distance from half the column count, e.g. 12 columns and a gap of
		// 4 give 2.
		tp.Offset = (grid.Length / 2.0f - dX);
		
		Debug.Log("reversed offset: " + tp.Offset);
		
		tp.Position = (p1.y) * _obstacleSize - (grid[0].Length * 0.5f);
		
		return tp;
	}
	
	
	/// <summary>
	/// Adds the dynamic grid point. Dynamic obstacles are obstacles which influence the player in a way.
	/// Thus they need another point on the grid which has an offset of half the grid *2, so they can be
	/// centered on the track.
	/// </summary>
	/// <returns><c>true</c>, if dynamic grid point was added, <c>false</c> otherwise.</returns>
	/// <param name="tp">TPoint to add.</param>
	private bool AddDynamicGridPoint(TPoint tp){
		Point p1, p2;
		// Same row mapping as WorldToGrid; both cells of a dynamic obstacle share this row.
		int p = (int) Mathf.Floor(tp.Position / _obstacleSize + grid[0].Length * 0.5f);
		p2.y = p;
		p1.y = p;
		p1.x = 0;
		// The pair starts opposite each other, columns 0 and half the grid (6 of 12).
		p2.x = (int) Mathf.Round( grid.Length * 0.5f);
		
		// Each offset step moves both cells one column toward each other, stopping before they
		// would meet or cross.
		int off = (int) Mathf.Floor(tp.Offset * _obstacleNumOffsetSteps / _tunnelRadius);
		
		Debug.Log("Offset in AddDynamicGridPoint: " + off);
		
		for(int i = 0; i < off; i++){
			if(p1.x + 1 >= p2.x || p2.x - 1 <= p1.x)
				break;
			p1.x++;
			p2.x--;
		}
		
		int rot = (int) (tp.Rotation / (360 / _obstacleDegree));
		
		// Rotation shifts both cells together and wraps past the last column back to 0.
		for(int i = 0; i < rot; i++){
			p1.x++;
			p2.x++;
			if(p1.x >= grid.Length)
				p1.x = p1.x - grid.Length;
			if(p2.x >= grid.Length)
				p2.x = p2.x - grid.Length;
		}
		
		if( grid[p1.x][p1.y].type != GridType.None || grid[p2.x][p2.y].type != GridType.None){
			Debug.Log("collision, returning false on dyn");
			return false;
		}
		
		// Any dynamic cell lying between the pair blocks placement, so two dynamic obstacles never
		// span across each other in one row.
		for(int i = Mathf.Min(p1.x, p2.x); i < Mathf.Max(p1.x, p2.x); i++){
			if( grid[i][p1.y].type == GridType.Dynamic)
				return false;
		}
		grid[p1.x][p1.y].ID = ++gridID;
		grid[p1.x][p1.y].type = GridType.Dynamic;
		grid[p1.x][p1.y].tpoint = tp;
		grid[p1.x][p1.y].point = p2;
		
		// Both cells hold the same ID and tpoint, each pointing at its partner through point.
		grid[p2.x][p2.y] = grid[p1.x][p1.y];
		grid[p2.x][p2.y].point = p1;
		
		return true;
	}
	
	/// <summary>
	/// Adds the static grid point. Static obstacles only influence the player by being solid,
	/// not effecting gravity or other things - thus they only need one point on the grid to submit
	/// its position.
	/// </summary>
	/// <returns><c>true</c>, if static grid point was added, <c>false</c> otherwise.</returns>
	/// <param name="tp">TPoint to add.</param>
	private bool AddStaticGridPoint(TPoint tp){
		Point p = WorldToGrid(tp);
		
		// A cell is taken if either its type is set or its ID is non-zero; only a cell with type
		// None is free.
		if(grid[p.x][p.y].type == GridType.None || grid[p.x][p.y].ID == 0){
				grid[p.x][p.y].ID = ++gridID;
				grid[p.x][p.y].type = GridType.Static;
				grid[p.x][p.y].tpoint = tp;
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Adds the essence grid point.
	/// </summary>
	/// <returns><c>true</c>, if essence grid point was added, <c>false</c> otherwise.</returns>
	/// <param name="tp">The TPoint to add.</param>
	private bool AddEssenceGridPoint(TPoint tp){
		Point p = WorldToGrid(tp);
		
		if(grid[p.x][p.y].type == GridType.None || grid[p.x][p.y].ID == 0){
			grid[p.x][p.y].ID = ++gridID;
			grid[p.x][p.y].type = GridType.Essence;
			grid[p.x][p.y].tpoint = tp;
			return true;
		}
		return false;
	}
	
	
	
	TPoint DetermineSpawnPoint(){
		TPoint tp;
		
		//determine a ruffled spawnpoint
		float pY = Random.value;
		float r = Random.value;
		float rand = Random.value;
		
		// Position is spread over one segment, centred on zero: from -length/2 to +length/2.
		pY = (pY-0.5f) * _segmentLength;
		
		// Rounded position is reduced modulo the number of obstacle steps in half a segment and
		// scaled by the size, snapping it to grid spacing.
		pY = (int) Mathf.Round( pY ) %  (int)Mathf.Round(_segmentLength / 2 / _obstacleSize) * _obstacleSize;
		r *= 360;
		// Rotation is snapped to a multiple of 360/_obstacleDegree, e.g. 30 degrees for 12 steps.
		r = ( (int)r % (int) _obstacleDegree ) 
			* (360 / _obstacleDegree);
		rand *= _tunnelRadius;
		// Offset is snapped to one of _obstacleNumOffsetSteps fractions of the radius, e.g. 0, r/3
		// or 2r/3 for 3 steps.
		rand = ((int)(rand) % _obstacleNumOffsetSteps)
			* (_tunnelRadius / _obstacleNumOffsetSteps);
		
		tp.Position = pY;
		tp.Rotation = r;
		tp.Offset = rand;
		
		return tp;
	}
	
	bool CheckTPoint(TPoint tp){
		
		return false;
	}
	
	private void CreateRandomEssence(){
		
		TPoint tp;
		
		for(int i = 0; i < _numEssence; i++){
			tp = DetermineSpawnPoint();
			
			// Essence is registered through the static check, so it blocks later static items; the
			// retry loop never ends if no free cell can be found.
			while( !AddStaticGridPoint( tp ) ){
				tp = DetermineSpawnPoint();
				Debug.Log("re-checking Essence");
			}
			
			CreateEssence(tp);
		}
	}
	
	/// <summary>
	/// Creates the random obstacles in the world, that are not placed randomly, but in a rnadomized way.
	/// Firstly it equally spawns the right amount of magic decimal count of obstacels in the tunnel segment,
	/// then checks if a brand new obstacle would collide with an existing one in the future, so they can be
	/// moved dynamically, and then spawns the actual obtsacle so it doesnt intersect with another obstacle.
	/// </summary>
	private void CreateRandomObstacles(){ 
		
		//nob, ndc, nsc are decimals - the number of their real-numbered integer is calculated
		//by the parent, number of dyn and number sta are separated - rest is taken randomly from
		//magic partial of decimals, nob thus dropped
		float dDyn = _numDynObst - Mathf.Floor(_numDynObst);
		float dSta = _numStaObst - Mathf.Floor(_numStaObst);
		
		// The fractional part is used as a chance: 2.3 obstacles gives 3 with probability 0.3,
		// otherwise 2.
		float nDyn = Random.value;
		if(nDyn < dDyn)
			nDyn = Mathf.Ceil(_numDynObst);
		else
			nDyn = Mathf.Floor(_numDynObst);
		
		float nSta = Random.value;
		if(nSta < dSta)
			nSta = Mathf.Ceil(_numStaObst);
		else
			nSta = Mathf.Floor(_numStaObst);
		
		TPoint tp;
		
		#region spawn with collision check
		
		for(int i = 0; i < nDyn; i++){
			//add to grid after determining spawn spot
			tp = DetermineSpawnPoint();
			
			// Dynamic obstacles go in before static ones so their two-cell pairs get first choice
			// of the grid.
			while( !AddDynamicGridPoint( tp ) ){
				
				tp = DetermineSpawnPoint();
				Debug.Log("re-checking Dynamic");
			}
			
			//after this spot has been secured, spawn obstacle
			CreateDynamic(tp);
		}
		
		for(int i = 0; i < nSta; i++){
			tp = DetermineSpawnPoint();
			// Grass is placed at the first drawn point, before the static point may be redrawn,
			// and is not recorded in the grid.
			if(_elements.Tunnel != null && _elements.Tunnel.name == "Cylinder_earth")
				CreateGrass( tp );
			while( !AddStaticGridPoint( tp ) ){
				
				tp = DetermineSpawnPoint();
				Debug.Log("re-checking Static");
			}
			
			CreateStatic(tp);
		}
		
		#endregion 
			
	}
	
	private void CreateNarrowObstacles(){
		
	}
	
	private void CreateBoxObstacles(){
		
	}
	
	private void CreateSpiral(){
		
		//calculate starting TPoint
		
		TPoint abs = GetFrontTPoint();
		
		CreateDynamic(abs);
		
		for(int i = 0; i < 4; i++){
			
			abs.Position += _obstacleSize * 2;
			abs.Rotation += _obstacleDegree * 2;
			
			CreateDynamic(abs);
		}
		
		
	}
	
	private TPoint GetFrontTPoint(){
		return new TPoint(){ Rotation = 0, Offset = 0, Position = -_segmentLength / _obstacleSize / 2 };
	}
	
	private void CreateGrass(TPoint tp){
		GameObject o = Instantiate(_elements.StaticObject2) as GameObject;
		
		//place the obstacle with a set offset from the wall
		o.transform.position  = _spawnPos 
			+ new Vector3(0,-_playerRadius, tp.Position + Random.Range(-10,10));
		
		// Rotation around the world z axis assumes the tube is centred on x = y = 0.
		o.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation + Random.Range(-20,20));
		
		_obstacles.Add(o);
	}
	
	bool CheckStatic(TPoint tp){
		
		//create ray
		Ray r = new Ray();
		RaycastHit rh = new RaycastHit();
		//needs origin, direction and maxLength
		//origin = tp + spawnPos
		r.origin = Vector3.zero 
			+ _spawnPos
			+ new Vector3(Mathf.Cos((270 - tp.Rotation) * Mathf.Deg2Rad) * -_playerRadius * 1.5f,
				Mathf.Sin((270 - tp.Rotation) * Mathf.Deg2Rad) * _playerRadius * 1.5f,
				tp.Position);
		
		
		//direction must be from pos to the center of the cylinder plus as much as playerradius -
		//so the player will be seen exactly in the middle of the track
		r.direction = r.origin - ((Vector3.zero
			+ _spawnPos
			+ new Vector3(0f, 0f, tp.Position)));
		
		int layerMask = 1 << 11;
		
		
		Debug.DrawLine(r.origin, r.origin + (r.direction * -10), Color.green);

		
		
		
		if(Physics.Raycast(r, out rh, _playerRadius * 0.5f, layerMask)){	
			Debug.Log("intersection when placing");
			gameObject.AddComponent<Light>();
			return true;
		}

		
		
		return false;
	}
	
	bool CheckDynamic(TPoint tp){
		
		return false;
	}
	
	void CreateStatic(TPoint tp){
		if(_elements.StaticObject != null){
			//create instance of static type obstacle
			Vector3 pos = _spawnPos
						 + new Vector3(0, -(_playerRadius + 0.5f), tp.Position);
			
			//adapt obstacle to choosen position and rotation
			GameObject o = Instantiate(_elements.StaticObject, pos, Quaternion.identity) as GameObject;
			o.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation);
			o.SetActiveRecursively(false);
			
			_obstacles.Add(o);
		}
	}
	
	void CreateDynamic(TPoint tp){
		if(_elements.DynamicObject != null){
			//create instance of dynamic type obstacle
			
			//get Spawnposition - add offset to center
			Vector3 pos = _spawnPos
						+ new Vector3(tp.Offset, 0, tp.Position);
			
			// Dynamic obstacles are pushed a full diameter down before being rotated into place
			// around the tube axis.
			pos = pos + Vector3.Scale(Vector3.down, new Vector3(0, _tunnelRadius * 2, 0));
			//adapt obstacle to choosen position and rotation
			GameObject o = Instantiate(_elements.DynamicObject, pos, Quaternion.identity) as GameObject;
			o.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation);
			// The player link must be handed over before the object is deactivated, while its
			// scripts still receive messages.
			o.SendMessage("SetPlayerLink", TunnelController.Player);
			
			o.SetActiveRecursively(false);
			

			_obstacles.Add(o);
		}
	}
	
	void CreateEssence(TPoint tp){
		
		if(_elements.Collectible != null){
				//add obsta a spot
				GameObject obst = Instantiate(_elements.Collectible) as GameObject;
				
				obst.transform.position = _spawnPos + new Vector3(0, -_playerRadius, tp.Position);
				
				obst.transform.RotateAround(Vector3.zero, Vector3.forward, tp.Rotation);	//rotate obstacle around the circumference of the tunnel
				
				obst.SetActiveRecursively(false);
				
				_essence.Add(obst);
		}
	}
	
	void SetZoneElements(){
		_elements = _tunnelLink.GetElements(_zone);
	}
	
	public void SetMainMenu(){ _mainMenu = true; }
	
	/// <summary>
	/// Start of the next zone: the initial position moved by the full length of this one.
	/// </summary>
	public Vector3 GetNewSpawnPos(){ return _initialPos + new Vector3(0, 0, _totalSegments * _segmentLength); }
	public int Zone { get { return _zone; } }
	public float ZoneLength { get { return _segmentLength * _totalSegments;  } }
	public float LastSpawn { get { return (_initialPos + new Vector3(0, 0, _segmentLength * _totalSegments)).z; } }
	public float NumDynObst { 
		get { return _numDynObst; }
		set {
			// Negative values reset to the controller default; zero is kept as given.
			if(value < 0) value = TunnelController.DynObstPerSeg;
			_numDynObst = value;
		}
	}
	public float NumStaObst { 
		get { return _numStaObst; }
		set {
			if(value < 0) value = TunnelController.StaObstPerSeg;
			_numStaObst = value;
		}
	}
}
