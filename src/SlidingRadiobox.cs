/*
 * A selectable horizontal switch with a fixed number of steps: a sliding element moves to the
 * chosen step while the old and new steps cross-fade. Clicks, and Enter while the control is
 * selected, call SetSelected. SetSelected runs two eased coroutines, one driving the multipoint
 * slide animation by normalized time and one cross-fading the alphas. Listeners read TabAlpha
 * after OnAlphaChanged and SelectedTab after OnSelectedChanged. Start must run first, because it
 * sizes the steps and builds the alpha array and the animation.
 */
using DevenirDuMedicament.Animation;
using DevenirDuMedicament.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlidingRadiobox : Selectable, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IAlphaTabs, ITabs
{
	[SerializeField] Graphic _background = null;
	[SerializeField] Graphic _slidingElement = null;
    /// <summary>
    /// Start forces this to at least 2, because normalized times divide by _stepCount - 1.
    /// </summary>
    [SerializeField] int _stepCount = 3;
    [SerializeField, Range(0.01f, 1f)] float _slideDuration = 0.2f;
    [SerializeField] int _currentSelected = 0;
    [SerializeField] Graphic[] _slidingIcons = null;
	[SerializeField] RectTransform _hoverElement = null;
    [SerializeField] Graphic _selectionBackground = null;

    /// <summary>
    /// One alpha per step. At rest only the selected step is 1. During a change, the old and new
    /// steps share the fade.
    /// </summary>
    float[] _tabAlpha;
    /// <summary>
    /// Width of one step in the background's local units, so step i sits at x = i * _stepLength.
    /// </summary>
    float _stepLength;
    INormalizedAnimation _animation;
    bool _mouseHover;

    public event Action OnAlphaChanged;
    public event Action OnSelectedChanged;

    new void Start()
    {
        base.Start();

        if (_stepCount < 2)
        {
            Debug.LogError("Step count must be >= 2");
            _stepCount = 2;
        }

        if (_slideDuration <= 0f)
        {
            Debug.LogError("Slide duration must be > 0");
            _slideDuration = 0.1f;
        }

        if (_slidingIcons.Length != _stepCount)
        {
            Debug.LogError("Sliding icons count must be == step count");
        }

        _currentSelected = Mathf.Clamp(_currentSelected, 0, _stepCount - 1);

        // With a 300-wide background and 3 steps, each step is 100 wide, which gives slots at x 0,
        // 100 and 200.
        _stepLength = _background.rectTransform.rect.width / _stepCount;

        _slidingElement.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _stepLength);
        _slidingElement.rectTransform.localPosition = new Vector3(_currentSelected * _stepLength, 0f, 0f);

        var points = new List<Vector3>();

        _tabAlpha = new float[_stepCount];
        for (int i = 0; i < _stepCount; i++)
        {
            points.Add(new Vector3(i * _stepLength, 0f, 0f));
            _tabAlpha[i] = i == _currentSelected ? 1f : 0f;
        }

        // The slot positions become the animation's points, so normalized time 0 is the first slot
        // and 1 is the last.
        _animation = new LinearMultipointAnimation(_slidingElement, points.ToArray(), true);
    }

    void Update()
    {
		if (_mouseHover)
		{
			Vector2 position;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out position);
			// Converts local x to a step: with width 300 and 3 steps, x 150 gives floor(1.5) = 1,
			// and the clamp keeps points at or past either edge inside 0..2.
			int mousePosition = Mathf.Clamp(Mathf.FloorToInt(_stepCount * (position.x / _background.rectTransform.rect.width)), 0, _stepCount - 1);

			_hoverElement.localPosition = new Vector3(mousePosition * _stepLength, 0f, 0f);
		}

        // Enter steps forward and wraps from the last step back to 0.
        if (currentSelectionState == SelectionState.Selected)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if(_currentSelected + 1 < _stepCount)
                    SetSelected(_currentSelected + 1);
                else
                    SetSelected(0);
            }
        }
    }

	public void OnPointerClick(PointerEventData eventData)
	{
        Vector2 position;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), eventData.position, Camera.main, out position);
        // Same x-to-step mapping as the hover, but it uses the click's screen position.
        int selectedIndex = Mathf.Clamp(Mathf.FloorToInt(_stepCount * (position.x / _background.rectTransform.rect.width)), 0, _stepCount - 1);

        SetSelected(selectedIndex);
	}

    /// <summary>
    /// time runs 0..1. The old step gets 1 - time and the new step gets time, so the two always sum
    /// to 1.
    /// </summary>
    void FadeSlidingIcons(int fromIndex, int toIndex, float time)
    {
        _tabAlpha[fromIndex] = 1f - time;
        _tabAlpha[toIndex] = time;
        OnAlphaChanged?.Invoke();

        if (_slidingIcons != null && _slidingIcons.Length != 0)
        {
            _slidingIcons[fromIndex].color = _slidingIcons[fromIndex].color.SetAlpha(1f - time);
            _slidingIcons[toIndex].color = _slidingIcons[toIndex].color.SetAlpha(time);
        }
    }

    public int TabCount()
    {
        return _stepCount;
    }

    public float TabAlpha(int index)
    {
        return _tabAlpha[index];
    }

    public int SelectedTab()
    {
        return _currentSelected;
    }

    public void SetSelected(int index, bool force = false)
    {
        // force replays the transition for the current index. With equal indices in
        // FadeSlidingIcons, the second write wins, so that step simply fades in from 0.
        if (index != _currentSelected || force == true)
        {
            //Remove all icons
            for (int i = 0; i < _slidingIcons.Length; i++)
            {
                _slidingIcons[i].color = _slidingIcons[i].color.SetAlpha(0f);
            }
            // Likewise for the alphas that listeners read.
            Array.Clear(_tabAlpha, 0, _tabAlpha.Length);

            // Captured before _currentSelected changes, so the fade lambda keeps the old index.
            int from = _currentSelected;

            // Unity cannot start coroutines on an inactive object, so the else branch jumps
            // straight to the end state.
            if (gameObject.activeInHierarchy == true)
            {
                // Stops a slide or fade still in progress, so the new choice takes over from
                // wherever things stand.
                StopAllCoroutines();
                // Slot i maps to normalized time i / (n - 1). With 3 steps, slot 1 is 0.5. The slide
                // starts where the element stands, which is short of its slot while a slide runs.
                StartCoroutine(Interpolation.Coroutine(_slideDuration,
                                                        _slidingElement.rectTransform.localPosition.x / (_stepLength * (_stepCount - 1)),
                                                        (float)index / (_stepCount - 1),
                                                        _animation,
                                                        null,
                                                        Easing.EaseOutExpo));

                // Uses the same duration and easing as the slide, so the fade and the motion
                // finish together.
                StartCoroutine(Interpolation.Coroutine(_slideDuration,
                                                        0f,
                                                        1f,
                                                        t => FadeSlidingIcons(from, index, t),
                                                        null,
                                                        Easing.EaseOutExpo));

            }
            else
            {
                _animation.SetNormalizedTime((float)index / (_stepCount - 1));
                FadeSlidingIcons(from, index, 1f);
            }

            // Set only after the coroutines have started.
            _currentSelected = index;
            // Fires with the new index already stored, so SelectedTab returns the new step.
            OnSelectedChanged?.Invoke();
        }
    }

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		_mouseHover = true;
		// Update tracks the hover marker only while the pointer is inside.
		_hoverElement.gameObject.SetActive(true);
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		_mouseHover = false;
		_hoverElement.gameObject.SetActive(false);
	}

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        // The selection background follows keyboard or navigation focus, which also gates Enter
        // handling in Update.
        _selectionBackground.gameObject.SetActive(false);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        _selectionBackground.gameObject.SetActive(true);
    }
}
