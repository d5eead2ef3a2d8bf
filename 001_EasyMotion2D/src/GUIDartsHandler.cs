/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

class GUIDartsHandler : MonoBehaviour 
{


}
