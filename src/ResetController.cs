/*
 * Sends a reset to each listed Resetable. The animation-only reset passes false and the main-board
 * reset passes true.
 */
using UnityEngine;
using UnityEngine.UI;


public class ResetController : MonoBehaviour
{
    [SerializeField] private Resetable[] _refs;

    public void ResetAnimationOnly()
    {
        foreach (var resetable in _refs)
        {
            resetable?.ResetElement(false);
        }
    }

    public void ResetToMainBoard()
    {
        foreach (var resetable in _refs)
        {
            resetable?.ResetElement(true);
        }
    }
}
