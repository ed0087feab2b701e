/*
 * Drives the player down the tunnel. After a start delay, each frame pushes the transform forward
 * along z at a speed that grows with collected essences, and turns it around the tunnel axis from
 * the arrow keys or the mouse. An obstacle hit costs one of four orbiting spheres, and every
 * OrbsPerLife collected orbs can restore one. A hit with no spheres left starts a timed death spin
 * that ends by loading the kill screen. SetCameraLink must run before steering or death, because
 * _CameraController is set only there. Popups go through ScorePopup and sounds through
 * SFXTestManager.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	private MusicManager musicCtrl;
	private SFXTestManager sfx;
	private TunnelController _Tunnel;
	private GameObject _Camera;
	private CameraController _CameraController;
	private CameraShake _CameraShake;
	private ItemManager items;
	private DataManager dtm;
	private GameObject _earthSphere;
	private GameObject _fireSphere;
	private GameObject _waterSphere;
	private GameObject _windSphere;
	private GameObject _playerModel;
	private TrailRenderer _trailRenderer;

	public GameObject	collectedEffect;
	public float		_initialPause = 1.0f;
	public float		_maxSpeed = 150.0f;

	public float		_topSpeed = 30.0f;
	public float		_topRotSpeed = 100.0f;
	public float		_rotAccel = 10.0f;

	public float		_speedIncrement = 0.3f;///if you count gewm, increases a lot
	public float		_rotSpeedIncrement = 0.3f;
	public float		_rotAccelIncrement = 0.1f;

	public int			OrbsPerLife = 25;
	
	public float		_vulnCooldown = 1.0f;
	private float		_deathCooldown = 5.0f;

	private bool		_vulnerable = true;

	private Transform trans;

	private turningStates TURNSTATE = turningStates._none_;
	private float		_timeStarted;
	/// <summary>
	/// Static, so they outlive this instance. Start resets both, and Update keeps DistanceTraveled
	/// equal to the z position.
	/// </summary>
	public static float TotalTime;
	public static float DistanceTraveled;
	private float		_currentProgression;
	private float		_currentRotation;
	private float		_lastRotation;
	private float		_lastProgression;
	private float		_currentSpeed;
	private float		_speedRatio;
	private float		_currentRotSpeed;

	/// <summary>
	/// Counts orbs toward the next regained sphere. It resets to zero on reaching OrbsPerLife
	/// whether or not a sphere was missing.
	/// </summary>
	private int			_orbsLifeCount = 0;
	private float		_trailTime;

	public float		_timer = 0.0f;
	private int			_deathClipPlayCount = 0;
	/// <summary>
	/// Total essences collected, copied from items after each pickup. It raises forward speed, top
	/// rotation speed and rotation acceleration.
	/// </summary>
	private int			_essenceScalar = 0;

	private float		_vulnTime;
	private float		_deathTime;

	private bool		_isDead;
	private bool		_reallyDead;

	private bool		_mouseControl;

	public bool			debug;

	private bool		_isActive;

	public ScorePopup popupRef;

	// Use this for initialization
	void Start() {
		_timeStarted = Time.time;
		_isActive = false;

		TotalTime = 0.0f;
		DistanceTraveled = 0f;

		items = new ItemManager();
		
		// _Camera is already set here only if SetCameraLink ran first. Otherwise the MainCamera
		// tag is used, and the sound, music, data and shake components are all read from that
		// object.
		if ( _Camera == null )
			_Camera = GameObject.FindGameObjectWithTag ( "MainCamera" );
		
		
		sfx				= _Camera.GetComponentInChildren < SFXTestManager > ();
		if (sfx != null) {
			sfx.SetUp ();
		}
		musicCtrl		= _Camera.GetComponent <MusicManager> ();
		dtm		        = _Camera.GetComponent <DataManager> ();

		_CameraShake	= _Camera.GetComponent <CameraShake> ();

		_playerModel	= GameObject.FindGameObjectWithTag ( "Player" );
		_trailRenderer	= _playerModel.GetComponent < TrailRenderer > ();
		_trailTime		= _trailRenderer.time;

		trans			= transform;
		
		// The empty catch lets Start carry on when this object has no ScorePopup component.
		try {
			GetComponent<ScorePopup>().enabled = true;
		} catch {}
		
		GameObject temp;
		// The four spheres are found by name among the children that have a TrailRenderer. A child
		// with any other name is ignored, and a sphere that isn't found leaves its field null.
		foreach ( TrailRenderer t in GetComponentsInChildren< TrailRenderer > () ) {
			temp		= t.gameObject;
			if ( temp.name == "EarthSphere" )
				_earthSphere	= temp;
			if ( temp.name == "WaterSphere" )
				_waterSphere	= temp;
			if ( temp.name == "FireSphere" )
				_fireSphere		= temp;
			if ( temp.name == "WindSphere" )
				_windSphere		= temp;
		}
	}

	void destroySpheres(){
		_earthSphere.active = false;
		_waterSphere.active = false;
		_fireSphere.active = false;
		_windSphere.active = false;
	}
	// Update is called once per frame
	void Update () {
		DistanceTraveled = trans.position.z;

		// Until MakeActive sees _initialPause seconds pass, nothing moves and no input is read.
		if ( !_isActive ) {
			MakeActive ();
		}
		else {

			if ( !_vulnerable ) {
				if ( _vulnTime <= 0.0f ) {
					_vulnTime			= 0.0f;
					_vulnerable			= true;
					_trailRenderer.time	= _trailTime;
				}
				else {
					// The trail regrows over the cooldown. With _vulnCooldown 1 it is 0 at the
					// hit, 0.5/1.5 = one third of full length halfway through, and full once
					// _vulnTime reaches zero.
					_trailRenderer.time	= _trailTime * ( ( _vulnCooldown - _vulnTime ) / ( _vulnCooldown + _vulnTime ) );
					_vulnTime			-= Time.deltaTime;
				}
			}
		
			// With _topSpeed 30, 10 essences and _speedIncrement 0.3, speed is 33 and _speedRatio
			// is 1.1.
			_currentSpeed		= _topSpeed + ( _essenceScalar * _speedIncrement );
			_speedRatio			= _currentSpeed / _topSpeed;
			_currentProgression	= _currentSpeed * Time.deltaTime;
			trans.position		+= new Vector3 ( 0.0f, 0.0f, _currentProgression );
		
			if ( !_isDead ) {
				// Steering runs only while a PauseEffect exists on the camera and is not paused.
				// The forward push above still runs, but Time.deltaTime is zero while paused.
				if ( _Camera.GetComponent <PauseEffect> () != null && !_Camera.GetComponent <PauseEffect> ().PauseActive ) {
					if ( _mouseControl ) {
						ChangeRotation ( Time.deltaTime * _topRotSpeed * Input.GetAxis ( "Mouse X" ) );
					}
					else {
						// Pressing d kills the player at once. It acts only once, because
						// PlayerDied sets _isDead and this branch is then skipped.
						if ( Input.GetKey ( "d" ) ) {
							destroySpheres();
							PlayerDied ();
						}

						if ( Input.GetKey ( "f" ) )
							_CameraController.CycleOffset ();
						
						// The last arrow pressed wins. Releasing one while the other is still held
						// switches to the held one instead of stopping.
						if ( Input.GetKeyDown ( "right" ) )
							TURNSTATE		= turningStates._right_;
						if ( Input.GetKeyDown ( "left" ) )
							TURNSTATE		= turningStates._left_;
						if ( Input.GetKeyUp ( "right" ) && !Input.GetKey ( "left" ) )
							TURNSTATE		= turningStates._none_;
						else if ( Input.GetKeyUp ( "right" ) && Input.GetKey ( "left" ) )
							TURNSTATE		= turningStates._left_;
						if ( Input.GetKeyUp ( "left" ) && !Input.GetKey ( "right" ) )
							TURNSTATE		= turningStates._none_;
						else if ( Input.GetKeyUp ( "left" ) && Input.GetKey ( "right" ) )
							TURNSTATE		= turningStates._right_;

						if ( TURNSTATE == turningStates._left_ ) {
							ChangeRotSpeed  ( -_rotAccel );
						}
						else if ( TURNSTATE == turningStates._right_ ) {
							ChangeRotSpeed  ( _rotAccel );
						}
						else {
							ChangeRotSpeed  ( 0.0f );
						}
						
						ChangeRotation  ( _currentRotSpeed * Time.deltaTime );
					}
				}
			}
			else {
				// _deathTime counts down from _deathCooldown. With the default 5, the spin lasts
				// until it drops below 1.75. The turn rate goes from 0.5 times to about 1.43 times
				// the (already randomized) _topRotSpeed, and speed goes from 2 times to 0.7 times
				// _topSpeed.
				if ( _deathTime >= _deathCooldown * 0.35 ) {
					ChangeRotation ( _topRotSpeed * ( _deathCooldown / ( _deathTime * 2.0f ) ) * Time.deltaTime );
					_currentSpeed = _topSpeed * ( _deathTime * 2.0f / _deathCooldown );
					if ( !sfx.IsClipPlaying ( 3 ) && _deathClipPlayCount < 4 ) {
						// Replays the death clip whenever it has stopped, at most three more
						// times, fading with time and play count. For example, _deathTime 4 with
						// count 1 gives volume 4/10 = 0.4.
						sfx.PlayClip ( 3, _deathTime / ( _deathCooldown * 2.0f * _deathClipPlayCount ) );
						_deathClipPlayCount++;
					}
				}
				else if ( _deathTime >= 0.0f ) {
					if ( !_reallyDead )
						PlayerDead ();
				}
				else {
					GotoHighscore ();
				}
				
				_deathTime -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// _lastRotation keeps the previous total so that DR reports this call's turn. The rotation is
	/// about the world origin, along the tunnel's forward axis.
	/// </summary>
	void ChangeRotation ( float deg ) {
		_lastRotation	= _currentRotation;
		_currentRotation	+= deg;
		trans.RotateAround ( Vector3.zero, TunnelController.Forward, deg );
	}
	
	public bool AreAllSpheresActive() {
		return (_earthSphere.active && _fireSphere.active
		        && _waterSphere.active && _windSphere.active);
	}

	/// <summary>
	/// Acceleration grows with orbs and the speed is clamped to ±maxRotSpeed. Reversing direction
	/// first drops the speed to zero, and with no input it decays by 0.75 per frame until below 0.005.
	/// </summary>
	void ChangeRotSpeed ( float v ) {
		float	maxRotSpeed	= _topRotSpeed + ( _essenceScalar * _rotSpeedIncrement );
		float	accel		= 0.0f;

		if ( v > 0.0f ) {
			// With 10 essences and the default increments, a press of 10 gives accel 11, and the
			// clamp is 100 + 3 = 103.
			accel			= v + ( _essenceScalar * _rotAccelIncrement );
		}
		else if ( v < 0.0f ) {
			accel			= v - ( _essenceScalar * _rotAccelIncrement );
		}

		_currentRotSpeed	+= accel;

		if ( accel > 0.0f && _currentRotSpeed < 0.0f ) {
			_currentRotSpeed = 0.0f;
		}
		else if ( accel < 0.0f && _currentRotSpeed > 0.0f ) {
			_currentRotSpeed = 0.0f;
		}

		if ( accel == 0.0f ) {
			if ( Mathf.Abs ( _currentRotSpeed ) < 0.005 ) {
				_currentRotSpeed	= 0.0f;
			}
			else {
				_currentRotSpeed	*= 0.75f;
			}
		}
		else {
			if ( _currentRotSpeed < -maxRotSpeed ) {
				_currentRotSpeed = -maxRotSpeed;
			}
			if ( _currentRotSpeed > maxRotSpeed ) {
				_currentRotSpeed = maxRotSpeed;
			}
		}
	}

	void OnTriggerEnter ( Collider col ) {
		if ( !_isDead ) {
			if ( col.gameObject.layer == 10 ) {	//deposit
				sfx.PlayClip ( 2, 1.0f );
			}
			else if ( col.gameObject.layer == 11 && !debug ) {	//obstacle

				// A hit opens a _vulnCooldown window in which further obstacles are ignored.
				// Update counts the window down and regrows the trail.
				if ( _vulnerable ) {
					_CameraShake.StartShake ();
				
					_vulnerable			= false;
					_vulnTime			= _vulnCooldown;
				
				
					// With no sphere left the hit is fatal. Otherwise at least one sphere is
					// active, so the draw loop below ends once it reaches one.
					if ( !_earthSphere.active && !_fireSphere.active && !_waterSphere.active && !_windSphere.active ) {
						PlayerDied();
					}
					else {
						// Each pass draws a new value; its quarter band picks the sphere to start
						// from, and the walk goes on to the next active one in the order earth,
						// fire, water, wind. A draw that walks past wind draws again.
						while ( true ) {
							float r = Random.value;
							float chance = 0.25f;	
							if(r < chance) {
								if(_earthSphere.active) {
									_earthSphere.active	= false;
									popupRef.LoseLife(_earthSphere.transform.position);
									break;
								}
							}
							chance += 0.25f;
							if(r < chance) {
								if(_fireSphere.active) {
									_fireSphere.active	= false;
									popupRef.LoseLife(_fireSphere.transform.position);
									break;
								}
							}
							chance += 0.25f;
							if(r < chance) {
								if(_waterSphere.active) {
									_waterSphere.active	= false;
									popupRef.LoseLife(_waterSphere.transform.position);
									break;
								}
							}
							chance += 0.25f;
							if(r < chance) {
								if(_windSphere.active) {
									_windSphere.active	= false;
									popupRef.LoseLife(_windSphere.transform.position);
									break;
								}
							}
						}
						sfx.PlayClip ( 1, 1.0f );
					}
				}
			}
			else if ( col.gameObject.layer == 12 ) {//collect
				
				// Which element is counted depends on the tunnel's current zone.
				items.incrementElement ( TunnelController.CurrentZones[ 1 ] - 1 );

				_orbsLifeCount ++;
				// With OrbsPerLife 25, every 25th orb resets the counter, and a sphere comes back
				// only if one is missing.
				if ( _orbsLifeCount >= OrbsPerLife ) {
					_orbsLifeCount = 0;
					if ( !AreAllSpheresActive () )
						RegainLife ();
				}
			
				CreateEffect ( collectedEffect );
				col.SendMessage ( "Kill", null, SendMessageOptions.DontRequireReceiver );
				sfx.PlayClip ( 0, 1.0f );
				// The music fade speed rises by the same step per orb as the player's speed
				// increment.
				musicCtrl.FadeSpeed += _speedIncrement;
				// Read after the increment, so the new total drives this pickup's speed and
				// rotation on the next frame.
				_essenceScalar = items.getTotalElements ();
			}
		}
	}
	/// <summary>
	/// Called only while at least one sphere is inactive. Each pass picks one of the four spheres
	/// with equal chance and keeps drawing until it lands on an inactive one.
	/// </summary>
	void RegainLife () {
		bool cont = true;
		while ( cont ) {
			int r = ( int ) Mathf.Floor ( Random.value * 4.0f );
			
			switch ( r ) {
			case 0:
				if ( !_earthSphere.active ) {
					cont = false;
					_earthSphere.active	= true;
					popupRef.GainLife(_earthSphere.transform.position);
				}
				break;
			case 1:
				if ( !_windSphere.active ) {
					cont = false;
					_windSphere.active	= true;
					popupRef.GainLife(_windSphere.transform.position);
				}
				break;
			case 2:
				if ( !_waterSphere.active ) {
					cont = false;
					_waterSphere.active	= true;
					popupRef.GainLife(_waterSphere.transform.position);
				}
				break;
			case 3:
				if ( !_fireSphere.active ) {
					cont = false;
					_fireSphere.active	= true;
					popupRef.GainLife(_fireSphere.transform.position);
				}
				break;
			}
		}
	}

	void PlayerDied () {
		// The death spin speed becomes a random 50% to 150% of its value, e.g. 100 becomes 50 to
		// 150. Half the time its sign is flipped.
		_topRotSpeed		= _topRotSpeed * 0.5f + _topRotSpeed * Random.value;

		float w = Random.value;
		if ( w <= 0.5f ) {
			_topRotSpeed		= -_topRotSpeed;
		}

		_CameraController.PlayerDied	( _topRotSpeed );

		// Measured from Start, so TotalTime includes the initial pause.
		TotalTime = Time.time - _timeStarted;
		GetComponent<ScorePopup>().enabled = false;
		sfx.PlayClip ( 3, 1.0f );
		_deathClipPlayCount++;
		
		_isDead				= true;
		_deathTime			= _deathCooldown;

		// The saved score is the sum of the first four essence counts.
		int[] essences		= GetEssenceCount ();
		dtm.saveScores ( "player", essences[ 0 ] + essences[ 1 ] + essences[ 2 ] + essences[ 3 ] );
	}
	
	void PlayerDead () {
		_reallyDead			= true;
		CreateDeathEffect ( collectedEffect );
		_topSpeed			= 0.0f;
		_playerModel.GetComponent < MeshRenderer > ().enabled		= false;
	}
	
	void GotoHighscore () {
		Application.LoadLevel ( "KillScreen" );
	}

	void MakeActive () {
		if ( Time.time - _timeStarted > _initialPause ) {
			_isActive			= true;
			_timer				= Time.time;
		}
	}

	void CreateDeathEffect ( GameObject effect ) {
		float t1 = 5.0f;
		// Spawns four copies at the player's position. Each is tilted and thrown by the same
		// random x and y, both in [0, 5], and all drift along z at the current speed minus 5.
		for ( int i = 0; i < 4; i ++ ) {
			float x = Random.value * t1;
			float y = Random.value * t1;
			var randomEffect = Instantiate ( effect, trans.position, Quaternion.identity ) as GameObject;
			randomEffect.transform.eulerAngles		= new Vector3 ( x, y, 0.0f );
			randomEffect.GetComponent < ParticleEmitter > ().worldVelocity		= new Vector3 ( x, y, _currentSpeed - 5.0f );
		}
	}
	void CreateEffect ( GameObject effect ) {
		var randomEffect = Instantiate ( effect, trans.position, Quaternion.identity ) as GameObject;
		randomEffect.GetComponent < ParticleEmitter > ().worldVelocity		= new Vector3 ( 0.0f, 0.0f, _currentSpeed - 5.0f );
	}

	public void SetTunnelLink ( TunnelController tunnel ) {
		_Tunnel		= tunnel;
	}
	
	public void SetCameraLink ( GameObject obj ) {
		_Camera					= obj;
		_CameraController		= obj.GetComponent < CameraController > ();
		_CameraController.SetPlayerLink ( this );
	}
	
	public float	Speed			{ get { return _currentSpeed; } }
	public float	Progression		{ get { return _currentProgression; } }
	/// <summary>
	/// DZ repeats Progression, the z distance moved this frame. DR is the angle turned by the
	/// latest ChangeRotation call.
	/// </summary>
	public float	DZ				{ get { return _currentProgression; } }
	public float	DR				{ get { return _currentRotation - _lastRotation; } }
	
	public float	GetTotalTime () { return TotalTime; }
	
	public int[]	GetEssenceCount () { return items.getCounts (); }
	/// <summary>
	/// Returns -1 before Start has created items.
	/// </summary>
	public int		GetEssenceSum () {
		if (items != null) {
			return items.getTotalElements();
		}
		return -1;
	}
	public float	GetSpeedRatio () { return _speedRatio; }
	public int		GetEssenceScalar () { return _essenceScalar; }

	public float	GetProgression () { return _currentProgression; }
	public float	GetPositionZ () { return trans.position.z; }
}
