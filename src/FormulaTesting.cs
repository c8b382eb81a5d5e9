/*
 * This debug harness builds eight galenic scenarios, spawns ParticleCount particle objects, runs
 * PrecomputeParticlesLife for one scenario, and then destroys those objects. Each GUI pass then
 * reads the time in minutes from the slider and lists, for every scenario, its released, absorbed,
 * degraded and eliminated percentages and particle counts. The scenarios are laid out in two rows
 * of four.
 */
using System.Collections.Generic;
using Substance = DevenirDuMedicament.Substance;
using UnityEngine;
using UnityEngine.UI;

public class FormulaTesting : MonoBehaviour
{
	[SerializeField]
	private Slider               _slider;


	[SerializeField]
	private GameObject _particlePrefab;

	/// <summary>
	/// The order sets the screen layout: indices 0–3 are paracetamol and fill the top row, and
	/// indices 4–7 are morphine and fill the bottom row.
	/// </summary>
	private List<(string title, Substance.GalenicScenario scenario)> _scenarios = new List<(string, Substance.GalenicScenario)>();


	/// <summary>
	/// The particle count comes from the scenario class constant, so it matches what the scenarios
	/// expect.
	/// </summary>
	private int _particleCount = Substance.GalenicScenario.ParticleCount;
	private List<Particle>       _particles = new List<Particle>();

	/// <summary>
	/// Each particle is a child of this object named Particle0, Particle1 and so on. The prefab
	/// must carry a Particle component.
	/// </summary>
	private void SpawnParticles()
	{
		for (int i = 0; i < _particleCount; i++)
		{
			Particle p = Instantiate(_particlePrefab, this.transform).GetComponent<Particle>();
			p.name = "Particle" + i;
			_particles.Add(p);
		}
	}
	
	
	private void Start()
	{
		_scenarios.Add(("Paracetamol tablet", new Substance.ParacetamolTabletScenario()));
		_scenarios.Add(("Paracetamol injection", new Substance.ParacetamolInjectionScenario()));
		_scenarios.Add(("Paracetamol suppository", new Substance.ParacetamolSuppositoryScenario()));
		_scenarios.Add(("Paracetamol GR capsule", new Substance.ParacetamolGastroResistantCapsuleScenario()));
		_scenarios.Add(("Morphine tablet", new Substance.MorphineTabletScenario()));
		_scenarios.Add(("Morphine injection", new Substance.MorphineInjectionScenario()));
		_scenarios.Add(("Morphine suppository", new Substance.MorphineSuppositoryScenario()));
		_scenarios.Add(("Morphine GR capsule", new Substance.MorphineGastroResistantCapsuleScenario()));

		SpawnParticles();
		// Index 2 is "Paracetamol suppository". It is the only scenario given
		// PrecomputeParticlesLife here, and the particle objects are destroyed right after.
		_scenarios[2].scenario.PrecomputeParticlesLife(_particles, 2000);
		foreach (var p in _particles)
		{
			Destroy(p.gameObject);
		}
	}


	#region GUI

	/// <summary>
	/// Column x is 100 + 400·i, so i = 2 gives x = 900. The top row sits at y = 50 and the bottom
	/// row at y = 550.
	/// </summary>
	private void OnGUI()
    {
	    for (int i = 0; i < 4; i++)
	    {
			DisplayScenario(i, new Vector2(100 + 400 * i, 50));
	    }
	    for (int i = 0; i < 4; i++)
	    {
			DisplayScenario(i + 4, new Vector2(100 + 400 * i, 550));
	    }
    }

    /// <summary>
    /// Labels are stacked 20 px apart in 400×20 rects. Percentage queries get the slider value as a
    /// float. Particle queries get it truncated to an int, so 12.7 becomes 12.
    /// </summary>
    private void DisplayScenario(int index, Vector2 position)
    {
	    Vector2 size = new Vector2(400, 20);
	    Substance.GalenicScenario scenario = _scenarios[index].scenario;
	    GUI.Label(new Rect(position + new Vector2(0, 0),   size), "Scenario : " + _scenarios[index].title);
	    GUI.Label(new Rect(position + new Vector2(0, 20),  size), "Time : " + _slider.value + " min");
	    
	    // Adds "!!!!!!" when absorbed plus degraded exceeds released. For example, released 40,
	    // absorbed 30 and degraded 15 gives 45 > 40, which is flagged.
	    if(scenario.TotalPercentageAbsorbed(_slider.value, true) + scenario.TotalPercentageDegraded(_slider.value, true) <= scenario.TotalPercentageReleased(_slider.value, true))
		    GUI.Label(new Rect(position + new Vector2(0, 40),  size), "Released : " + scenario.TotalPercentageReleased(_slider.value, true) + "%");
	    else
		    GUI.Label(new Rect(position + new Vector2(0, 40),  size), "Released : " + scenario.TotalPercentageReleased(_slider.value, true) + "% !!!!!!");

	    GUI.Label(new Rect(position + new Vector2(0, 60),  size), "Absorbed : " + scenario.TotalPercentageAbsorbed(_slider.value, true) + "%");
	    GUI.Label(new Rect(position + new Vector2(0, 80),  size), "Degraded : " + scenario.TotalPercentageDegraded(_slider.value, true) + "%");
	    GUI.Label(new Rect(position + new Vector2(0, 100), size), "Eliminated : " + scenario.TotalPercentageEliminated(_slider.value, true) + "%");
	    GUI.Label(new Rect(position + new Vector2(0, 120), size), "----------------------");
	    
	    GUI.Label(new Rect(position + new Vector2(0, 140), size), "Total particle released : " + scenario.TotalParticleReleased((int)_slider.value));
	    GUI.Label(new Rect(position + new Vector2(0, 160), size), "Instant particle released : " + scenario.InstantParticleReleased((int)_slider.value));
	    GUI.Label(new Rect(position + new Vector2(0, 180), size), "----------------------");
	    
	    GUI.Label(new Rect(position + new Vector2(0, 200), size), "Total particle absorbed : " + scenario.TotalParticleAbsorbed((int)_slider.value));
	    GUI.Label(new Rect(position + new Vector2(0, 220), size), "Instant particle absorbed : " + scenario.InstantParticleAbsorbed((int)_slider.value));
	    GUI.Label(new Rect(position + new Vector2(0, 240), size), "----------------------");

        GUI.Label(new Rect(position + new Vector2(0, 260), size), "Total particle degraded : " + scenario.TotalParticleDegraded((int)_slider.value));
        GUI.Label(new Rect(position + new Vector2(0, 280), size), "Instant particle degraded : " + scenario.InstantParticleDegraded((int)_slider.value));
        GUI.Label(new Rect(position + new Vector2(0, 300), size), "----------------------");

        GUI.Label(new Rect(position + new Vector2(0, 320), size), "Total particle eliminated : " + scenario.TotalParticleEliminated((int)_slider.value));
        GUI.Label(new Rect(position + new Vector2(0, 340), size), " ->urinary : " + scenario.TotalParticleEliminatedUrinary((int)_slider.value));
        GUI.Label(new Rect(position + new Vector2(0, 360), size), "   Instant particle eliminated urinary : " + scenario.InstantParticleEliminatedUrinary((int)_slider.value));
        GUI.Label(new Rect(position + new Vector2(0, 380), size), " ->fecal : " + scenario.TotalParticleEliminatedFecal((int)_slider.value));
        GUI.Label(new Rect(position + new Vector2(0, 400), size), "   Instant particle eliminated fecal : " + scenario.InstantParticleEliminatedFecal((int)_slider.value));
        
    }

    #endregion
}
