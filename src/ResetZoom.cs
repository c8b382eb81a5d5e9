public class ResetZoom : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        // Only zeroes the zoom level. The position follows on the next Update.
        GetComponent<ScrollWheelOrganZoom>().ResetZoom();
    }
}
