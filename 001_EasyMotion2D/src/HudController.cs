/*
 * Publishes the atlas assigned in the inspector through a static field once Start runs.
 */
using UnityEngine;

public class HudController : MonoBehaviour {
    public static UIBaseAtlas mAtlas;
    public UIBaseAtlas Atlas;

    void Start() {
        mAtlas = Atlas;
    }

    void Update() {
    }
}
