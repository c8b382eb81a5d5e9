/*
 * On reset, calls ResetRotation on the sibling ModelRotator.
 */
using Ralridor.Controller;

public class ResetRotation : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<ModelRotator>().ResetRotation();
    }
}
