using UnityEngine;

public class DynamicObstacle : MonoBehaviour {

    private GameObject _Player;

	Transform trans;

    private PlayerController _PlayerLink;

	//Moving Terrain Infomation
	public float _popupHeight = 20f;
	float _popupSpeed = 6f;
	float _zPos;
	float _totalDistPopped;
	bool _donePopping;
	bool _startPopping;

	//Numbers to edit
	public float _distanceIncrementer = .25f;

    public void SetPlayerLink(GameObject obj)
    {
        _Player = obj;
    }

	// Use this for initialization
	void Start () {
		trans = gameObject.transform;
		_zPos = trans.position.z;
        if(_Player==null)
            _Player = GameObject.Find("PLAYER");
        _PlayerLink = _Player.GetComponent<PlayerController>();
	}

	
	/// <summary>
	/// These cached values are static, so the first obstacle to update in a frame reads them from
	/// the player for all obstacles. LateUpdate clears them for the next frame.
	/// </summary>
	static bool PROGSET;
	static bool RATIOSET;
	static float _testDistance = 120;
	static float _playerProg;
	static float _speedRatio;

	// Update is called once per frame
	void Update () {
        if (!PROGSET)
        {
            _playerProg = _PlayerLink.GetPositionZ();
            PROGSET = true;
        }
        if (!RATIOSET)
        {
            _speedRatio = _PlayerLink.GetSpeedRatio();
            RATIOSET = true;
        }
		// Rising starts once the player is within _testDistance of this obstacle. Each trigger
		// widens that shared distance by _distanceIncrementer for later obstacles.
		if(_startPopping == false && (_playerProg) + _testDistance >= _zPos )
			{
				_testDistance += _distanceIncrementer;
				_startPopping = true;
			}
			if(_startPopping && !_donePopping)
			{
				PopUpFromGround();
			}
	}
    void LateUpdate()
    {
        RATIOSET = false;
        PROGSET = false;
    }

	//Shifts the model up from the origial position untill a target height is obatained.
	public void PopUpFromGround() {
		float dist = _popupSpeed * Time.deltaTime;
		// Near the top, the last step is cut to the remaining height so the obstacle stops at
		// _popupHeight.
		if(_totalDistPopped+dist > _popupHeight)
		{
			dist = _popupHeight - _totalDistPopped;
			_donePopping = true;
		}
		_totalDistPopped+=dist;
		trans.Translate(trans.up * dist,Space.World);
	}
}
