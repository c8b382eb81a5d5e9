/*
 * Pins the numbers produced by the drug scenarios. Scenarios maps each test name to its scenario
 * class and routes a curve name to the matching percentage method. ScenarioCurveTests checks curve
 * values at chosen times, values at time zero, clamping, and how eliminated particles split
 * between urine and feces. GalenicScenarioCountTests puts a table of percentages behind the base
 * class to check how percentages become particle counts and per-minute differences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevenirDuMedicament.Substance;
using UnityEngine;
using Xunit;

public static class Scenarios
{
    /// <summary>
    /// Used as test data. All wraps each name as a one-argument row.
    /// </summary>
    public static readonly string[] Names =
    {
        "ParacetamolTablet", "ParacetamolGR", "ParacetamolInjection", "ParacetamolSuppository",
        "MorphineTablet", "MorphineGR", "MorphineInjection", "MorphineSuppository",
    };

    public static IEnumerable<object[]> All => Names.Select(n => new object[] { n });

    /// <summary>
    /// An unknown name throws ArgumentException with that name.
    /// </summary>
    public static GalenicScenario Make(string name) => name switch
    {
        "ParacetamolTablet" => new ParacetamolTabletScenario(),
        "ParacetamolGR" => new ParacetamolGastroResistantCapsuleScenario(),
        "ParacetamolInjection" => new ParacetamolInjectionScenario(),
        "ParacetamolSuppository" => new ParacetamolSuppositoryScenario(),
        "MorphineTablet" => new MorphineTabletScenario(),
        "MorphineGR" => new MorphineGastroResistantCapsuleScenario(),
        "MorphineInjection" => new MorphineInjectionScenario(),
        "MorphineSuppository" => new MorphineSuppositoryScenario(),
        _ => throw new ArgumentException(name),
    };

    /// <summary>
    /// rounded defaults to true, so tests compare whole percentages unless they pass false.
    /// </summary>
    public static float Curve(GalenicScenario s, string curve, float time, bool rounded = true) => curve switch
    {
        "released" => s.TotalPercentageReleased(time, rounded),
        "absorbed" => s.TotalPercentageAbsorbed(time, rounded),
        "degraded" => s.TotalPercentageDegraded(time, rounded),
        "eliminated" => s.TotalPercentageEliminated(time, rounded),
        _ => throw new ArgumentException(curve),
    };
}

public class ScenarioCurveTests
{
    /// <summary>
    /// Traced: 100·e^-1 ≈ 36.8, plus 2 gives 38.8, which rounds to 39 at minute 20. The Morphine
    /// tablet reaches that same 39 at minute 40, 20 minutes late.
    /// </summary>
    [Theory]
    // Half eliminated at the elimination half-life, counted from the delay for the GR forms.
    [InlineData("ParacetamolInjection", "eliminated", 120, 50)]
    [InlineData("MorphineInjection", "eliminated", 240, 50)]
    [InlineData("ParacetamolTablet", "eliminated", 150, 50)]
    [InlineData("ParacetamolSuppository", "eliminated", 260, 50)]
    [InlineData("MorphineSuppository", "eliminated", 350, 50)]
    [InlineData("ParacetamolGR", "eliminated", 290, 50)]
    [InlineData("MorphineGR", "eliminated", 350, 50)]
    // Injections: the whole dose at once.
    [InlineData("ParacetamolInjection", "released", 1, 100)]
    [InlineData("MorphineInjection", "absorbed", 1, 100)]
    [InlineData("MorphineInjection", "degraded", 100, 0)]
    // Gastro-resistant: nothing up to the 110-minute delay, then the +2 offset.
    [InlineData("ParacetamolGR", "released", 110, 0)]
    [InlineData("ParacetamolGR", "absorbed", 110, 0)]
    [InlineData("ParacetamolGR", "eliminated", 100, 0)]
    [InlineData("MorphineGR", "released", 110, 0)]
    [InlineData("ParacetamolGR", "released", 111, 2)]
    // Absorbed / degraded split at the absorption half-life (half absorbed from the dose).
    [InlineData("ParacetamolTablet", "absorbed", 70, 40)]
    [InlineData("ParacetamolTablet", "degraded", 70, 10)]
    [InlineData("ParacetamolGR", "absorbed", 180, 40)]
    [InlineData("ParacetamolGR", "degraded", 180, 10)]
    [InlineData("MorphineGR", "absorbed", 160, 15)]
    [InlineData("MorphineGR", "degraded", 160, 35)]
    [InlineData("ParacetamolSuppository", "absorbed", 120, 47)]
    [InlineData("ParacetamolSuppository", "degraded", 120, 3)]
    [InlineData("MorphineSuppository", "absorbed", 230, 38)]
    [InlineData("MorphineSuppository", "degraded", 230, 13)]
    // Release: 100·e^-1 + 2 at the liberation speed, raised to absorbed + degraded (4 + 1) early.
    [InlineData("ParacetamolTablet", "released", 20, 39)]
    [InlineData("ParacetamolTablet", "released", 5, 5)]
    // Morphine tablet: nothing absorbed, elimination is release 20 minutes late.
    [InlineData("MorphineTablet", "absorbed", 500, 0)]
    [InlineData("MorphineTablet", "eliminated", 20, 0)]
    [InlineData("MorphineTablet", "eliminated", 40, 39)]
    public void CurveAtTellingTimes(string scenario, string curve, float time, float expected)
    {
        // Exact float equality holds because the rounded curves give whole numbers.
        Assert.Equal(expected, Scenarios.Curve(Scenarios.Make(scenario), curve, time));
    }

    [Theory]
    [MemberData(nameof(Scenarios.All), MemberType = typeof(Scenarios))]
    public void EveryCurveIsZeroAtTimeZero(string scenario)
    {
        var s = Scenarios.Make(scenario);
        foreach (var curve in new[] { "released", "absorbed", "degraded", "eliminated" })
            Assert.Equal(0f, Scenarios.Curve(s, curve, 0));
    }

    [Theory]
    [InlineData("ParacetamolSuppository", true)]
    [InlineData("MorphineSuppository", true)]
    [InlineData("ParacetamolTablet", false)]
    [InlineData("MorphineTablet", false)]
    public void OnlySuppositoryReleaseIsClampedAt100(string scenario, bool clamped)
    {
        // Read unrounded at 5000 minutes. Suppository release stops at exactly 100, while tablet
        // release passes 100.
        float released = Scenarios.Make(scenario).TotalPercentageReleased(5000, false);
        if (clamped)
            Assert.Equal(100f, released);
        else
            Assert.True(released > 100f, $"{released}");
    }

    [Theory]
    [InlineData("ParacetamolTablet", 0.8f)]
    [InlineData("ParacetamolGR", 0.8f)]
    [InlineData("ParacetamolSuppository", 0.8f)]
    [InlineData("MorphineSuppository", 0.7f)]
    public void UrinaryIsTheRoundedShareAndFecalTheRest(string scenario, float urinaryShare)
    {
        var s = Scenarios.Make(scenario);
        // For every minute of a day, urinary is the total times the share, rounded, and fecal is
        // what remains.
        for (int t = 0; t < 1440; t++)
        {
            int total = s.TotalParticleEliminated(t);
            Assert.Equal(Mathf.RoundToInt(total * urinaryShare), s.TotalParticleEliminatedUrinary(t));
            Assert.Equal(total, s.TotalParticleEliminatedUrinary(t) + s.TotalParticleEliminatedFecal(t));
        }
    }

    [Theory]
    // Injections: 90% and 10% of the 25 eliminated at the half-life, each rounded to even.
    [InlineData("ParacetamolInjection", 120, 22, 2)]
    [InlineData("MorphineInjection", 240, 22, 2)]
    [InlineData("ParacetamolTablet", 150, 20, 5)]
    [InlineData("MorphineTablet", 40, 0, 19)]
    [InlineData("MorphineGR", 350, 7, 18)]
    public void EliminatedParticleSplit(string scenario, int time, int urinary, int fecal)
    {
        var s = Scenarios.Make(scenario);
        Assert.Equal(urinary, s.TotalParticleEliminatedUrinary(time));
        Assert.Equal(fecal, s.TotalParticleEliminatedFecal(time));
    }
}

/// <summary>
/// TableScenario returns the same table value for all four curves, so each count method can be
/// checked against the same numbers. Urinary and fecal both return the whole eliminated total, and
/// precomputing a life step does nothing.
/// </summary>
public class GalenicScenarioCountTests
{
    /// <summary>The same percentage curve for all four quantities, read from a table.</summary>
    class TableScenario : GalenicScenario
    {
        readonly Dictionary<float, float> _pct;

        public TableScenario(Dictionary<float, float> pct)
            : base(GalenicForm.None, DrugType.Phormine, OrganType.None, 0, 0, 0) { _pct = pct; }

        /// <summary>
        /// Times not in the table read as 0%.
        /// </summary>
        float Pct(float t) => _pct.TryGetValue(t, out var p) ? p : 0;
        public override float TotalPercentageReleased(float time, bool rounded = true) => Pct(time);
        public override float TotalPercentageAbsorbed(float time, bool rounded = true) => Pct(time);
        public override float TotalPercentageDegraded(float time, bool rounded = true) => Pct(time);
        public override float TotalPercentageEliminated(float time, bool rounded = true) => Pct(time);
        public override int TotalParticleEliminatedUrinary(int time) => TotalParticleEliminated(time);
        public override int TotalParticleEliminatedFecal(int time) => TotalParticleEliminated(time);
        protected override void PrecomputeParticleLifeIteration(int time, List<Particle> hidden, List<Particle> stomach,
            List<Particle> liver, List<Particle> circulation, List<Particle> kidneys, List<Particle> bladder, List<Particle> colon,
            List<Particle> rectumElim, List<Particle> rectumRelease, int release, int absorb, int degrade, int elimUrinary, int elimFecal) { }
    }

    // 0 → 50% (ignored: time 0), 1 → 37% (18.5 particles), 2 → 41% (20.5), 3 → 30% (15).
    readonly TableScenario _s = new TableScenario(new Dictionary<float, float> { { 0, 50 }, { 1, 37 }, { 2, 41 }, { 3, 30 } });

    [Fact]
    public void TotalsTruncateAndAreZeroAtTimeZero()
    {
        // A count is the percentage of 50 particles, truncated: 37% gives 18.5, which becomes 18.
        // Time 0 gives 0 even though the table holds 50 there.
        Assert.Equal(new[] { 0, 18, 20, 15 }, Enumerable.Range(0, 4).Select(_s.TotalParticleReleased));
        Assert.Equal(new[] { 0, 18, 20, 15 }, Enumerable.Range(0, 4).Select(_s.TotalParticleAbsorbed));
        Assert.Equal(new[] { 0, 18, 20, 15 }, Enumerable.Range(0, 4).Select(_s.TotalParticleDegraded));
        Assert.Equal(new[] { 0, 18, 20, 15 }, Enumerable.Range(0, 4).Select(_s.TotalParticleEliminated));
    }

    [Fact]
    public void InstantCountsAreDifferencesOnlyAbsorbedAndDegradedClampedAtZero()
    {
        // Each instant count is total(t) minus total(t−1): 18 − 0, 20 − 18 = 2, 15 − 20 = −5. Only
        // absorbed and degraded raise the −5 to 0.
        Assert.Equal(new[] { 0, 18, 2, -5 }, Enumerable.Range(0, 4).Select(_s.InstantParticleReleased));
        Assert.Equal(new[] { 0, 18, 2, -5 }, Enumerable.Range(0, 4).Select(_s.InstantParticleEliminatedUrinary));
        Assert.Equal(new[] { 0, 18, 2, -5 }, Enumerable.Range(0, 4).Select(_s.InstantParticleEliminatedFecal));
        Assert.Equal(new[] { 0, 18, 2, 0 }, Enumerable.Range(0, 4).Select(_s.InstantParticleAbsorbed));
        Assert.Equal(new[] { 0, 18, 2, 0 }, Enumerable.Range(0, 4).Select(_s.InstantParticleDegraded));
    }
}
