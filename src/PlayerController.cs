using UnityEngine;

/// <summary>
/// First-person controller: walks and looks with the axes, selects the draggable item under the
/// crosshair within reach, and grabs, releases, throws or rotates it.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public float speed = 4f;
    /// <summary>
    /// Degrees per second for a full mouse axis.
    /// </summary>
    public float lookSpeed = 180f;
    public float reach = 3f;
    public float throwForce = 500f;
    public Transform DragPointTransform;

    public DraggableObject SelectedDraggableObject { get; private set; }
    public DraggableObject CurrentDraggableObject { get; private set; }

    private Transform cameraTransform;

    void Start()
    {
        cameraTransform = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * lookSpeed * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * lookSpeed * Time.deltaTime;
        AttachDraggableObject attached = CurrentDraggableObject as AttachDraggableObject;

        // While Fire3 is held the mouse turns the held item instead of the view.
        if (Input.GetButton("Fire3") && attached)
        {
            attached.Rotate(new Vector3(mouseY, mouseX, 0f));
        }
        else
        {
            transform.rotation = Quaternion.AngleAxis(mouseX, Vector3.up) * transform.rotation;
            cameraTransform.rotation = Quaternion.AngleAxis(-mouseY, cameraTransform.right) * cameraTransform.rotation;
        }
        transform.position += (transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical")) * speed * Time.deltaTime;

        RaycastHit hit;
        SelectedDraggableObject = Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, reach, ~0) ? hit.collider.GetComponent<DraggableObject>() : null;

        if (Input.GetButtonDown("Fire1"))
        {
            if (CurrentDraggableObject)
            {
                ForceRelease(CurrentDraggableObject);
            }
            else if (SelectedDraggableObject && SelectedDraggableObject.Grab(hit.point))
            {
                CurrentDraggableObject = SelectedDraggableObject;
            }
        }

        if (Input.GetButtonDown("Fire2") && CurrentDraggableObject)
        {
            CurrentDraggableObject.Throw(cameraTransform.forward * throwForce);
            CurrentDraggableObject = null;
        }
    }

    /// <summary>
    /// Releases whatever is held, whichever object asks.
    /// </summary>
    public void ForceRelease(DraggableObject draggableObject)
    {
        if (CurrentDraggableObject)
        {
            CurrentDraggableObject.Release();
            CurrentDraggableObject = null;
        }
    }
}
