/*
 * Animates a crosshair image. It grows toward HoverScale while the player holds or points at a
 * draggable object and eases back to 1 otherwise. Its hue fades toward InteractableColor while the
 * held object has an InteractableObject component.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPointIndicator : MonoBehaviour
{
    public float HoverScale = 2f;
    public float SmoothTime = 0.25f;
    public Color DefaultColor = Color.white;
    public Color InteractableColor = Color.blue;
    public float ColorLerpSpeed = 5f;

    private Image image;
    private PlayerController controller;
    private float currentVelocity;


    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        controller = FindObjectOfType<PlayerController>();
    }

    private void Update()
    {
        float targetScale = controller.CurrentDraggableObject || controller.SelectedDraggableObject ? HoverScale : 1f;
        float currentScale = image.transform.localScale.x;
        // SmoothDamp carries its velocity in currentVelocity across frames, easing the uniform
        // scale over roughly SmoothTime seconds.
        currentScale = Mathf.SmoothDamp(currentScale, targetScale, ref currentVelocity, SmoothTime);

        image.transform.localScale = new Vector3(currentScale, currentScale, currentScale);

        Color color = controller.CurrentDraggableObject && controller.CurrentDraggableObject.GetComponent<InteractableObject>() != null ? InteractableColor : DefaultColor;
        // The image's own alpha is kept, so only the hue is blended.
        color.a = image.color.a;
        image.color = Color.Lerp(image.color, color, ColorLerpSpeed * Time.deltaTime);

    }
}
