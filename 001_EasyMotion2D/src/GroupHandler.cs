/*
 * Flies a group object along a looping chain of fly points and shows the group's total health on a
 * bar. Init must supply the points, monster count and per-monster health before Start, which sizes
 * the bar and picks the first pair of points. Move steers toward that pair each frame and, near
 * pointA, takes the next pair from GetCurrentControlPointSet. OnMonstrDie lowers the count and the
 * bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupHandler : MonoBehaviour {

	[SerializeField] UIProgressBarColored m_HealthBar;
    [SerializeField] MonstrHandler[] m_Monstrs;

    int m_Count; // кол-во монстров в группе
    float m_Health; // количество жизней у каждого монстра в группе
    List<FlyPointHandler> pointList;

    int m_CurrentPointIndex;
    int m_MonstrIndex;
    int pointCount;

    Vector3 pointA = Vector3.zero;
    Vector3 pointB = Vector3.zero;
    Vector3 pointStart = Vector3.zero;
    float distanceRatio;
    Vector3 _VrDeltaPosition = Vector3.up;

    /// <summary>
    /// Move uses this as the arrival radius: within 100 units of pointA the next pair of points is
    /// taken.
    /// </summary>
    float _ArConstSpeed = 100; //минимальная скорость
    float _ArFlySpeed = 5; // для корректировки скорости
    float _ArCoordSpeed = 5; // тоже самое

	internal void Init (List<FlyPointHandler> m_points, int count, float health)
    {
        pointList = m_points;
        m_Count = count;
        m_Health = health;
	}

    private void OnMonstrDie(object sender, System.EventArgs e)
    {
        if (World.UseDebugLog)
            Debug.Log("COUNT ---- " + m_Count);
        m_Count--;
        // With 3 monsters of 10 health the bar starts at 30; a death sets it to 20, and the last
        // death destroys the group.
        if (m_Count <= 0) {
			Destroy (gameObject);
		} else {
			m_HealthBar.SetValue ((int)(m_Count*m_Health));
		}
    }



    // Use this for initialization
    void Start () {
        int initHealth = (int)(m_Count *m_Health);
		m_HealthBar.SetMaxValue (initHealth);
		m_HealthBar.SetValue (initHealth);
		for ( int i = 0; i< m_Monstrs.Length; i++) {
		}
        pointStart = transform.localPosition; // стартовая позиция каменюки ну или других объектов если таковые будут
        m_CurrentPointIndex = 0;
        // The index is raised before the call, so the first pair is points 1 and 2, wrapped if the
        // list is shorter.
        List<Vector3> _VrPoints = GetCurrentControlPointSet( m_CurrentPointIndex += 1);
        pointA = _VrPoints[0];
        pointB = _VrPoints[1];
        _VrDeltaPosition = (pointA - transform.localPosition).normalized; // направление полёта камешка
	}
	
	// Update is called once per frame
	void Update () {
        Move();
	}


    /// <summary>
    /// Returns the positions at index and index+1, wrapping each overflow to 0 and resetting
    /// m_CurrentPointIndex; with 4 points, index 3 gives points 3 and 0. Needs at least one point.
    /// </summary>
    List<Vector3> GetCurrentControlPointSet(int index)
    {
        var result = new List<Vector3>();
        if (index >= pointList.Count)
        {
            m_CurrentPointIndex = 0;
            index = 0;
        }
        Vector3 _VrPointA = pointList[index].transform.localPosition;
        index += 1; //получаем следующую точку
        if (index >= pointList.Count)  // если точек не осталось начинает сначала
        {
            m_CurrentPointIndex = 0;
            index = 0;
        }
        Vector3 _VrPointB = pointList[index].transform.localPosition;
        result.Add(_VrPointA);
        result.Add(_VrPointB);
        return result;
    }
    //Общий метод перемещения
    internal void Move()
    {
        Vector3 _VrDistanceToTarget = pointA - transform.localPosition; // вектор в направлении точки A
        Vector3 _VrFlyDir = pointB - transform.localPosition; // вектор в направлении точки B
        if (_VrDistanceToTarget.magnitude <= _ArConstSpeed)
        {
            pointStart = transform.localPosition;
            m_CurrentPointIndex++;
            List<Vector3> _VrPoints = GetCurrentControlPointSet(m_CurrentPointIndex);
            // The point at the new index goes to pointB and the one after it to pointA, and the
            // heading keeps its last value for this frame.
            pointB = _VrPoints[0];
            pointA = _VrPoints[1];
        }
        else
        {
            Vector3 _VrNormalizedDirHeight = _VrFlyDir.normalized;
            Vector3 _VrNormalizedDirWidth = _VrDistanceToTarget.normalized;
            // Share of the way from pointStart to pointB; clamped to 0..1, it blends the heading
            // from pointB's direction at 0 to pointA's at 1.
            distanceRatio = (transform.localPosition - pointStart).magnitude / (pointB - pointStart).magnitude;
            _VrDeltaPosition = Vector3.Lerp(_VrNormalizedDirHeight, _VrNormalizedDirWidth, Mathf.Clamp01(distanceRatio));
        }
        _VrDeltaPosition = _VrDeltaPosition.normalized;
        transform.localPosition += (_VrDeltaPosition * Time.deltaTime * _ArFlySpeed * _ArCoordSpeed);
    }
}
