/*
 * Two-choice popup. Each button records 1 or 2 in selected and sends this component to the
 * receiver's named function. The popup then destroys itself, whether or not a receiver is set.
 */
using UnityEngine;

public class SelectDestinationMessageHandler : MonoBehaviour
{
    public Transform evenReciever;
    public string functionName;
    public UILabel label1;
    public UILabel label2;
    public string name1;
    public string name2;
    public int id1;
    public int id2;
    public int selected;

    void Start()
    {
        label1.text = name1;
        label2.text = name2;
    }

    private void OnClick1()
    {
        if (evenReciever != null && !string.IsNullOrEmpty(functionName))
        {
            selected = 1;
            // The receiver reads selected, together with id1/id2 and name1/name2, from the
            // component it is passed.
            evenReciever.SendMessage(functionName, this);
        }
        OnBackClick();
    }

    private void OnClick2()
    {
        if (evenReciever != null && !string.IsNullOrEmpty(functionName))
        {
            selected = 2;
            evenReciever.SendMessage(functionName, this);
        }
        OnBackClick();
    }

    void OnBackClick()
    {
        Destroy(this.gameObject);
    }
}
