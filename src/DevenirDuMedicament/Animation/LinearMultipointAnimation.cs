/*
 * Moves a UI graphic along a polyline: each SetNormalizedTime call maps a 0..1 time to a point on
 * the path through Interpolation.MultiLerp and writes it to the graphic's transform, as a local or
 * a world position depending on the constructor flag.
 */
using Shapes;
using DevenirDuMedicament.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DevenirDuMedicament.Animation
{
    public class LinearMultipointAnimation : INormalizedAnimation
    {
        private Graphic _movingElement;
        private Vector3[] _points;
        private bool _local = false;

        public LinearMultipointAnimation(Graphic movingElement, Vector3[] points, bool local = false)
        {
            this._movingElement = movingElement;
            this._points = points;
            this._local = local;
        }

        public void SetNormalizedTime(float time)
        {
            Vector3 position = Interpolation.MultiLerp(this._points, time);
            if (_local)
            {
                _movingElement.transform.localPosition = position;
            }
            else
            {
                _movingElement.transform.position = position;
            }
        }
    }
}
