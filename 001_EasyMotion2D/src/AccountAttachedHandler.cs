/*
 * Shows a chat-style table screen that can close itself on Back or Escape unless it was opened in
 * forced mode. Start sets up the screen and registers OnEscape with World, and OnDestroy
 * unregisters it, so the handler lives exactly as long as the object. Init should be called after
 * instantiation to set the shared m_Force flag, which both OnEscape and OnClickBtnBack check.
 */
using System.Collections;
using UnityEngine;

public class AccountAttachedHandler : MonoBehaviour
{
	[SerializeField]
	private UITableChat m_tbl;

	[SerializeField]
	private UIButtonColored m_BtnBack;

	[SerializeField]
	private Transform m_ItmTango;

	private bool m_Force;

	private IEnumerator LateUp()
	{
		yield return new WaitForSeconds(1f);
		m_tbl.Reposition(true);
		// Snaps the scroll panel back to y = 0 and shifts its clip range to match, so the first
		// row is visible after repositioning.
		if (m_tbl.transform.parent.localPosition.y != 0f)
		{
			Vector3 localPosition = m_tbl.transform.parent.localPosition;
			localPosition.y = 0f;
			m_tbl.transform.parent.localPosition = localPosition;
			Vector4 clipRange = m_tbl.transform.parent.GetComponent<UIPanel>().clipRange;
			clipRange.y = 0f;
			m_tbl.transform.parent.GetComponent<UIPanel>().clipRange = clipRange;
		}
	}

	/// <summary>
	/// The Tango item is shown only when World.UseTango is false and the package name contains
	/// "tango".
	/// </summary>
	private void Start()
	{
		bool flag = false;
		if (!World.UseTango && ServerHandler.GetPackageName().Contains("tango"))
		{
			flag = true;
		}
		TransformTools.SetActiveRecursively(m_ItmTango.gameObject, flag);
		World.AddCloseRequested(OnEscape);
		// Every reposition of the table resets the parent panel offset and clip range to y = 0, so
		// later layout changes also scroll back to the top.
		m_tbl.onEndReposition = delegate
		{
			if (m_tbl.transform.parent.localPosition.y != 0f)
			{
				Vector3 localPosition = m_tbl.transform.parent.localPosition;
				localPosition.y = 0f;
				m_tbl.transform.parent.localPosition = localPosition;
				Vector4 clipRange = m_tbl.transform.parent.GetComponent<UIPanel>().clipRange;
				clipRange.y = 0f;
				m_tbl.transform.parent.GetComponent<UIPanel>().clipRange = clipRange;
			}
		};
		m_tbl.Reposition(true);
	}

	/// <summary>
	/// Returns false on both paths; in forced mode it does nothing else, otherwise it acts like
	/// pressing Back.
	/// </summary>
	private bool OnEscape()
	{
		if (m_Force)
		{
			return false;
		}
		OnClickBtnBack();
		return false;
	}

	/// <summary>
	/// In forced mode the Back button is hidden and the screen cannot be destroyed through Back or
	/// Escape.
	/// </summary>
	internal void Init(bool force)
	{
		m_Force = force;
		if (m_Force)
		{
			TransformTools.SetActiveRecursively(m_BtnBack.gameObject, false);
		}
	}

	private void OnClickBtnBack()
	{
		if (!m_Force)
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		World.RemoveCloseRequested(OnEscape);
	}
}
