/*
 * Mirrors this camera's image horizontally by negating the x axis of its projection every frame.
 * It also reverses backface culling during rendering so that the mirrored winding still shows
 * front faces.
 */
using UnityEngine;

public class flipCam : MonoBehaviour {
    
    Camera cam;
    
    void Awake() {
        cam = GetComponent<Camera>();
    }

    void OnPreCull() {
        // Resetting first keeps the flip from compounding; otherwise each frame would flip an
        // already flipped matrix back.
        cam.ResetWorldToCameraMatrix();
        cam.ResetProjectionMatrix();
        cam.projectionMatrix = cam.projectionMatrix * Matrix4x4.Scale(new Vector3(-1, 1, 1));
    }

    void OnPreRender() {
        GL.SetRevertBackfacing(true);
    }

    void OnPostRender() {
        GL.SetRevertBackfacing(false);
    }
}
