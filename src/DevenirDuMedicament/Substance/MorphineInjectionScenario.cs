/*
 * Describes a direct injection in which every particle is released and absorbed at step 1 and none
 * is degraded. Elimination then follows a 240-unit half-life, split 90% urinary and 10% fecal.
 * Particles go from hidden to circulation, then to bladder or colon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
    public class MorphineInjectionScenario : GalenicScenario
    {
        public MorphineInjectionScenario() :
            base(GalenicForm.Intravenous_Injection, DrugType.Phormine, OrganType.Circulation, 0, 240, 0)
        {
        }

        /// <summary>
        /// Returns the fraction still present, between 0 and 1, rather than a percentage; 0.5 at
        /// time 240.
        /// </summary>
        float Calc_e_elim(float time)
        {
            if (time > 0)
            {
                return Mathf.Exp(-Ln2 / halfLifeElimination * time);
            }
            return 0;
        }

        public override float TotalPercentageAbsorbed(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // The value is already whole, so rounded makes no difference.
                return 100;
            }
            return 0;
        }

        public override float TotalPercentageDegraded(float time, bool rounded = true)
        {
            return 0;
        }

        public override float TotalPercentageReleased(float time, bool rounded = true)
        {
            // The full 100% appears at step 1, so InstantParticleReleased yields all 50 particles
            // in that single step.
            if (time > 0)
            {
                return 100;
            }

            return 0;
        }

        public override float TotalPercentageEliminated(float time, bool rounded = true)
        {
            if (time > 0)
            {
                var res = 100 * (1 - Calc_e_elim(time));
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override int TotalParticleEliminatedUrinary(int time)
        {
            var eliminatedTotal = TotalParticleEliminated(time);
            // Urinary and fecal are rounded separately from the same total. At time 480, 75% is
            // eliminated, which is 37 particles, giving 33 urinary and 4 fecal.
            return Mathf.RoundToInt(eliminatedTotal * 0.9f);
        }

        public override int TotalParticleEliminatedFecal(int time)
        {
            var eliminatedTotal = TotalParticleEliminated(time);
            return Mathf.RoundToInt(eliminatedTotal * 0.1f);
        }

        protected override void PrecomputeParticleLifeIteration(
            int time,
            List<Particle> hidden, List<Particle> stomach, List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder,
                    List<Particle> colon, List<Particle> rectumElim, List<Particle> rectumRelease,
                    int release, int absorb, int degrade, int elimUrinary, int elimFecal)
        {
            // Release and both elimination routes all act on circulation; stomach and liver are
            // never used.
            Enumerable.ToList(Enumerable.Range(0, release)).ForEach(i => {
                if (hidden.Count > 0)
                {
                    AddLifeStep(hidden, circulation, 1, OrganType.Circulation, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, elimUrinary)).ForEach(i => {
                if (circulation.Count > 0)
                {
                    AddLifeStep(circulation, bladder, 1, OrganType.Bladder, time);
                }
            });
            Enumerable.ToList(Enumerable.Range(0, elimFecal)).ForEach(i => {
                if (circulation.Count > 0)
                {
                    AddLifeStep(circulation, colon, 1, OrganType.Colon, time);
                }
            });
        }
    }
}
