/*
 * Selectable two-state toggle that slides a circle between a left and a right side. A click, or
 * Enter or keypad Enter while selected, flips the state. CheckToLeft and CheckToRight run a 0.2
 * second EaseOutExpo slide on a SlidingCheckboxAnimation as a coroutine, or snap straight to the
 * end pose when the object is inactive. They then record the new side and raise the matching
 * UnityEvent. Selection shows or hides a highlight background.
 */
using DevenirDuMedicament.Animation;
using DevenirDuMedicament.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DevenirDuMedicament.UI
{
    public class SlidingCheckbox : Selectable, IPointerClickHandler
    {
        [SerializeField] private Graphic _slidingCircle;
        [SerializeField] private Graphic _slidingRightIcon;
        [SerializeField] private Graphic _slidingLeftIcon;
        [SerializeField] private UnityEvent _toogleToRight;
        [SerializeField] private UnityEvent _toogleToLeft;
        [SerializeField] private Graphic _selectionBackground;

        private INormalizedAnimation _slidingAnimation;

        /// <summary>
        /// The animation is built in Awake so that Start and any later CheckTo call find it ready.
        /// </summary>
        private void Awake()
        {
            _slidingAnimation =
                new SlidingCheckboxAnimation(_slidingCircle, _slidingLeftIcon, _slidingRightIcon);
        }

        private void Start()
        {
            base.Start();

            // Init checkbox
            if (_left)
            {
                // Forcing replays the stored side, so the visuals match the initial state and that
                // side's event fires at startup.
                CheckToLeft(true);
            }
            else
            {
                CheckToRight(true);
            }
        }

        private void Update()
        {
            if (currentSelectionState == SelectionState.Selected)
            {
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    // Like a click, stops a running slide first.
                    StopAllCoroutines();
                    Switch();
                }
            }
        }

        private void Switch()
        {
            if (!_left)
            {
                CheckToLeft();
            }
            else
            {
                CheckToRight();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Stops a running slide so that it does not keep writing positions over the new one.
            StopAllCoroutines();

            if (!_left) // Right -> Left
            {
                CheckToLeft();
            }
            else // Left -> Right
            {
                CheckToRight();
            }
        }

        private bool _left = true;

        /// <summary>
        /// Moves the toggle to the left side; with force it runs even when it is already left. The
        /// animation plays backward, from time 1 down to 0.
        /// </summary>
        public void CheckToLeft(bool force = false)
        {
            if (!_left || force)
            {
                // Coroutines cannot start on an inactive object, so the end pose is applied at
                // once instead.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(
                        Interpolation.Coroutine(0.2f,
                            _slidingAnimation,
                            backward: true,
                            easingFunction: Easing.EaseOutExpo)
                    );
                }
                else
                {
                    _slidingAnimation?.SetNormalizedTime(0);
                }

                // The state flips immediately, not when the slide ends, so a click during a slide
                // reverses it from the new state.
                _left = true;
                _toogleToLeft?.Invoke();
            }
        }

        public void CheckToRight(bool force = false)
        {
            if (_left || force)
            {
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(
                        Interpolation.Coroutine(0.2f,
                            _slidingAnimation,
                            easingFunction: Easing.EaseOutExpo)
                    );
                }
                else
                {
                    _slidingAnimation?.SetNormalizedTime(1);
                }

                _left = false;
                _toogleToRight?.Invoke();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            _selectionBackground.gameObject.SetActive(false);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            // The highlight is shown only while this control is selected.
            _selectionBackground.gameObject.SetActive(true);
        }
    }
}
