/*
 * Serializable pairing of an element name with a UI layer; name starts empty.
 */
using System;

[Serializable]
internal class HideElement {
    public string name;
    public UiLayer m_Placement;

    public HideElement() {
        name = string.Empty;
    }
}
