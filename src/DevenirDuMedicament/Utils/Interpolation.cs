/*
 * Time-driven tweening helpers for Unity coroutines. The Coroutine overloads funnel into the
 * from/to version, which each frame turns elapsed Time.time into progress, eases it, lerps between
 * two floats and hands the result to a step callback. It finishes with the exact target value and
 * an end callback. The INormalizedAnimation overloads adapt an animation into that callback, and
 * MultiLerp samples a polyline by arc length.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DevenirDuMedicament.Utils
{
    public static class Interpolation
    {
        /// <summary>
        /// Runs the 0 to 1 case; yielding the nested enumerator makes the outer coroutine wait
        /// until it finishes.
        /// </summary>
        public static IEnumerator Coroutine(float duration, Action<float> step, Action end = null, Func<float, float> easingFunction = null)
        {
            yield return Coroutine(duration, 0f, 1f, step, end, easingFunction);
        }

        public static IEnumerator Coroutine(
            float duration,
            INormalizedAnimation animation,
            bool backward = false,
            Action end = null,
            Func<float, float> easingFunction = null 
        )
        {
            // Easing is applied inside the callback rather than passed down, so backward playback
            // eases the forward time first and then mirrors it, giving times from 1 to 0.
            if (backward)
            {
                yield return Coroutine(
                    duration,
                    (t) => {
                        if (easingFunction != null) t = easingFunction(t);
                        animation.SetNormalizedTime(1f - t);
                    },
                    end
                );
                yield break;
            }

            yield return Coroutine(
                duration,
                (t) => {
                    if (easingFunction != null) t = easingFunction(t);
                    animation.SetNormalizedTime(t);
                },
                end
            );
            yield break;
        }

        public static IEnumerator Coroutine(float duration, float from, float to, Action<float> step, Action end = null, Func<float, float> easingFunction = null)
        {
            float startTime = Time.time;
            // Progress follows scaled game time through Time.time; e.g. a duration of 0.2 with
            // 0.05 s elapsed gives t 0.25.
            while (Time.time - startTime < duration)
            {
                float t = (Time.time - startTime) / duration;
                t = easingFunction != null ? easingFunction(t) : t;
                step?.Invoke(Mathf.Lerp(from, to, t));
                yield return null;
            }
            // The loop exits before progress reaches 1, so the exact target is sent here once,
            // without easing.
            step?.Invoke(to);
            end?.Invoke();
            yield break;
        }

        public static IEnumerator Coroutine(
            float duration,
            float from,
            float to,
            INormalizedAnimation animation,
            Action end = null,
            Func<float, float> easingFunction = null
        )
        {
            yield return Coroutine(duration, from, to, (t) => animation.SetNormalizedTime(t), end, easingFunction);
        }

        public static float ToLocalTime(float globalTime, float startGlobalTime, float stepDuration)
        {
            // Fraction of a step that has elapsed, clamped to 0..1; e.g. start 2, duration 4 and
            // now 3 give 0.25.
            return Mathf.Clamp01((globalTime - startGlobalTime) / stepDuration);
        }

        /// <summary>
        /// Position along the path is proportional to distance, not to point index: cumulative
        /// segment lengths are normalized to 0..1 and time is located among them.
        /// </summary>
        public static Vector3 MultiLerp(Vector3[] vectors, float time)
        {
            time = Mathf.Clamp01(time);

            if (time == 0)
            {
                return vectors[0];
            }
            else if (time == 1)
            {
                return vectors[vectors.Length - 1];
            }

            float[] splits = new float[vectors.Length];

            float totalLength = 0f;
            for (int i = 0; i < vectors.Length - 1; i++)
            {
                float length = Vector3.Distance(vectors[i + 1], vectors[i]);
                splits[i] = totalLength;
                totalLength += length;
            }
            splits[splits.Length - 1] = totalLength;

            for (int i = 0; i < splits.Length; i++)
            {
                splits[i] /= totalLength;
            }

            int segment = 0;
            // Keeps the last boundary that time strictly exceeds; e.g. points at x 0, 1 and 3 give
            // splits 0, 1/3 and 1, so time 0.5 picks segment 1 with relative time (0.5 - 1/3) /
            // (2/3) = 0.25, giving x 1.5, halfway along the total length of 3.
            for (int i = 0; i < splits.Length; i++)
            {
                if (time > splits[i])
                {
                    segment = i;
                }
            }

            float relativeTime = time;
            relativeTime -= splits[segment];
            relativeTime /= (splits[segment + 1] - splits[segment]);

            return Vector3.Lerp(vectors[segment], vectors[segment + 1], relativeTime);
        }
    }
}
