/*
 * Enables the cancel button's collider and child sprite at start, but only when debug logging or
 * the close-tutor setting is on. Otherwise both keep their initial state.
 */
using UnityEngine;

public class TutorCancel : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        if(World.UseDebugLog || GameSettings.UseCloseTutor)
        {
            BoxCollider coll=GetComponent<BoxCollider>();
            if(coll!=null)
            {
                coll.enabled = true;
            }
            
            UISprite sprite=GetComponentInChildren<UISprite>();
            if(sprite!=null)
            {
                sprite.enabled = true;
            }
        }
    }
}
