/*
 * Describes a rectal form with no delay. Release rises as 100 * exp(-40 / t) + 2, is raised to
 * cover absorption plus degradation and is clamped to 0–100. Elimination follows a 350-unit
 * half-life, split 70% urinary and 30% fecal. Particles enter rectumRelease, move to circulation
 * or liver, and go on to bladder or rectumElim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
    public class MorphineSuppositoryScenario : GalenicScenario
    {
        public MorphineSuppositoryScenario() :
            base(GalenicForm.Suppository, DrugType.Phormine, OrganType.Rectum, 40, 350, 230)
        {
        }

        /// <summary>
        /// Percentage not yet absorbed, halving every 230 units from time 0.
        /// </summary>
        float Calc_e_abs(float time)
        {
            if (time > 0)
            {
                return 100 * Mathf.Exp(-Ln2 / halfLifeAbsorbtion * time);
            }
            return 0;
        }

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
                // Absorbed is 0.3 / 3 + 2 / 3, about 0.77, of the cleared amount; at time 230 the
                // cleared amount is 50, giving 38.
                var res = (100 - Calc_e_abs(time)) * 0.3f * 1/3f + 2/3f * (100 - Calc_e_abs(time));
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageDegraded(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // Degraded is 0.8 / 3, about 0.27, of the cleared amount, so absorbed plus
                // degraded can exceed 100; at time 230 this gives 13.
                var res = (100 - Calc_e_abs(time)) * 0.8f * 1 / 3f;
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageReleased(float time, bool rounded = true)
        {
            if (time > 0)
            {
                var releasePercentage = 100 * Mathf.Exp(-liberationSpeed / time);

                // E.g. time 230 gives 100 * exp(-40 / 230) = 84, plus 2, which is 86; that is
                // above the 51 absorbed and degraded, so it is kept.
                releasePercentage += 2;

                var absorbtionPercentage = TotalPercentageAbsorbed(time, rounded);
                var degradationPercentage = TotalPercentageDegraded(time, rounded);

                if (absorbtionPercentage + degradationPercentage > releasePercentage)
                {
                    releasePercentage += absorbtionPercentage + degradationPercentage - releasePercentage;
                }

                // Keeps release at or below 100 even when absorbed plus degraded, which can reach
                // about 103, pushes it up.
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
            // Urinary is the rounded 70% and fecal the remainder, so they always sum to the total;
            // e.g. 10 eliminated gives 7 urinary and 3 fecal.
            return Mathf.RoundToInt(TotalParticleEliminated(time) * 0.7f);
        }

        public override int TotalParticleEliminatedFecal(int time)
        {
            var eliminatedTotal = TotalParticleEliminated(time);
            var eliminatedUrinary = TotalParticleEliminatedUrinary(time);

            return eliminatedTotal - eliminatedUrinary;
        }

        protected override void PrecomputeParticleLifeIteration(
            int time,
            List<Particle> hidden, List<Particle> stomach, List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder,
                    List<Particle> colon, List<Particle> rectumElim, List<Particle> rectumRelease,
                    int release, int absorb, int degrade, int elimUrinary, int elimFecal)
        {
            Enumerable.ToList(Enumerable.Range(0, release)).ForEach(i => {
                if (hidden.Count > 0)
                {
                    // Released particles wait in rectumRelease but are recorded with organ Colon.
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
            // While rectumRelease still holds particles, each fecal count is routed through
            // circulation to bladder, with the bladder step one unit later. The particle sent to
            // bladder is the front of circulation, not necessarily the one just added. Only once
            // rectumRelease is empty do fecal counts drain the liver into rectumElim.
            for(int i = 0; i < elimFecal; i++)
            {
                if (rectumRelease.Count > 0)
                {
                    AddLifeStep(rectumRelease, circulation, 1, OrganType.Circulation, time);
                    AddLifeStep(circulation, bladder, 1, OrganType.Bladder, time + 1);
                }
                else if(liver.Count > 0)
                {
                    AddLifeStep(liver, rectumElim, 1, OrganType.Colon, time);
                }
            }
        }
    }
}
