using UnityEngine;

[ExecuteInEditMode]
public partial class GUIElement : MonoBehaviour {

    public Camera2D viewCamera;
    /// <summary>
    /// Place of the element in the view camera's local space.
    /// </summary>
    public Vector3 position;

    private void Update()
    {
        // Keeps the element at a fixed position relative to the view camera, in the editor too.
        this.gameObject.transform.position = viewCamera.transform.TransformPoint(position);
    }
}
