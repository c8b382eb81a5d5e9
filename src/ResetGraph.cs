/*
 * On reset, empties the sibling Polyline's points and flags its mesh for rebuild.
 */
using Shapes;
using UnityEngine;

public class ResetGraph : Resetable
{
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        GetComponent<Polyline>().points.Clear();
            
        GetComponent<Polyline>().meshOutOfDate = true;
    }
}
