/*
 * Drives a slide toggle's visuals from one normalized time: the circle's local x goes from 0 to
 * the free width of its parent track, while the left icon fades in and the right icon fades out in
 * step. The slide distance is measured once, in the constructor.
 */
using DevenirDuMedicament.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DevenirDuMedicament.Animation
{
    public class SlidingCheckboxAnimation : INormalizedAnimation
    {
        private Graphic _slidingCircle;
        private Graphic _slidingLeftIcon;
        private Graphic _slidingRightIcon;
        private RectTransform _slidingCircleTransform;
        private float _slidingDistance;

        public SlidingCheckboxAnimation(Graphic slidingCircle, Graphic slidingLeftIcon, Graphic slidingRightIcon)
        {
            this._slidingCircle = slidingCircle;
            this._slidingLeftIcon = slidingLeftIcon;
            this._slidingRightIcon = slidingRightIcon;

            this._slidingCircleTransform = _slidingCircle.GetComponent<RectTransform>();
            // Free travel is the parent width minus the circle width; e.g. a 100 wide track with a
            // 40 wide circle gives 60, so time 0.5 puts the circle at x 30.
            this._slidingDistance = this._slidingCircle.transform.parent
                .GetComponent<RectTransform>().rect.width - this._slidingCircleTransform.rect.width;
        }

        public void SetNormalizedTime(float time)
        {
            _slidingCircleTransform.localPosition = new Vector3(_slidingDistance * time, 0, 0);

            _slidingLeftIcon.color = ColorUtils.SetAlpha(_slidingLeftIcon.color, time);
            _slidingRightIcon.color = ColorUtils.SetAlpha(_slidingRightIcon.color, 1 - time);
        }
    }
}
