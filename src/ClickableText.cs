/*
 * Handles left clicks on a TextMeshPro text. It finds the link under the mouse and shows, in the
 * DefinitionController popup, the definition whose key is that link's ID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class ClickableText : MonoBehaviour, IPointerClickHandler
{
    private DefinitionController _definitionController;

    private void Start()
    {
        if (_definitionController == null)
        {
            // Only the first DefinitionController found in the scene is used.
            _definitionController = FindObjectOfType<DefinitionController>();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        if(eventData.button == PointerEventData.InputButton.Left && text)
        {
            // FindIntersectingLink returns -1 when the pointer is over no link, and the next check
            // skips that case.
            int intersectingIndex = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, Camera.main);
            if(intersectingIndex > -1)
            {
                TMP_LinkInfo linkInfo = text.textInfo.linkInfo[intersectingIndex];
                string key = linkInfo.GetLinkID();
                DefinitionData def = _definitionController.Get(key);
                _definitionController._popup.Show(def);
            }
        }
    }
}
