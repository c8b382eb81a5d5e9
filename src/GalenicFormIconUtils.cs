/*
 * Maps each of the four galenic forms to a sprite assigned in the Inspector; EndScreen uses it for
 * its icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalenicFormIconUtils : MonoBehaviour
{
	[SerializeField]
	private Sprite _tabletIcon;

	[SerializeField]
	private Sprite _tabletGrIcon;

	[SerializeField]
	private Sprite _injectionIcon;

	[SerializeField]
	private Sprite _suppositoryIcon;
	
	public Sprite GetGalenicFormIcon(GalenicForm galenicForm)
	{
		switch (galenicForm)
		{
			case GalenicForm.Tablet:
				return _tabletIcon;
			case GalenicForm.Gastro_Resistant_Tablet:
				return _tabletGrIcon;
			case GalenicForm.Intravenous_Injection:
				return _injectionIcon;
			case GalenicForm.Suppository:
				return _suppositoryIcon;
			// Any other value gives null, which leaves the caller's Image with no sprite.
			default:
				return null;
		}
	}
}
