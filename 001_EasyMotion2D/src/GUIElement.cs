using UnityEngine;

[ExecuteInEditMode]
public partial class GUIElement : MonoBehaviour {

    public Camera2D viewCamera;

    private void Update()
    {
        // Keeps the element at a fixed position relative to the view camera, in the editor too.
        this.gameObject.transform.position = viewCamera.transform.TransformPoint(position);
    }
}
