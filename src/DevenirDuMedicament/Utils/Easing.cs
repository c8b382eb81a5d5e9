/*
 * Easing curves that map progress 0..1 to eased progress: a piecewise bouncing ease-out and an
 * exponential ease-out.
 */
using UnityEngine;

namespace DevenirDuMedicament.Utils
{
    public static class Easing
    {
        public static float EaseOutBounce(float x)
        {
            float n1 = 7.5625f;
            float d1 = 2.75f;

            if (x < 1 / d1) return n1 * x * x;
            else if (x < 2 / d1) return n1 * (x -= 1.5f / d1) * x + 0.75f;
            else if (x < 2.5 / d1) return n1 * (x -= 2.25f / d1) * x + 0.9375f;
            else return n1 * (x -= 2.625f / d1) * x + 0.984375f;
        }

        public static float EaseOutExpo(float x)
        {
            // The formula 1 - 2^(-10x) only reaches about 0.999 at x = 1, so 1 is returned
            // exactly; e.g. x = 0.1 gives 0.5.
            return x == 1 ? 1 : (1 - Mathf.Pow(2, -10 * x));
        }
    }
}
