/*
 * Declares an empty internal MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

internal class Test_ErrorWWW : MonoBehaviour 
{



}
