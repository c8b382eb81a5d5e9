/*
 * Describes an oral form with no absorption or degradation. Release rises as 100 * exp(-20 / t) +
 * 2, and elimination is that same curve delayed by 20 units, all of it fecal. Particles go from
 * hidden to stomach to colon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
    public class MorphineTabletScenario : GalenicScenario
    {
        public MorphineTabletScenario() :
            base(GalenicForm.Tablet, DrugType.Phormine, OrganType.Stomach, 20, 240, 50)
        {
        }

        public override float TotalPercentageAbsorbed(float time, bool rounded = true)
        {
            return 0;
        }

        public override float TotalPercentageDegraded(float time, bool rounded = true)
        {
            return 0;
        }

        public override float TotalPercentageReleased(float time, bool rounded = true)
        {
            if (time > 0)
            {
                // At time 20 this is 100 * exp(-1) + 2 = 38.8, rounded to 39. The curve tends
                // toward 102 for large times; moves stop once hidden is empty.
                var res = 100 * Mathf.Exp(-liberationSpeed / time) + 2;
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override float TotalPercentageEliminated(float time, bool rounded = true)
        {
            if(time > 0)
            {
                // Eliminated at time t is the unrounded release at t - 20, rounded here; e.g. time
                // 40 gives 39.
                var res = time > 20 ? TotalPercentageReleased(time - 20, false) : 0;
                return rounded ? Mathf.Round(res) : res;
            }
            return 0;
        }

        public override int TotalParticleEliminatedFecal(int time)
        {
            return TotalParticleEliminated(time);
        }

        public override int TotalParticleEliminatedUrinary(int time)
        {
            return 0;
        }

        protected override void PrecomputeParticleLifeIteration(
            int time,
            List<Particle> hidden, List<Particle> stomach, List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder,
                    List<Particle> colon, List<Particle> rectumElim, List<Particle> rectumRelease,
                    int release, int absorb, int degrade, int elimUrinary, int elimFecal)
        {
            Enumerable.ToList(Enumerable.Range(0, release)).ForEach(i => {
                if(hidden.Count > 0)
                {
                    AddLifeStep(hidden, stomach, 1, OrganType.Stomach, time);
                }
            });
            // Fecal moves go straight from stomach to colon, with no circulation step.
            Enumerable.ToList(Enumerable.Range(0, elimFecal)).ForEach(i => {
                if (stomach.Count > 0)
                {
                    AddLifeStep(stomach, colon, 1, OrganType.Colon, time);
                }
            });
        }
    }
}
