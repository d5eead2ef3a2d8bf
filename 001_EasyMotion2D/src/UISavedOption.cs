using UnityEngine;

/// <summary>
/// This script will automatically save the state of widgets you put this script on. Some extra work is needed
/// if a custom script is capable of changing the state of a widget, since it won't be detected via OnEnable.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Saved Option")]
public class UISavedOption : MonoBehaviour
{
	/// <summary>
	/// Key name used to save the state.
	/// </summary>
	public string keyName;

	/// <summary>
	/// Without keyName, the key comes from the object name, so objects with the same name share a
	/// saved state.
	/// </summary>
	string key { get { return string.IsNullOrEmpty(keyName) ? "NGUI State: " + name : keyName; } }

	void OnEnable ()
	{
		string val = PlayerPrefs.GetString(key);

		// An empty or missing saved value leaves the checkboxes as they are.
		if (!string.IsNullOrEmpty(val))
		{
			UICheckbox checkbox = GetComponent<UICheckbox>();

			if (checkbox != null)
			{
                // A single checkbox is saved as "true" or "false".
                checkbox.isChecked = (val == "true");
            }
			else
            {
                // A group is saved as the name of its checked child and restored by matching
                // names.
                UICheckbox[] chk = GetComponentsInChildren<UICheckbox>();
                for (int i = 0, imax = chk.Length; i < imax; ++i)
                {
                    var c = chk[i];
                    // Removing before adding keeps one Save handler per child when OnEnable runs
                    // again.
                    UIEventListener.Get(c.gameObject).onClick -= Save;
                    c.isChecked = c.name == val;
                    UIEventListener.Get(c.gameObject).onClick += Save;
                }
            }
        }
    }

    void OnDisable() { Save(null); }

    void Save(GameObject go)
    {
        UICheckbox checkbox = GetComponent<UICheckbox>();

        if (checkbox != null)
            PlayerPrefs.SetString(key, checkbox.isChecked ? "true" : "false");
        else
        {
            UICheckbox[] chk = GetComponentsInChildren<UICheckbox>();
            for (int i = 0, imax = chk.Length; i < imax; ++i)
            {
                var c = chk[i];
                // Only the first checked child is saved; if none is checked, the previous value
                // stays.
                if (c.isChecked)
                {
                    PlayerPrefs.SetString(key, c.name);
                    break;
                }
            }
        }
    }
}
