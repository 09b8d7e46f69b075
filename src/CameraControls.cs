/*
 * Moves the camera each frame from mouse and keyboard input. Holding the right button pans it in
 * its own local plane, the scroll wheel moves it along its forward axis, and Q or E orbit it
 * around the anchor about the world up axis.
 */
using UnityEngine;

public class CameraControls : MonoBehaviour
{
    public float sensitivity = 10.0f;
    public float scroll_sensitivity;
    public float rotate_sensitivity;
    public Transform anchor;

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetMouseButton(1))
        {
            //Pan camera according to sensitivity, axis, and time
            var x = Input.GetAxis("Mouse X");
            // Moving the mouse right translates the camera left, so the scene appears to follow
            // the cursor.
            transform.Translate(x * sensitivity * Time.deltaTime * Vector3.left);

            var y = Input.GetAxis("Mouse Y");
            transform.Translate(-y * sensitivity * Time.deltaTime * Vector3.up);
        }

        var scroll = Input.GetAxis("Mouse ScrollWheel");

        transform.Translate(scroll * scroll_sensitivity * Time.deltaTime * Vector3.forward);
        
        if (Input.GetKey(KeyCode.Q))
        {
            transform.RotateAround(anchor.position, Vector3.up, rotate_sensitivity * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.E))
        {
            transform.RotateAround(anchor.position, Vector3.up, -rotate_sensitivity * Time.deltaTime);
        }
    }
}
