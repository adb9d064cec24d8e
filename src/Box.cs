/*
 * Counts the draggable objects resting inside this trigger volume. Entries are added in
 * OnTriggerStay and removed in OnTriggerExit, each paired with AddToBox or RemoveFromBox on the
 * object, and the Contains checks keep each object listed once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Box : MonoBehaviour
{
    public int ObjectCount { get { return draggableObjects.Count; } }
    List<DraggableObject> draggableObjects = new List<DraggableObject>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay(Collider other)
    {
        var dObject = other.GetComponent<AttachDraggableObject>();

        // Because this runs on every physics step of the overlap, an object that is let go while
        // still inside is added as soon as it stops being grabbed.
        if (dObject && !dObject.IsGrabbed && dObject.AffectToChaos && !draggableObjects.Contains(dObject))
        {
            dObject.AddToBox(this);
            draggableObjects.Add(dObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var dObject = other.GetComponent<AttachDraggableObject>();

        if (dObject && dObject.AffectToChaos && draggableObjects.Contains(dObject))
        {
            dObject.RemoveFromBox(this);
            draggableObjects.Remove(dObject);
        }
    }
}
