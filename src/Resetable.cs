/*
 * Base for reset handlers. SkipAction makes a partial reset touch only elements flagged for the
 * animation screen.
 */
using UnityEngine;

public class Resetable : MonoBehaviour
{
    [SerializeField] bool _isOnAnimationScreen;

    public virtual void ResetElement(bool resetAll){}

    public bool SkipAction(bool resetAll)
    {
        return !_isOnAnimationScreen && !resetAll;
    }
}
