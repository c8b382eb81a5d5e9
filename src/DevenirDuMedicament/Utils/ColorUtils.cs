/*
 * Extension that returns a copy of a color with only its alpha replaced.
 */
using UnityEngine;

namespace DevenirDuMedicament.Utils
{
    public static class ColorUtils
    {
        public static Color SetAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}
