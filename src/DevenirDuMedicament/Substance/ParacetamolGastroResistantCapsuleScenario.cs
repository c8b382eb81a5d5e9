/*
 * Describes a delayed-release oral form in which curves start after 110 time units. Release then
 * rises, and the cleared amount splits 80% absorbed and 20% degraded. Elimination follows a
 * 180-unit half-life, split 80% urinary and 20% fecal. Particles go from hidden to stomach, then
 * to circulation or liver, and on to bladder or rectumElim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
	public class ParacetamolGastroResistantCapsuleScenario : GalenicScenario
	{
        /// <summary>
        /// Time units before any curve leaves zero; every exponential is measured from this offset.
        /// </summary>
        const float s_liberationDelay = 110;

		public ParacetamolGastroResistantCapsuleScenario() :
			base(GalenicForm.Gastro_Resistant_Tablet, DrugType.Patarémacol, OrganType.Stomach, 20, 180, 70)
		{
		}

		/// <summary>
		/// Percentage not yet absorbed, halving every 70 units after the delay; callers only use it
		/// past the delay.
		/// </summary>
		float Calc_e_abs(float time)
		{
			if (time > s_liberationDelay)
			{
				return time < s_liberationDelay ? 0 : 100 * Mathf.Exp(-Ln2 / halfLifeAbsorbtion * (time - s_liberationDelay));
			}
			return 0;
		}

		float Calc_e_elim(float time)
		{
			if (time > s_liberationDelay)
			{
				return time < s_liberationDelay ? 0 : 100 * (1 - Mathf.Exp(-Ln2 / halfLifeElimination * (time - s_liberationDelay)));
			}
			return 0;
		}

		public override float TotalPercentageAbsorbed(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				// At time 180, 70 units after the delay, half is cleared, giving 40 absorbed;
				// degraded below takes the other 10.
				var res = time >= s_liberationDelay ? (100 - Calc_e_abs(time)) * 0.8f : 0;
				return rounded ? Mathf.Round(res) : res;
			}
			return 0;
		}

		public override float TotalPercentageDegraded(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				var res = time >= s_liberationDelay ? (100 - Calc_e_abs(time)) * 0.2f : 0;
				return rounded ? Mathf.Round(res) : res;
			}

			return 0;
		}

		public override float TotalPercentageReleased(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				// Raw release gets two extra points and is raised to at least absorbed plus
				// degraded; at time 180 it is 100 * exp(-20 / 70) + 2 = 77, already above 50.
				var pctRelease = time > s_liberationDelay ? 100 * Mathf.Exp(-liberationSpeed / (time - s_liberationDelay)) + 2 : 0;
				var absorbtionPercentage = TotalPercentageAbsorbed(time, rounded);
				var degradationPercentage = TotalPercentageDegraded(time, rounded);

				if (absorbtionPercentage + degradationPercentage > pctRelease)
				{
					pctRelease += absorbtionPercentage + degradationPercentage - pctRelease;
				}

				return rounded ? Mathf.Round(pctRelease) : pctRelease;
			}
			return 0;
		}


		public override float TotalPercentageEliminated(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				return rounded ? Mathf.Round(Calc_e_elim(time)) : Calc_e_elim(time);
			}
			return 0;
		}

		public override int TotalParticleEliminatedUrinary(int time)
		{
			var eliminatedTotal = TotalParticleEliminated(time);

			// Urinary is the rounded 80% and fecal the remainder, so they always sum to the total;
			// at time 290 half is eliminated, 25 particles, giving 20 urinary and 5 fecal.
			return Mathf.RoundToInt(eliminatedTotal * 0.8f);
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
						AddLifeStep(hidden, stomach, 1, OrganType.Stomach, time);
					}
				});
				// Degradation moves run before absorption moves, so when the stomach runs short
				// the liver is filled first.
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
				// Fecal elimination empties the liver into rectumElim while recording organ Colon.
				Enumerable.ToList(Enumerable.Range(0, elimFecal)).ForEach(i => {
					if (liver.Count > 0)
					{
						AddLifeStep(liver, rectumElim, 1, OrganType.Colon, time);
					}
				});
		}
    }
}
