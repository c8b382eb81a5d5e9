/*
 * Each time the popup is enabled, it activates its content at the end of that frame rather than at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeEntryWlelcomePopup : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private GameObject _content;
	
	#endregion

	private void OnEnable()
	{
		StartCoroutine(DelayShowContent());
	}

	private IEnumerator DelayShowContent()
	{
		yield return new WaitForEndOfFrame();
		
		_content?.SetActive(true);
	}
}
