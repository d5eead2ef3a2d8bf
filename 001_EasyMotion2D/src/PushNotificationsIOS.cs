/*
 * Empty MonoBehaviour with only a parameterless constructor and no fields or Unity callbacks.
 */
using UnityEngine;

public class PushNotificationsIOS : MonoBehaviour
{
    public PushNotificationsIOS()
    { }
}
