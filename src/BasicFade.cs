/*
 * Fades _fadeImage from _startColor to _targetColor over _duration seconds, then deactivates the
 * image's GameObject. Fade resets the shared counter, shows the image and restarts FadeRoutine,
 * which advances the counter each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasicFade : MonoBehaviour
{
    [SerializeField] private Image _fadeImage;
    [SerializeField] private float _duration = 0.75f;
    [SerializeField] private Color _startColor;
    [SerializeField] private Color _targetColor;

    /// <summary>
    /// Elapsed seconds of the current fade. Fade sets it back to 0, which is how a restart begins
    /// again from the start color.
    /// </summary>
    private float time = 0f;

    /// <summary>
    /// Restarts from _startColor each call; a fade already running is stopped.
    /// </summary>
    public void Fade()
    {
        if(_fadeImage)
        {
            time = 0;
            _fadeImage.color = _startColor;
            _fadeImage.gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(FadeRoutine());
        }
    }

    IEnumerator FadeRoutine()
    {
        while(time < _duration)
        {
            // time / _duration is the fraction done; for example, 0.375 / 0.75 gives the halfway
            // color. If _duration is 0 or below, the loop never runs and the image is hidden at
            // once.
            _fadeImage.color = Color.Lerp(_startColor, _targetColor, time / _duration);
            time += Time.deltaTime;
            yield return null;
        }
        _fadeImage.gameObject.SetActive(false);
    }
}
