/*
 * On reset, sets the sibling ToggleC's interactable flag to the configured value.
 */
using UnityEngine;

public class ResetInteractable : Resetable
{
    
    [SerializeField] bool _shouldBeActive;
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<ToggleC>().interactable = _shouldBeActive;
    }
}
