/*
 * Makes a physics object follow the player's drag point while held. It does this by parenting the
 * object under that point and moving its rigidbody, on each physics step, back to the local offset
 * it had when grabbed. Grab, Throw and Release switch the body between held and free physics. A
 * collision that pushes it too far from that offset makes the controller drop it. An object placed
 * in a Box stops following and counts as tidy in the GameManager's chaos tally; it is entered in
 * that tally in Awake when AffectToChaos is set.
 */
using UnityEngine;

public class AttachDraggableObject : DraggableObject
{
    public bool ReleaseOnCollision = true;
    public float BreakDistance = 0.3f;
    public bool IsKinematicOnGrab = true;

    private Rigidbody rb;

    private bool isGrabbed = false;
    public bool IsGrabbed => isGrabbed;

    private bool isInBox = false;

    private Vector3 grabbedOffset;

    private PlayerController controller;

    private Box box;

    private GameManager gameManager;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        controller = FindObjectOfType<PlayerController>();

        if (AffectToChaos)
        {
            gameManager = FindObjectOfType<GameManager>();
            // Counts this object as untidy toward the chaos total; AddToBox later raises the tidy
            // count for it.
            gameManager.IncTotalObjects(false);
        }
    }

    private Vector3 grabPosition;

    private void FixedUpdate()
    {
        if (!isInBox)
        {
            if (isGrabbed)
            {

                // The offset is in drag-point space, so converting it to world space every step
                // keeps the object fixed relative to the moving drag point.
                grabPosition = transform.parent.TransformPoint(
                    grabbedOffset
                );
                rb.MovePosition(grabPosition);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {

        // Contact with anything but the player counts. A held object pushed from its grab offset
        // by more than BreakDistance is dropped; the squared compare means 0.3 becomes 0.09.
        if (collision.collider.gameObject != controller.gameObject && ReleaseOnCollision)
        {
            if (isGrabbed)
            {
                //check distance
                if ((transform.localPosition - grabbedOffset).sqrMagnitude > BreakDistance * BreakDistance)
                {
                    controller.ForceRelease(this);
                }
            }
        }
    }

    public override bool Grab(Vector3 position)
    {
        if (IsKinematicOnGrab)
        {
            // A kinematic body ignores forces and gravity, so MovePosition alone drives it;
            // otherwise only gravity is switched off and collisions still push it.
            rb.isKinematic = true;
        }
        else
        {
            rb.useGravity = false;
        }
        
        rb.transform.parent = controller.DragPointTransform;
        // Read after reparenting, so the offset is expressed in the drag point's local space.
        grabbedOffset = this.transform.localPosition;
        isGrabbed = true;
        return true;
    }

    public override bool Throw(Vector3 force)
    {
        this.transform.parent = null;
        if (IsKinematicOnGrab)
        {
            rb.isKinematic = false;
        }
        else
        {
            rb.useGravity = true;
        }
        
        isGrabbed = false;
        // The force is applied after the body is made dynamic again, so it takes effect.
        rb.AddForce(force);
        return true;
    }

    public override bool Release()
    {
        this.transform.parent = null;
        if (IsKinematicOnGrab)
        {
            rb.isKinematic = false;
        }
        else
        {
            rb.useGravity = true;
        }
        isGrabbed = false;
        return true;
    }

    public void Rotate(Vector3 rotation)
    {
        // rotation.x pitches around the camera's right axis and rotation.y turns around its up
        // axis, both in world space, so the motion matches the view rather than the object's own
        // axes.
        transform.rotation = Quaternion.AngleAxis(rotation.x, Camera.main.transform.right) * transform.rotation;
        transform.rotation = Quaternion.AngleAxis(rotation.y, Camera.main.transform.up) * transform.rotation;
    }

    public void AddToBox(Box box)
    {
        gameManager.IncOkObjects(1);

        // A held object is dropped through the controller first, and the box parent is set
        // afterwards, so it is the last parent assigned.
        if (isGrabbed)
        {
            controller.ForceRelease(this);
        }
        this.transform.parent = box.transform;
        isInBox = true;
        this.box = box;
    }

    public void RemoveFromBox(Box box = null)
    {
        gameManager.DecOkObjects(1);

        // A held object keeps its drag-point parent; only a loose one is detached from the box.
        if (!isGrabbed)
        {
            this.transform.parent = null;
        }
        isInBox = false;
        this.box = null;
    }

    private void OnDrawGizmos()
    {
        // Marks the world-space target computed in the last FixedUpdate.
        if (isGrabbed)
        {
            Gizmos.DrawSphere(grabPosition, 0.1f);
        }
    }
}
