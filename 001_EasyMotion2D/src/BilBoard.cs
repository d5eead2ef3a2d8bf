/*
 * Each frame turns the object toward the camera at the object's own height, so it rotates only
 * about the vertical axis.
 */
using UnityEngine;

public class BilBoard : MonoBehaviour
{
    private Vector3 m_direction;

    public BilBoard()
    {
    }

    private void Update()
    {
        this.m_direction = Camera.mainCamera.transform.position - base.transform.position;
        this.m_direction.x = this.m_direction.z = 0f;
        base.transform.LookAt(Camera.mainCamera.transform.position - this.m_direction);
    }
}
