/// <summary>
/// On reset, clears the main board's data through its MainBoard component.
/// </summary>
public class ResetMainBoardData : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<MainBoard>().ResetDatas();
    }
}
