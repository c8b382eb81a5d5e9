/*
 * Checks the life steps that a scenario precomputes for its particles: the organ and time of
 * release, the spacing between steps, and the extra steps added for two scenarios. Each call to
 * Life makes a new SimuManager and new particles, then has the scenario fill their lifeSteps over
 * a 1440-minute day. The scenario in SimuManager.currentScenario decides whether the special cases
 * apply. Comparing a run against one whose current scenario is an injection shows what the special
 * cases add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevenirDuMedicament.Substance;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ParticleLifeTests
{
    // A day, long enough for every scenario to release all 50 particles. (At SimuManager's
    // default 840 two Phormine suppository particles are never released, and the patch's Last()
    // throws on them.)
    const int Duration = 1440;

    /// <summary>
    /// Precomputes the lives of fresh particles; the patch's special cases read `current`.
    /// </summary>
    static List<Particle> Life(GalenicScenario scenario, GalenicScenario current = null)
    {
        // Cleared before a new manager is added. The next line writes through Instance, so it
        // depends on the added component setting it.
        SimuManager.Instance = null;
        new GameObject("m").AddComponent<SimuManager>();
        // When current is a different scenario, the special cases that read it are turned off,
        // which gives a baseline.
        SimuManager.Instance.currentScenario = current ?? scenario;
        var particles = Enumerable.Range(0, GalenicScenario.ParticleCount)
            .Select(i => new GameObject("p" + i).AddComponent<Particle>()).ToList();
        // Steps are filled in for every minute up to Duration.
        scenario.PrecomputeParticlesLife(particles, Duration);
        return particles;
    }

    [Theory]
    [InlineData("ParacetamolTablet", OrganType.Stomach)]
    [InlineData("ParacetamolGR", OrganType.Stomach)]
    [InlineData("ParacetamolInjection", OrganType.Circulation)]
    [InlineData("ParacetamolSuppository", OrganType.Colon)]
    [InlineData("MorphineTablet", OrganType.Stomach)]
    [InlineData("MorphineGR", OrganType.Stomach)]
    [InlineData("MorphineInjection", OrganType.Circulation)]
    [InlineData("MorphineSuppository", OrganType.Colon)]
    public void ReleasedParticlesLeaveHiddenForTheReleaseOrganAsTheyAreReleased(string name, OrganType firstOrgan)
    {
        var scenario = Scenarios.Make(name);
        var particles = Life(scenario);

        // Every particle's first step is its release organ.
        Assert.All(particles, p => Assert.Equal(firstOrgan, p.lifeSteps[0].organ));
        for (int t = 0; t < Duration; t++)
        {
            // For every minute, the particles whose first step has come equal the scenario's
            // released count, capped at ParticleCount.
            int left = particles.Count(p => p.lifeSteps[0].timeCode <= t);
            Assert.Equal(Math.Min(GalenicScenario.ParticleCount, scenario.TotalParticleReleased(t)), left);
        }
    }

    [Theory]
    [MemberData(nameof(Scenarios.All), MemberType = typeof(Scenarios))]
    public void TimeCodesRiseAtLeast20Apart(string name)
    {
        // Each pair of consecutive steps must be at least 20 minutes apart.
        foreach (var p in Life(Scenarios.Make(name)))
            for (int j = 0; j + 1 < p.lifeSteps.Count; j++)
                Assert.True(p.lifeSteps[j + 1].timeCode - p.lifeSteps[j].timeCode >= 20,
                    $"{p.name}: {p.lifeSteps[j].timeCode} then {p.lifeSteps[j + 1].timeCode}");
    }

    [Fact]
    public void PhormineTabletAddsABladderStepAt995ToTheLastParticleOnly()
    {
        var with = Life(new MorphineTabletScenario());
        var without = Life(new MorphineTabletScenario(), current: new ParacetamolInjectionScenario());

        // All particles but the last have identical steps with and without the special case.
        for (int i = 0; i < with.Count - 1; i++)
            Assert.Equal(without[i].lifeSteps, with[i].lifeSteps);
        var expected = without.Last().lifeSteps.ToList();
        expected.Add(new LifeStep { organ = OrganType.Bladder, timeCode = 995 });
        Assert.Equal(expected, with.Last().lifeSteps);
    }

    [Fact]
    public void PhormineSuppositoryMovesParticlesLeftInTheLiverOnToTheColon()
    {
        var with = Life(new MorphineSuppositoryScenario());
        var without = Life(new MorphineSuppositoryScenario(), current: new ParacetamolInjectionScenario());

        int leftInLiver = 0;
        // Every particle whose baseline ends in the liver gets one Colon step 20 minutes later.
        // The others are unchanged, and at least one such particle must exist.
        for (int i = 0; i < with.Count; i++)
        {
            var expected = without[i].lifeSteps.ToList();
            if (expected.Last().organ == OrganType.Liver)
            {
                leftInLiver++;
                // Added 10 after the liver step, then pushed to the 20-minute spacing.
                expected.Add(new LifeStep { organ = OrganType.Colon, timeCode = expected.Last().timeCode + 20 });
            }
            Assert.Equal(expected, with[i].lifeSteps);
        }
        Assert.True(leftInLiver > 0);
    }
}
