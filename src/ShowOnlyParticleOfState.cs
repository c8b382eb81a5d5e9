/*
 * While the mouse is over this object's collider, asks SimuController every second to show only
 * particles in _particleStateToShow, dims the _target graphics and enables the glow outline.
 * Leaving shows all particles again, restores full opacity and hides the outline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowOnlyParticleOfState : MonoBehaviour
{
    [SerializeField] private ParticleState _particleStateToShow;
    [SerializeField] private SimuController _simuController;
    [SerializeField] private Image _glowOutline;
    [SerializeField] private float _transparency = 0.5f;
    [SerializeField] private Graphic[] _target;

    private bool _isHovered = false;

    private void OnMouseEnter()
    {
        _isHovered = true;
        StartCoroutine(CheckRoutine());
        DecreaseTransparencyOfOthers();
        ShowOutline();
    }

    private void OnMouseExit()
    {
        _isHovered = false;
        _simuController.ShowAllParticles();
        IncreaseTransparencyOfOthers();
        HideOutline();
    }

    IEnumerator CheckRoutine()
    {
        // The loop ends at its next wake-up after exit without filtering again, since OnMouseExit
        // has already called ShowAllParticles.
        while(_isHovered)
        {
            _simuController.ShowParticleOfState(_particleStateToShow);
            yield return new WaitForSeconds(1f);
        }
    }

    private void DecreaseTransparencyOfOthers()
    {
        if(_target != null && _target.Length > 0)
        {
            for(int i = 0; i < _target.Length; i++)
            {
                Color c = _target[i].color;
                // Only alpha changes; for example, with _transparency at 0.5 a white graphic
                // becomes half-transparent white.
                c.a = _transparency;
                _target[i].color = c;
            }
        }
    }

    private void IncreaseTransparencyOfOthers()
    {
        if (_target != null && _target.Length > 0)
        {
            for (int i = 0; i < _target.Length; i++)
            {
                Color c = _target[i].color;
                // Restores alpha to 1, not to whatever value it had before the dimming.
                c.a = 1f;
                _target[i].color = c;
            }
        }
    }

    private void ShowOutline()
    {
        if (_glowOutline != null)
        {
            _glowOutline.enabled = true;
        }
    }

    private void HideOutline()
    {
        if (_glowOutline != null)
        {
            _glowOutline.enabled = false;
        }
    }
}
