/*
 * Describes a delayed-release oral form in which nothing happens until 110 time units. After that
 * delay, release follows a rising exponential and the cleared amount splits 30% absorbed and 70%
 * degraded. Elimination follows a half-life curve split 70% fecal and 30% urinary. Particles go
 * from hidden to stomach, then to liver or circulation, and on to rectumElim or bladder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevenirDuMedicament.Substance
{
	public class MorphineGastroResistantCapsuleScenario : GalenicScenario
    {
		/// <summary>
		/// Time units during which every curve stays at zero; all exponentials are measured from
		/// this offset.
		/// </summary>
		const float s_liberationDelay = 110;

		public MorphineGastroResistantCapsuleScenario() :
			base(GalenicForm.Gastro_Resistant_Tablet, DrugType.Phormine, OrganType.Stomach, 20, 240, 50)
		{
		}

		/// <summary>
		/// Percentage not yet absorbed: 100 at the delay, halving every 50 units after it.
		/// </summary>
		float Calc_e_abs(float time)
		{
			if (time > 0)
			{
				return time < s_liberationDelay ? 0 : 100 * Mathf.Exp(-Ln2 / halfLifeAbsorbtion * (time - s_liberationDelay));
			}
			return 0;
		}

		float Calc_e_elim(float time)
		{
			if (time > 0)
			{
				return time < s_liberationDelay ? 0 : 100 * (1 - Mathf.Exp(-Ln2 / halfLifeElimination * (time - s_liberationDelay)));
			}
			return 0;
		}

		public override float TotalPercentageAbsorbed(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				// Absorbed and degraded share the same cleared amount, 100 - Calc_e_abs, so
				// together they trace one curve; at time 160 that is 50, giving 15 absorbed and 35
				// degraded.
				var res = time >= s_liberationDelay ? (100 - Calc_e_abs(time)) * 0.3f : 0;
				return rounded ? Mathf.Round(res) : res;
			}
			return 0;
		}

		public override float TotalPercentageDegraded(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				var res = time >= s_liberationDelay ? (100 - Calc_e_abs(time)) * 0.7f : 0;
				return rounded ? Mathf.Round(res) : res;
			}

			return 0;
		}

		public override float TotalPercentageReleased(float time, bool rounded = true)
		{
			if (time > s_liberationDelay)
			{
				// Release is then raised to at least absorbed plus degraded, so the stomach never
				// gives up more than it received. At time 115 the raw curve is 100 * exp(-4) =
				// 1.8, while absorbed 2 and degraded 5 sum to 7, so release becomes 7.
				var releasePercentage = 100 * Mathf.Exp(-liberationSpeed / (time - s_liberationDelay));
				var absorbtionPercentage = TotalPercentageAbsorbed(time, rounded);
				var degradationPercentage = TotalPercentageDegraded(time, rounded);

				if (absorbtionPercentage + degradationPercentage > releasePercentage)
				{
					releasePercentage += absorbtionPercentage + degradationPercentage - releasePercentage;
				}

				return rounded ? Mathf.Round(releasePercentage) : time > s_liberationDelay ? releasePercentage : 0;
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
			var eliminatedFecal = TotalParticleEliminatedFecal(time);

			return eliminatedTotal - eliminatedFecal;
		}

		public override int TotalParticleEliminatedFecal(int time)
		{
			var eliminatedTotal = TotalParticleEliminated(time);
			// Fecal takes the rounded 70% and urinary the remainder, so the two always sum to the
			// total; e.g. 10 eliminated gives 7 fecal and 3 urinary.
			return Mathf.RoundToInt(eliminatedTotal * 0.7f);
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
				// Fecal elimination draws from the liver; the particles land in rectumElim while
				// their recorded organ is Colon.
				Enumerable.ToList(Enumerable.Range(0, elimFecal)).ForEach(i => {
					if (liver.Count > 0)
					{
						AddLifeStep(liver, rectumElim, 1, OrganType.Colon, time);
					}
				});
		}
	}
}
