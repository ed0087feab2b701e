using UnityEngine;

/// <summary>
/// The templates one zone is built from, chosen by TunnelController.GetElements.
/// </summary>
[System.Serializable]
public class ZoneElements {
	public GameObject Tunnel;
	public GameObject DynamicObject;
	public GameObject StaticObject;
	public GameObject StaticObject2;
	public GameObject Collectible;
}
