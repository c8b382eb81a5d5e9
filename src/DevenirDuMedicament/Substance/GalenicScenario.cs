/*
 * Models how a fixed set of 50 particles moves through body compartments over integer time steps
 * for one dosage form and drug. Subclasses supply cumulative percentage curves for release,
 * absorption, degradation and elimination, plus the urinary/fecal split. The base class turns
 * those curves into whole particle counts and per-step differences. PrecomputeParticlesLife walks
 * time from zero and hands each step's counts to the subclass's PrecomputeParticleLifeIteration,
 * which moves particles between compartment lists through AddLifeStep, appending a timed LifeStep
 * to each moved particle. A final pass adds form-specific steps and spaces all steps apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
    public abstract class GalenicScenario
    {
        /// <summary>
        /// Used as exp(-Ln2 / halfLife * t), so the exponential factor is halved each time t grows
        /// by one half-life, e.g. 0.5 at t = halfLife and 0.25 at twice it.
        /// </summary>
        public const float Ln2 = 0.6931472f;
        /// <summary>
        /// Every percentage curve is turned into a particle count against this total.
        /// </summary>
        public const int ParticleCount = 50;

        #region Members

        public int particleCount => ParticleCount;

        /// <summary>
        /// vitesse de libération du principe actif
        /// </summary>
        public float liberationSpeed { get; private set; }

        /// <summary>
        /// Période d'élimination
        /// </summary>
        public float halfLifeElimination { get; private set; }

        /// <summary>
        /// Période d'absorption
        /// </summary>
        public float halfLifeAbsorbtion { get; private set; }

        public OrganType releaseOrgan { get; private set; }
        public GalenicForm galenicForm { get; private set; }
        public DrugType drugType { get; private set; }

        #endregion

        public GalenicScenario(GalenicForm galenicForm_, DrugType drugType_, OrganType releaseOrgan_, float liberationSpeed_, float halfLifeElimination_, float halfLifeAbsorbtion_)
        {
            galenicForm = galenicForm_;
            drugType = drugType_;
            releaseOrgan = releaseOrgan_;
            liberationSpeed = liberationSpeed_;
            halfLifeElimination = halfLifeElimination_;
            halfLifeAbsorbtion = halfLifeAbsorbtion_;
        }

        #region Methods

        /// <summary>
        /// Cumulative count of particles gone by urine up to the given step; each subclass decides
        /// how the eliminated total is split between this and TotalParticleEliminatedFecal.
        /// </summary>
        public abstract int TotalParticleEliminatedUrinary(int time);
        /// <summary>
        /// Converts the cumulative release percentage into a count by truncation, e.g. 39% gives 50
        /// * 0.39 = 19.5, cast to 19. Steps at or before zero give zero.
        /// </summary>
        public int TotalParticleReleased(int time)
        {
            if (time > 0)
                return (int)(ParticleCount * (TotalPercentageReleased(time) / 100));
            else
                return 0;
        }

        /// <summary>
        /// Particles released during this step alone, as the difference of consecutive cumulative
        /// counts; e.g. 19 at step 20 and 18 at step 19 give 1.
        /// </summary>
        public int InstantParticleReleased(int time)
        {
            if(time > 0)
                return TotalParticleReleased(time) - TotalParticleReleased(time-1);
            else
                return 0;
        }

        public int TotalParticleAbsorbed(int time)
        {
            if(time > 0)
                return (int)(ParticleCount * (TotalPercentageAbsorbed(time) / 100));
            else 
                return 0;
        }

        public int InstantParticleAbsorbed(int time)
        {
            if (time > 0)
            {
                var instant = TotalParticleAbsorbed(time) - TotalParticleAbsorbed(time - 1);
                // A drop in the cumulative count is reported as zero moves rather than a negative
                // count.
                return instant > 0 ? instant : 0;
            }
            else
                return 0;
        }

        public int TotalParticleDegraded(int time)
        {
            if (time > 0)
                return (int)(ParticleCount * (TotalPercentageDegraded(time) / 100));
            else
                return 0;
        }

        public int InstantParticleDegraded(int time)
        {
            if (time > 0)
            {
                var instant = TotalParticleDegraded(time) - TotalParticleDegraded(time - 1);
                return instant > 0 ? instant : 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// Eliminated particles by either route, truncated like the other totals; subclasses split
        /// this into urinary and fecal counts.
        /// </summary>
        public int TotalParticleEliminated(int time)
        {
            if (time > 0)
                return (int)(ParticleCount * (TotalPercentageEliminated(time) / 100));
            else
                return 0;
        }

        public int InstantParticleEliminatedUrinary(int time)
        {
            if(time > 0)
                return TotalParticleEliminatedUrinary(time) - TotalParticleEliminatedUrinary(time-1);
            else 
                return 0;
        }

        public abstract int TotalParticleEliminatedFecal(int time);

        public int InstantParticleEliminatedFecal(int time)
        {
            if (time > 0)
                return TotalParticleEliminatedFecal(time) - TotalParticleEliminatedFecal(time - 1);
            else
                return 0;
        }

        /// <summary>
        /// Cumulative percentage curves over time; the particle conversions above rely on the
        /// default rounded = true, so they get whole percentages.
        /// </summary>
        public abstract float TotalPercentageReleased(float time, bool rounded = true);
        public abstract float TotalPercentageDegraded(float time, bool rounded = true);
        public abstract float TotalPercentageAbsorbed(float time, bool rounded = true);
        public abstract float TotalPercentageEliminated(float time, bool rounded = true);

        /// <summary>
        /// Fills every particle's lifeSteps by simulating steps 0 to duration - 1. The compartment
        /// lists only hold references to the same particle objects and are discarded after their
        /// counts are logged.
        /// </summary>
        public void PrecomputeParticlesLife(List<Particle> particles, int duration)
        {
                // All particles start hidden; copying keeps the caller's list intact while the
                // compartments drain and fill.
                List<Particle> hidden = new List<Particle>(particles);
                List<Particle> stomach = new List<Particle>();
                List<Particle> circulation = new List<Particle>();
                List<Particle> liver = new List<Particle>();
                List<Particle> kidneys = new List<Particle>();
                List<Particle> bladder = new List<Particle>();
                List<Particle> rectumElim = new List<Particle>();
                List<Particle> rectumRelease = new List<Particle>();
                List<Particle> colon = new List<Particle>();

                // At step 0 every Instant* call returns zero, so moves begin at step 1.
                for (int time = 0; time < duration; time++)
                {
                    // Counts come from the curves only, not from what the lists currently hold, so
                    // each iteration sees just this step's difference.
                    var instantRelease = InstantParticleReleased(time);
                    var instantAbsorbed = InstantParticleAbsorbed(time);
                    var instantDegraded = InstantParticleDegraded(time);
                    var instantElimUrinary = InstantParticleEliminatedUrinary(time);
                    var instantElimFecal = InstantParticleEliminatedFecal(time);

                // Each implementation skips a requested move when its source list is empty, so a
                // count larger than the list contents moves only what is there.
                PrecomputeParticleLifeIteration(time,
                        hidden, stomach, liver, circulation, kidneys, bladder, colon, rectumElim, rectumRelease,
                        instantRelease, instantAbsorbed,
                        instantDegraded, instantElimUrinary, instantElimFecal);
                }

            // Runs after the whole timeline so the spacing pass sees every step of every particle.
            PatchParticlesLifestep(particles);

            Debug.Log("Hidden count : " + hidden.Count);
            Debug.Log("Stomach count : " + stomach.Count);
            Debug.Log("Liver count : " + liver.Count);
            Debug.Log("Colon count : " + colon.Count);
            Debug.Log("Rectum elim count : " + rectumElim.Count);
            Debug.Log("Rectum release count : " + rectumRelease.Count);
            Debug.Log("Kidneys count : " + kidneys.Count);
            Debug.Log("Bladder count : " + bladder.Count);
            Debug.Log("Circulation count : " + circulation.Count);
        }

        void PatchParticlesLifestep(List<Particle> particles)
        {
            float refreshTime = 20;

            // These checks read the simulation's current scenario, not this instance's own form
            // and drug.
            if (SimuManager.Instance.currentScenario.galenicForm == GalenicForm.Tablet
                 && SimuManager.Instance.currentScenario.drugType == DrugType.Phormine)
            {
                // Appends a Bladder step at time code 20 * 50 - 5 = 995 to the last particle in
                // the list.
                particles[ParticleCount - 1].lifeSteps.Add(
                    new LifeStep { organ = OrganType.Bladder, timeCode = 20 * 50 - 5 });
            }

            if (SimuManager.Instance.currentScenario.galenicForm == GalenicForm.Suppository
                    && SimuManager.Instance.currentScenario.drugType == DrugType.Phormine)
            {
                for (int i = 0; i < particles.Count; i++)
                {
                    // Last() needs every particle to have at least one step by now; particles
                    // whose final step is Liver get a Colon step 10 units later.
                    if (particles[i].lifeSteps.Last().organ == OrganType.Liver)
                    {
                        particles[i].lifeSteps.Add(new LifeStep()
                        {
                            organ = OrganType.Colon,
                            timeCode = particles[i].lifeSteps.Last().timeCode + 10,
                        });
                    }
                }
            }

            // For each gap shorter than refreshTime, the later step and all steps after it move by
            // the shortfall, keeping their relative spacing. E.g. steps at 5, 12, 40: the gap of 7
            // shifts the rest by 13 to 25 and 53, and the next gap of 28 is left alone.
            for (int i = 0; i < particles.Count; i++)
            {
                for (int j = 0; j < particles[i].lifeSteps.Count-1; j++)
                {
                    float timeCodeDif = particles[i].lifeSteps[j + 1].timeCode - particles[i].lifeSteps[j].timeCode;

                    if (timeCodeDif < refreshTime)
                    {
                        for (int k = j + 1; k < particles[i].lifeSteps.Count; k++)
                        {
                            // Each later step is replaced by a new LifeStep with the same organ
                            // and the shifted time.
                            particles[i].lifeSteps[k] = new LifeStep()
                            {
                                organ = particles[i].lifeSteps[k].organ,
                                timeCode = particles[i].lifeSteps[k].timeCode + (refreshTime - timeCodeDif)
                            };
                        }
                    }
                }
            }
        }

        protected abstract void PrecomputeParticleLifeIteration(int time,
                    List<Particle> hidden, List<Particle> stomach, List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder,
                    List<Particle> colon, List<Particle> rectumElim, List<Particle> rectumRelease,
                    int release, int absorb, int degrade, int elimUrinary, int elimFecal);

        /// <summary>
        /// Moves the first count particles of from to the end of to, so each compartment behaves as
        /// a first-in first-out queue, and records toOrgan on each moved particle. count must not
        /// exceed from.Count.
        /// </summary>
        protected void AddLifeStep(List<Particle> from, List<Particle> to, int count, OrganType toOrgan, int withTime)
        {
            if (count > 0)
            {
                // AddRange enumerates the projection before RemoveRange runs, so the moved
                // references are taken while they are still at the front of from.
                to.AddRange(Enumerable.Range(0, count).Select(i => from.ElementAt(i)));
                Enumerable.ToList(Enumerable.Range(0, count)).ForEach(i => {
                    // Keeps each particle's time codes strictly increasing: if its last step is at
                    // or after withTime, the new step goes one unit later, e.g. last step 12 and
                    // withTime 12 gives 13. The raised withTime carries over to later particles in
                    // the same call.
                    if (from[i].lifeSteps.Count > 0
                        && (int)from[i].lifeSteps.Last().timeCode >= withTime)
                    {
                        withTime = (int)from[i].lifeSteps.Last().timeCode + 1;
                    }
                    from[i].lifeSteps.Add(new LifeStep()
                    {
                        timeCode = withTime,
                        organ = toOrgan
                    });
                });
                from.RemoveRange(0, count);
            }
        }

        #endregion
    }
}
