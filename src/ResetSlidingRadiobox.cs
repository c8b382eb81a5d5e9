/*
 * On reset, selects option index 0 of the required sibling SlidingRadiobox.
 */
using UnityEngine;

[RequireComponent(typeof(SlidingRadiobox))]
public class ResetSlidingRadiobox : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<SlidingRadiobox>().SetSelected(0, false);
    }
}
