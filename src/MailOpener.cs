using UnityEngine.EventSystems;
using TMPro;
using System;

[UnityEngine.RequireComponent(typeof(TextMeshProUGUI))]
public class MailOpener : UnityEngine.MonoBehaviour, IPointerClickHandler
{
	[UnityEngine.SerializeField]
	private string _mailSubject = "SOLRONIA/Pharmacopédie - Formulaire de contact";
	
	[UnityEngine.SerializeField]
	private string _mailBody = "";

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
	    int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, eventData.position, UnityEngine.Camera.main);
	    
        if (linkIndex != -1)
        {
	        TMP_LinkInfo linkInfo = text.textInfo.linkInfo[linkIndex];
	        
	        // Open the link referenced in link in the player default mailer editor
	        if (linkInfo.GetLinkID().Contains("@"))
	        {
		        string url = linkInfo.GetLinkID();
		        string subject = MyEscapeURL(_mailSubject);
		        string body = MyEscapeURL(_mailBody);
		        UnityEngine.Application.OpenURL("mailto:" + url + "?subject=" + subject + "&body=" + body);
	        }
	        else
	        {
		        UnityEngine.Application.OpenURL(linkInfo.GetLinkID());
	        }
        }
    }

    /// <summary>
    /// EscapeURL encodes spaces as "+", and mail clients would show them as plus signs, so they are
    /// turned into %20.
    /// </summary>
    private string MyEscapeURL(string url)
    {
	    return UnityEngine.WWW.EscapeURL(url).Replace("+", "%20");
    }
}
