using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
    /// <summary>
    /// The morphine suppository model with paracetamol's split: two thirds go straight to
    /// circulation, and of the last third, which passes the liver, 80% is absorbed and 20%
    /// degraded. Elimination is 80% urinary.
    /// </summary>
    public class ParacetamolSuppositoryScenario : GalenicScenario
    {
        public ParacetamolSuppositoryScenario() :
            base(GalenicForm.Suppository, DrugType.Patarémacol, OrganType.Rectum, 40, 260, 120)
        {
        }

        /// <summary>
        /// Percentage not yet absorbed: 100 just after 0, falling toward 0. Callers return 0
        /// themselves for time ≤ 0, so they never use the 0 here.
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
                // At full absorption this reaches 66.7 + 26.7 = 93.3%, and degraded 6.7%.
                var res = (100 - Calc_e_abs(time)) * (2 / 3f + 0.8f / 3f);
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageDegraded(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // Unrounded, absorbed plus degraded is exactly 100 - Calc_e_abs. Rounding each
                // part can move their sum off that by 1.
                var res = (100 - Calc_e_abs(time)) * 0.2f / 3f;
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageReleased(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // Offset of 2 points so release starts slightly ahead of absorption.
                var releasePercentage = 100 * Mathf.Exp(-liberationSpeed / time) + 2;

                // The same rounding flag is passed, so the comparison below uses the values
                // callers see.
                var absorbtionPercentage = TotalPercentageAbsorbed(time, rounded);
                var degradationPercentage = TotalPercentageDegraded(time, rounded);

                // Release is lifted to absorbed plus degraded, so released is never below their
                // sum before the clamp.
                if (absorbtionPercentage + degradationPercentage > releasePercentage)
                {
                    releasePercentage += absorbtionPercentage + degradationPercentage - releasePercentage;
                }

                // The offset takes release above 100 late in the curve.
                return Mathf.Clamp(
                     rounded ? Mathf.Round(releasePercentage) : releasePercentage,
                     0, 100);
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
            // Fecal takes the remainder, so urinary and fecal always add up to the total. A total
            // of 7 gives 6 urinary (5.6 rounded) and 1 fecal.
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
        /// source list is empty. Release runs first, so a particle released in this step can also
        /// be absorbed in it. Absorb is served before degrade.
        /// </summary>
        protected override void PrecomputeParticleLifeIteration(
            int time,
            List<Particle> hidden, List<Particle> stomach, List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder,
                    List<Particle> colon, List<Particle> rectumElim, List<Particle> rectumRelease,
                    int release, int absorb, int degrade, int elimUrinary, int elimFecal)
        {
            // Same moves as the morphine suppository.
            Enumerable.ToList(Enumerable.Range(0, release)).ForEach(i => {
                if (hidden.Count > 0)
                {
                    AddLifeStep(hidden, rectumRelease, 1, OrganType.Colon, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, absorb)).ForEach(i => {
                if (rectumRelease.Count > 0)
                {
                    AddLifeStep(rectumRelease, circulation, 1, OrganType.Circulation, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, degrade)).ForEach(i => {
                if (rectumRelease.Count > 0)
                {
                    AddLifeStep(rectumRelease, liver, 1, OrganType.Liver, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, elimUrinary)).ForEach(i => {
                if (circulation.Count > 0)
                {
                    AddLifeStep(circulation, bladder, 1, OrganType.Bladder, time);
                }
            });
            // Fecal counts drain the rectum to the bladder through circulation first, and take
            // particles from the liver to the colon only once the rectum is empty.
            for (int i = 0; i < elimFecal; i++)
            {
                if (rectumRelease.Count > 0)
                {
                    AddLifeStep(rectumRelease, circulation, 1, OrganType.Circulation, time);
                    // This step is stamped time + 1, so the particle's circulation step comes
                    // before its bladder step.
                    AddLifeStep(circulation, bladder, 1, OrganType.Bladder, time + 1);
                }
                else if (liver.Count > 0)
                {
                    AddLifeStep(liver, rectumElim, 1, OrganType.Colon, time);
                }
            }
        }
    }
}
