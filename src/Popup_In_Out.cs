/*
 * Animates a popup open and closed. PopIn activates the object, grows _target from zero to
 * _targetPopupScale and fades the background to a set alpha. PopOut shrinks _target to zero, fades
 * the background out and deactivates the object. Both share one coroutine, and a flag makes any
 * call during a running transition do nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Permet l'animation du popup quand il s'ouvre et se ferme.
/// DotWeen ne fonctionne pas pour Shape. Project Shape.
/// </summary>
public class Popup_In_Out : MonoBehaviour
{
    /******************************************************************************************************************/
    // VARIABLES //
    /******************************************************************************************************************/
    [SerializeField] 
    private Image _background;
    
    [SerializeField]
    private Transform _target;

    [SerializeField]
    private Button _closeButton;

    /// <summary>
    /// Seconds over which the interpolation factor climbs from 0 to 1.
    /// </summary>
    [SerializeField]
    private float _animationTime = 1.5f;

    [SerializeField]
    private Vector3 _targetPopupScale = Vector3.one;

    [SerializeField]
    private float _bgTransparencyTarget = 0.25f;
    

    private Vector3 _startScale;

    /// <summary>
    /// Set for the whole coroutine; PopIn and PopOut return at once while it is true.
    /// </summary>
    private bool _isInTransition;

    /******************************************************************************************************************/
    // MAIN METHODS //
    /******************************************************************************************************************/
    public void PopIn()
    {
        if (!_isInTransition)
        {
            // Growth always starts from zero scale, and the background alpha goes to
            // _bgTransparencyTarget.
            if (_target && _target.localScale != Vector3.zero)
            {
                _target.localScale = Vector3.zero;
            }

            gameObject.SetActive(true);
            StartCoroutine(Lerp(_bgTransparencyTarget, _targetPopupScale));
        }
    }

    public void PopOut()
    {
        if (!_isInTransition)
        {
            // Shrinking always starts from the target scale, and the object is turned off at the
            // end.
            if (_target && _target.localScale != _targetPopupScale)
            {
                _target.localScale = _targetPopupScale;
            }

            StartCoroutine(Lerp(0f, Vector3.zero, true));
        }
    }
    /******************************************************************************************************************/
    private IEnumerator Lerp(float bgTransparencyTarget, Vector3 target, bool popOut = false)
    /******************************************************************************************************************/
    {
        float time = 0;
        _isInTransition = true;

        if (_closeButton)
        {
            // The close button is locked so the popup cannot be closed mid-animation.
            _closeButton.interactable = false;
        }
        
        // Without a target the loop is skipped, so neither scale nor background changes and the
        // coroutine goes straight to its closing steps.
        if (_target)
        {
            _startScale = _target.localScale;
            while (time < 1)
            {
                time += Time.deltaTime / _animationTime;
                // Each step lerps from the current value with a growing factor, so the motion
                // slows near the end and reaches the target once time hits 1; at 1.5 s and 60 fps
                // that takes about 90 frames.
                _target.localScale = Vector3.Lerp(_target.localScale, target, time);
                if (_background)
                {
                    Color c = _background.color;
                    c.a = Mathf.Lerp(_background.color.a, bgTransparencyTarget, time);
                    _background.color = c;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        _isInTransition = false; 
        // Only a pop-out deactivates the object, and it does so after the flag is cleared.
        if(popOut)
        {
            gameObject.SetActive(false);
        }

        if (_closeButton)
        {
            _closeButton.interactable = true;
        }
        yield return null;
    }
}
