#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using System;






public class DamageHandler : MonoBehaviour
{
    public bool isTemplate = true;
	[SerializeField]
	internal float m_TimeTolive = 10.0f;
    [SerializeField]
    private Color m_Color;
	[SerializeField]
	internal Vector3 m_Direction = new Vector3(0, 1, 0);
    UILabel m_Label;
	[SerializeField]
	internal float m_SpeedCoeff = 1;
	private float m_DeltScale = 1;
    bool isInit;

    float m_DestroyTime;

    // Use this for initialization
    void Start()
    {
        m_DestroyTime = m_TimeTolive;
        m_Label = this.GetComponent<UILabel>();
        m_Direction.Normalize();
        Vector3 lp = this.transform.localPosition;
        lp.z = -1f;
        this.transform.localPosition = lp;
    }

    void SetValue(string value)
    {
        if (m_Label == null)
        {
            m_Label = this.GetComponent<UILabel>();
        }
        isInit = true;
        m_Label.color = (value == "0" ? Color.white: m_Color);
        m_Label.text = value;
    }

 
    // Update is called once per frame
    void Update()
    {
        if (isTemplate)
        {
            return;
        }
        if (m_Label != null)
        {
            m_Label.color = new Color( m_Label.color.r, m_Label.color.g, m_Label.color.b, m_Label.color.a - (0.1f / m_TimeTolive));
            this.transform.localPosition += m_Direction * m_SpeedCoeff * Time.deltaTime;
            this.transform.localScale += Vector3.one * m_DeltScale;
        }

        m_DestroyTime -= Time.deltaTime;
        if (m_DestroyTime < 0.0f)
        {
            UnityEngine.Object.Destroy( this.gameObject );
        }
    }
}
