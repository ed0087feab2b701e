using UnityEngine;

public class CameraController : MonoBehaviour 
{
    //Progress of Camera as Double
    private double _Progress;

    //The camera's offsets for each view mode
	public Vector3 _DefaultOffset;
	Vector3 _CameraOffset;
	Vector3 _FPOffset; //First person offset
	
	private Vector3 _EulerOffset;

	//Direction variables
	private int _currentOffset;

	private GameObject _PlayerLink;

    //Link to the parent player controller
    private PlayerController _PlayerController;

    private TunnelController _Tunnel;

    //Rotation speed used when death occurs
    public float _deadRotateSpeed;
    //Upwards movment speed when death occurs
    public float _deadMoveSpeed = 0;
    //Decrease in speed of upwording motion
    public float _deadDecreaseSpeed;

    float _playerRotSpeed;
    float _deadLR;
    float _cameraChangeTime;
    float _cameraChangeDelay = 0.5f;
    //Reference value as to whether or not the player is dead 
    bool _isDead;
    bool _changingCamera;
    
	// Use this for initialization
	void Start () 
	{
		_currentOffset = 0;
		
		// Starting from 0, the first cycle selects view 1 and does not start a change delay.
		CycleOffset();
		
		//set default values
		transform.eulerAngles = _EulerOffset;
	}
	
	// Update is called once per frame
	void Update () 
	{

        if (_isDead)
        {
            // After death the camera drifts forward along Z while the speed taken from the player
            // decays toward zero.
            transform.position += new Vector3(0, 0, _deadMoveSpeed * Time.deltaTime);
            if (_deadMoveSpeed > 0)
            {
                // The death spin direction comes from _deadLR, which PlayerDied sets against the
                // sign of the player's rotation.
                transform.RotateAround(Vector3.zero, TunnelController.Forward, _deadLR * _deadRotateSpeed * Time.deltaTime);
                _deadMoveSpeed -= _deadDecreaseSpeed * Time.deltaTime;
            }
            else if (_deadMoveSpeed < 0)
            {
                // The speed is clamped at zero so the camera never drifts backward.
                _deadMoveSpeed = 0;
            }
        }
        else
        {
            if (_cameraChangeTime >= 0)
            {
				// The blend rate is deltaTime divided by a quarter of the delay, so the camera
				// mostly reaches the offset early in the change window.
				transform.localPosition = Vector3.Lerp(transform.localPosition, GetCurrentOffset(), Time.deltaTime/ (_cameraChangeDelay * .25f));
				_cameraChangeTime -= Time.deltaTime;
            }
            else
            {
                _cameraChangeTime = 0;
            }
        }
		
	}

    //Invokes the death sequence
    public void PlayerDied(float rotSpeed)
    {
        // Only the first death is handled; later calls are ignored.
        if (!_isDead)
        {
            if (rotSpeed <= 0)
            {
				_deadLR = 1f;
            }
            else
            {
                _deadLR = -1;
            }
            _playerRotSpeed = rotSpeed;
            _isDead = true;

            // This call bypasses the change delay because _isDead is still checked there.
            GotoOffset(1);
            // The shake is removed so it no longer moves the camera during the death sequence.
            Destroy(GetComponent<CameraShake>());


            // The camera is unparented so it stops following the player while it drifts.
            transform.parent = null;
            _deadMoveSpeed = _PlayerController.Speed;
        }
    }
    
    private void LerpToOffset()
    {
    }

    /// <summary>
    /// Steps to next camera position, Called though PlayerController.
    /// </summary>
    public void CycleOffset()
    {
        // Cycling is ignored while a change is still running. Views go 1, 2, 3, then back to 1,
        // and view 0 is never returned to.
        if(_cameraChangeTime <= 0)
        {
            if(_currentOffset == 0)
            {
                _currentOffset = 1;
            }
            else if(_currentOffset == 1)
            {
                _cameraChangeTime = _cameraChangeDelay;
                _currentOffset = 2;
            }
            else if(_currentOffset == 2)
            {
                _cameraChangeTime = _cameraChangeDelay;
                _currentOffset = 3;
            }
            else if(_currentOffset == 3)
            {
                _cameraChangeTime = _cameraChangeDelay;
                _currentOffset = 1;
            }
        }
        
    }
	
	public int GetMode() {
		return _currentOffset;
	}
	 
    /// <summary>
    /// Returns the current offset for the camera.
    /// </summary>
    /// <returns>
    /// Returns the loaded camera offset selection.
    /// 1. _Default, 2. _Camera, 3. _FP
    /// </returns>
    public Vector3 GetCurrentOffset()
    {
        // Any value other than 1, 2 or 3, including the initial 0, falls back to the default
        // offset.
        switch (_currentOffset)
        {
            case 1:
                return _DefaultOffset;
            case 2:
                return _CameraOffset;
            case 3:
                return _FPOffset; 
        }
        return _DefaultOffset;
    }
    public float GetDistToPlayer()
    {
        switch (_currentOffset)
        {
            case 1:
                return _DefaultOffset.magnitude;
            case 2:
                return _CameraOffset.magnitude;
            case 3:
                return _FPOffset.magnitude;
        }
        return _DefaultOffset.magnitude;
    }

    /// <summary>
    /// Will override the current camera and apply the selected index for the camera setup.
    /// 1 = Default, 2 = Camera, 3 = FP
    /// </summary>
    /// <param name="i">The index of the camera change.</param>
	public void GotoOffset(int i)
	{
        // Death overrides the change lock so the switch to the death view always happens.
        if (_cameraChangeTime <= 0||_isDead)
        {
            _currentOffset = i;
            switch (i)
            {
                case 1:
                    transform.localPosition = _DefaultOffset;
                    break;
                case 2:
                    transform.localPosition = _CameraOffset;
                    break;
                case 3:
                    transform.localPosition = _FPOffset;
                    break;
                default:
                    transform.localPosition = _DefaultOffset;
                    break;
            }
            // Jumping to a view also starts the lock, which blocks further cycling for
            // _cameraChangeDelay.
            _cameraChangeTime = _cameraChangeDelay;
        }
	}
    
    /// <summary>
    /// Assigns a qreferences to the camera.  Only to be called by the game on assingment, called from @PlayerController
    /// </summary>
    /// <param name="obj">A reference to the parent playerController.</param>
    public void SetPlayerLink(PlayerController obj)
    {
        _PlayerController = obj;
        _PlayerLink = _PlayerController.gameObject;
        // The camera rides on the player until PlayerDied unparents it.
        transform.parent = _PlayerLink.transform;
    }
    public void SetTunnelLink(TunnelController obj)
    {
        _Tunnel = obj;
    }
}
