using UnityEngine;
using UnityEngine.EventSystems;
using TMPro; // Include the TextMeshPro namespace

/// <summary>
/// Adds an underline while the pointer is over the button and removes it on exit.
/// </summary>
public class ButtonUnderlineScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private TextMeshProUGUI tmpText; // Reference to the TextMeshProUGUI component

    private void Start()
    {
        // Find the TextMeshProUGUI component on the button or in its children
        tmpText = GetComponentInChildren<TextMeshProUGUI>();
        if (tmpText == null)
        {
            Debug.LogError("TextMeshProUGUI component not found on the button or its children.");
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (tmpText != null)
        {
            // Bitwise OR keeps any other font styles already set on the text.
            tmpText.fontStyle |= FontStyles.Underline; // Set the text to be underlined
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (tmpText != null)
        {
            // Clearing only the underline bit leaves bold, italic and similar styles intact.
            tmpText.fontStyle &= ~FontStyles.Underline; // Remove the underline from the text
        }
    }
}
