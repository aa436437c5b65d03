/*
 * Marks an upcoming interactable at the screen edge. Init binds the marker to its source, and each
 * frame it shows how far ahead of the camera's right edge the source is. The marker also slides
 * vertically to match the source's height in the view. When the source is above or below the view,
 * an arrow shows the gap, and once the source reaches the right edge the marker hides and destroys
 * itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
    Interactable src;
    [SerializeField] Image icon;
    [SerializeField] TextMeshProUGUI distText;
    [SerializeField] TextMeshProUGUI upArrow;
    [SerializeField] TextMeshProUGUI downArrow;

    RectTransform Rect => GetComponent<RectTransform>();
    float Distance => src.transform.position.x - CameraController.ViewRightEdge;

    public void Init(Interactable i)
    {
        src = i;
        if (src.icon != null)
        {
            icon.sprite = src.icon;
        }
        UpdatePosition();
    }

    // Update is called once per frame
    void Update()
    {

        // Before Init, or after the source is destroyed, the marker simply stops updating.
        if (src == null)
        {
            return;
        }

        if (Distance <= 0)
        {
            UIManager.ToggleGroup(GetComponent<CanvasGroup>(), false, false);
            Destroy(this.gameObject);
            return;
        }

        distText.text = InfoUI.FormatNumber(Distance);

        UpdatePosition();

    }

    void UpdatePosition()
    {
        // Gives the source's height as a fraction of the view: 0 at the bottom edge and 1 at the
        // top. For example, a bottom edge of 0, a top edge of 20 and a source at y 25 give 1.25,
        // which is above the view.
        float percentAppearsAt = (src.transform.position.y - CameraController.ViewBottomEdge) / (CameraController.ViewTopEdge - CameraController.ViewBottomEdge);
        if (percentAppearsAt > 1)
        {
            downArrow.gameObject.SetActive(false);
            upArrow.gameObject.SetActive(true);
            upArrow.text = "▲ " + InfoUI.FormatNumber(src.transform.position.y - CameraController.ViewTopEdge);
        }
        else if (percentAppearsAt < 0)
        {
            upArrow.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(true);
            downArrow.text = "▼ " + InfoUI.FormatNumber(CameraController.ViewBottomEdge - src.transform.position.y);
        }
        else
        {
            upArrow.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(false);
        }
        // The clamp to 5%–95% keeps the marker on screen. In the example above, 1.25 pins it at
        // 0.95, and the up arrow shows the 5-unit gap.
        percentAppearsAt = Mathf.Clamp(percentAppearsAt, .05f, .95f);
        Rect.anchorMin = new Vector2(.5f, percentAppearsAt);
        Rect.anchorMax = new Vector2(.5f, percentAppearsAt);
    }
}
