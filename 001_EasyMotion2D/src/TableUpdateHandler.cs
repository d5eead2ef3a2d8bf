/*
 * When the component starts, it places one copy of a serialized template under the scene object
 * named "Table".
 */
using UnityEngine;
public class TableUpdateHandler : MonoBehaviour
{

    [SerializeField]Transform m_TemplateGoldMine;
    // Use this for initialization


	void Start ()
	{

        Transform trans = (Transform)Instantiate(m_TemplateGoldMine);
        GameObject tb = GameObject.Find("Table");
		// Setting parent keeps the world placement, so the template's local scale and position are
		// copied afterwards to place the copy relative to Table.
		trans.parent = tb.transform;
        trans.localScale = m_TemplateGoldMine.localScale;
        trans.localPosition = m_TemplateGoldMine.localPosition;
    }



    void OnClickBack()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
