/*
 * On reset, moves the sibling Slider back to its minimum value.
 */
using UnityEngine.UI;

public class ResetSlider : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<Slider>().value = GetComponent<Slider>().minValue;
    }
}
