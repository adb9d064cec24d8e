/*
 * Base component for draggable rigidbody objects whose Grab, Throw and Release hooks report
 * success by default; subclasses may override them.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class DraggableObject : MonoBehaviour
{
    public bool AffectToChaos;

    public virtual bool Grab(Vector3 position)
    {
        return true;
    }

    public virtual bool Throw(Vector3 force)
    {
        return true;
    }

    public virtual bool Release()
    {
        return true;
    }
}
