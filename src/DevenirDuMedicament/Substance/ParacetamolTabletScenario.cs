using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
    /// <summary>
    /// The gastro-resistant paracetamol model without its delay: release into the stomach from
    /// minute 1, 80% absorbed and 20% degraded, and elimination 80% urinary.
    /// </summary>
    public class ParacetamolTabletScenario : GalenicScenario
    {
        public ParacetamolTabletScenario() :
            base(GalenicForm.Tablet, DrugType.Patarémacol, OrganType.Stomach, 20, 150, 70)
        {
        }

        /// <summary>
        /// Percentage not yet absorbed. Callers return 0 for time ≤ 0 before calling.
        /// </summary>
        float Calc_e_abs(float time)
        {
            if (time > 0)
            {
                return 100 * Mathf.Exp(-Ln2 / halfLifeAbsorbtion * time);
            }
            return 0;
        }

        /// <summary>
        /// Percentage eliminated, rising from 0 toward 100.
        /// </summary>
        float Calc_e_elim(float time)
        {
            if (time > 0)
            {
                return 100 * (1 - Mathf.Exp(-Ln2 / halfLifeElimination * time));
            }
            return 0;
        }

        public override float TotalPercentageAbsorbed(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // Example: at 70 minutes Calc_e_abs is 50, so absorbed is 40% and degraded 10%.
                var res = (100 - Calc_e_abs(time)) * 0.8f;
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageDegraded(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // Unrounded, degraded plus absorbed is exactly 100 - Calc_e_abs.
                var res = (100 - Calc_e_abs(time)) * 0.2f;
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageReleased(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // No clamp, so the result may go above 100, as for the gastro-resistant form.
                var releasePercentage = 100 * Mathf.Exp(-liberationSpeed / time) + 2;
                // The same rounding flag is passed, so the comparison below uses the values
                // callers see.
                var absorbtionPercentage = TotalPercentageAbsorbed(time, rounded);
                var degradationPercentage = TotalPercentageDegraded(time, rounded);

                // Release is lifted to absorbed plus degraded, so released is never below their
                // sum.
                if (absorbtionPercentage + degradationPercentage > releasePercentage)
                {
                    releasePercentage += absorbtionPercentage + degradationPercentage - releasePercentage;
                }

                return rounded ? Mathf.Round(releasePercentage) : releasePercentage;
            }
            return 0;
        }

        public override float TotalPercentageEliminated(float time, bool rounded = true)
        {
            if (time > 0)
            {
                return rounded ? Mathf.Round(Calc_e_elim(time)) : Calc_e_elim(time);
            }
            return 0;
        }

        public override int TotalParticleEliminatedUrinary(int time)
        {
            // Fecal takes the remainder, so urinary plus fecal always equals the total. A total of
            // 3 gives 2 urinary (2.4 rounded) and 1 fecal.
            return Mathf.RoundToInt(TotalParticleEliminated(time) * 0.8f);
        }

        public override int TotalParticleEliminatedFecal(int time)
        {
            var eliminatedTotal = TotalParticleEliminated(time);
            var eliminatedUrinary = TotalParticleEliminatedUrinary(time);

            return eliminatedTotal - eliminatedUrinary;
        }

        /// <summary>
        /// Each count moves at most that many particles, one at a time, and moves nothing once the
        /// source list is empty. Release runs first, so particles released now can leave the
        /// stomach in the same step.
        /// </summary>
        protected override void PrecomputeParticleLifeIteration(
            int time,
            List<Particle> hidden, List<Particle> stomach, List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder,
                    List<Particle> colon, List<Particle> rectumElim, List<Particle> rectumRelease,
                    int release, int absorb, int degrade, int elimUrinary, int elimFecal)
        {
            // Same moves as the gastro-resistant form: degrade is served before absorb when the
            // stomach runs short.
            Enumerable.ToList(Enumerable.Range(0, release)).ForEach(i => {
                if (hidden.Count > 0)
                {
                    AddLifeStep(hidden, stomach, 1, OrganType.Stomach, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, degrade)).ForEach(i => {
                if (stomach.Count > 0)
                {
                    AddLifeStep(stomach, liver, 1, OrganType.Liver, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, absorb)).ForEach(i => {
                if (stomach.Count > 0)
                {
                    AddLifeStep(stomach, circulation, 1, OrganType.Circulation, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, elimUrinary)).ForEach(i => {
                if (circulation.Count > 0)
                {
                    AddLifeStep(circulation, bladder, 1, OrganType.Bladder, time);
                }
            });
            // Fecal counts only drain the liver. When the liver is empty, the rest of the count
            // moves nothing.
            Enumerable.ToList(Enumerable.Range(0, elimFecal)).ForEach(i => {
                if (liver.Count > 0)
                {
                    AddLifeStep(liver, rectumElim, 1, OrganType.Colon, time);
                }
            });
        }
    }
}
