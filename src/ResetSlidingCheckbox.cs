/*
 * On reset, sets the sibling SlidingCheckbox to its left position through CheckToLeft.
 */
using DevenirDuMedicament.UI;

public class ResetSlidingCheckbox : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<SlidingCheckbox>().CheckToLeft(true);
    }
}
