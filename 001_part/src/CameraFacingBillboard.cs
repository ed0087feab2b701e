/*
 * Each frame, sets this object's rotation to the camera's Euler x plus 90 and y plus 180, with z
 * at zero.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour 
{
    public Camera m_Camera;

    void Update()
    {
		transform.rotation = Quaternion.Euler (m_Camera.transform.rotation.eulerAngles.x + 90, m_Camera.transform.rotation.eulerAngles.y + 180, 0 );
    }
}
