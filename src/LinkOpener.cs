using UnityEngine.EventSystems;
using TMPro;
using System;

[UnityEngine.RequireComponent(typeof(TextMeshProUGUI))]
public class LinkOpener : UnityEngine.MonoBehaviour, IPointerClickHandler
{
	/* Pseudo code
	* 
	* -- Get where I've clicked
	* -- If I clicked on text and not whitespace
	* -- If I clicked on a link
	* -- Run the command contain in tags
	*/

	public void OnPointerClick(PointerEventData eventData)
	{
		TMP_Text text = GetComponent<TMP_Text>();

		// Detect what web link got clicked in Text
		int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, eventData.position, null);

		if (linkIndex != -1)
		{
			// Get the additionnal information (link inside of the <a>)
			var linkInfo = text.textInfo.linkInfo[linkIndex];

			// Open the ressource referenced in link in the player default web browser
			UnityEngine.Application.OpenURL(linkInfo.GetLinkID());
		}
	}

	private string MyEscapeURL(string url)
	{
		return UnityEngine.WWW.EscapeURL(url).Replace("+", "%20");
	}
}
