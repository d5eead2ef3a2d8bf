/*
 * Tutorial text pane. Init shows one panel, fills its label and texture from the step, and moves
 * the pane. A close click asks the tutorial handler object to open its cancel dialog.
 */
using UnityEngine;

public class TutorPane : MonoBehaviour {
    [SerializeField]
    private Transform[] m_panels;
    public int m_CurrentPanel;

	// Use this for initialization
	void Start ()
    {
        m_CurrentPanel = 0;
	}

    void UpdCurrPanel( int index)
    {
        m_CurrentPanel = index;
    }

    // Update is called once per frame
    void Update () 
    {	

	}

    void OnCloseTutorClick()
    {
        GameObject mainTutorHandler = GameObject.Find(PanelNames.GetTutorHandlerName());
        if (mainTutorHandler != null)
        {
            mainTutorHandler.SendMessage("CreateDlg");
        }
    }

    internal void Init(ElementTutorial et)
    {
        // Unity's equality reports destroyed components as null, so Init on a destroyed pane does
        // nothing.
        if( this == null)
            return;

        if( transform != null)
        {
            m_CurrentPanel = 0;
            Transform trans = m_panels[0];
            // Panel 0 is the fallback when the step's panel index is past the array; for example,
            // with 3 panels a CurrentPanel of 5 shows panel 0.
            if (m_panels.Length > et.CurrentPanel)
            {
                m_CurrentPanel = et.CurrentPanel;                                
                trans = m_panels[et.CurrentPanel];
            }
           

            // Only the chosen panel is left active.
            NGUITools.SetActiveTransform(m_panels, m_CurrentPanel);

             

            trans.GetComponentInChildren<UILabel>().text = et.GetText();

            trans.GetComponentInChildren<UITexture>().TextureName = et.m_TextureName;

            // m_WndPosPrcnt is used as the local x and y, and the current z is kept.
            Vector3 pcptX = new Vector3(et.m_WndPosPrcnt.x, et.m_WndPosPrcnt.y, transform.localPosition.z);
            transform.localPosition = pcptX;
        }
    }
}
