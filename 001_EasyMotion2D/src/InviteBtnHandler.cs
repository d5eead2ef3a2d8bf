public class InviteBtnHandler : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    UIButtonColored btn;
    /// <summary>
    /// Runs each time the object becomes active, so the button is re-enabled whenever the invite
    /// screen is shown again.
    /// </summary>
    private void OnEnable()
    {
        btn.IsEnable = true;
    }

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {

    }

}
