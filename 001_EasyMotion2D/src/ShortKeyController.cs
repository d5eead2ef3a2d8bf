/*
 * Owns the keys panel from which shortcut slots are picked, and the single draggable copy used
 * while one is dragged. A static Instance, set on Awake and OnEnable and cleared on destroy, lets
 * ShortItem read IsPanelOpen and call StartDrag. The panel opens through a two-step position
 * tween. It closes through DoHidePanel, and IsPanelOpen is cleared only when the closing tween
 * ends.
 */
using UnityEngine;



public class ShortKeyController : MonoBehaviour
{
	[SerializeField] ShortDraggable 	m_DraggableTemplate; 
	[SerializeField] Transform 			m_AllKeysPanel;
	[SerializeField] Vector3			pos1 = Vector3.zero;
	[SerializeField] Vector3			pos2 = Vector3.zero;
	[SerializeField] Vector3			pos3 = Vector3.zero;
	[SerializeField] Vector3			pos4 = Vector3.zero;
	[SerializeField] UISprite			m_Shadow;
	[SerializeField] BoxCollider		m_ShadowCollider;
	
	internal bool			IsPanelOpen;
	
	internal static ShortKeyController Instance;
	
	
	/// <summary>
	/// Reads false when no controller exists.
	/// </summary>
	internal static bool IsAnyKeyPanelOpen
	{
		get{
			return Instance==null? false: Instance.IsPanelOpen;
		}
	}
	
	void Awake()
	{
		Init();
	}

	void SetShadowScale(bool show)
	{
	}
	
	void Init()
	{
		TransformTools.SetActiveRecursively(m_AllKeysPanel.gameObject, false);
		TransformTools.SetActiveRecursively(m_DraggableTemplate.gameObject, false);
		IsPanelOpen			= false;
		
		Instance			= this;
	}
	
	void OnEnable()
	{
		Init();
	}
	
	void OnDestroy()
	{
		Instance			= null;
	}
	
	/// <summary>
	/// Places the copy at the slot's world position but keeps the copy's own local z; e.g. local z
	/// -5 stays -5. The current touch's current and pressed objects are then pointed at the copy.
	/// </summary>
	internal void StartDrag(ShortItem captured, Vector3 pos)
	{
		TransformTools.SetActiveRecursively(m_DraggableTemplate.gameObject, true);
		
		float saved_z				= m_DraggableTemplate.transform.localPosition.z;
		m_DraggableTemplate.transform.position		= pos;
		pos							= m_DraggableTemplate.transform.localPosition;
		pos.z						= saved_z;
		m_DraggableTemplate.transform.localPosition	= pos;
		
		m_DraggableTemplate.Init(captured);

		UIBaseCamera.currentTouch.current = UIBaseCamera.currentTouch.pressed = m_DraggableTemplate.gameObject;
	}
	
	/// <summary>
	/// Ignored while a dialog is open or the panel is already open. The broadcast refreshes each
	/// slot's state before the panel slides to pos1 and then, in OnPos1Done, to pos2.
	/// </summary>
	void OnAddItemClick()
	{
		if(DialogManager.ContainsOpenedDialogs())
		{
			return;
		}

		
		if(!IsPanelOpen)
		{
			IsPanelOpen				= true;
			
			TransformTools.SetActiveRecursively(m_AllKeysPanel.gameObject, true);
			m_AllKeysPanel.BroadcastMessage("UpdateSlotState");
			
			TransformTools.SetActiveRecursively(m_DraggableTemplate.gameObject, false);

			TweenPosition tp = TweenPosition.Begin(m_AllKeysPanel.gameObject, 0.2f, pos1);
			tp.eventReceiver		= gameObject;
			tp.callWhenFinished		= "OnPos1Done";
			tp.enabled				= true;
			
			m_AllKeysPanel.gameObject.collider.enabled	= true;
		}
	}

	void OnPos1Done()
	{
		TweenPosition tp = TweenPosition.Begin(m_AllKeysPanel.gameObject, 0.05f, pos2);
		tp.enabled				= true;
	}
	
	/// <summary>
	/// IsPanelOpen stays true until OnPos4Done, so slots still see the panel as open during the
	/// slide out.
	/// </summary>
	void DoHidePanel()
	{
		TweenPosition tp = TweenPosition.Begin(m_AllKeysPanel.gameObject, 0.2f, pos4);
		tp.eventReceiver		= gameObject;
		tp.callWhenFinished		= "OnPos4Done";
	}
	
	void OnPos4Done()
	{
		IsPanelOpen				= false;
		TransformTools.SetActiveRecursively(m_AllKeysPanel.gameObject, false);

		m_AllKeysPanel.gameObject.collider.enabled	= false;
	}
	
	
	void OnPressItem(PressPrm prm)
	{
	}
}
