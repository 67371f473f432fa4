/*
 * Keeps the camera easing toward 30 units behind LookTarget along its view; a sideways drag while
 * ActivePointer is set turns it about the up axis and hides PointHelp.
 */
using UnityEngine;

public class CameraMoves : MonoBehaviour
{
    public Transform LookTarget;
    public bool ActivePointer;
    public PointerHelper PointHelp;
    void Update()
    {
        if (ActivePointer && Input.GetMouseButton(0) && Input.GetAxis("Mouse X") != 0)
        {
            transform.rotation = Quaternion.AngleAxis(Input.GetAxis("Mouse X") * 2, Vector3.up) * transform.rotation;
            PointHelp.gameObject.SetActive(false);
        }
        Vector3 Goal = LookTarget.position - transform.forward * 30;
        // Closes 2·deltaTime of the gap each frame, 4% at 0.02 s.
        transform.position += (Goal - transform.position) * (2 * Time.deltaTime);
    }
}
