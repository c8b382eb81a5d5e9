/*
 * Sets its GameObject back to the configured default active state when a reset reaches it.
 */
using UnityEngine;

public class ResetActiveState : Resetable
{
    [SerializeField] private bool _isActiveByDefault;
    public override void ResetElement(bool resetAll)
    {
        if(SkipAction(resetAll)) return;
        gameObject.SetActive(_isActiveByDefault);
    }
}
