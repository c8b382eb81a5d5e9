/*
 * On reset, deselects the sibling ToggleGroupC or turns on its first toggle. _deselectAll wins,
 * and with neither flag set nothing changes.
 */
using UnityEngine;

public class ResetToggleGroup : Resetable
{
    [SerializeField] bool _deselectAll;
    [SerializeField] bool _selectFirstOne;
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        if(_deselectAll)
            GetComponent<ToggleGroupC>().DeselectAll();
        else if(_selectFirstOne)
            GetComponent<ToggleGroupC>().togglez[0].SetIsOn(true);
    }
}
