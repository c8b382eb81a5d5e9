/// <summary>
/// On reset, clears animation data through the sibling SimuController.
/// </summary>
public class ResetAnimationData : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<SimuController>().ResetAnimationDatas();

    }
}
