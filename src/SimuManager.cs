/*
 * Keeps run-wide simulation state in a singleton that persists across scene loads. That state
 * covers the pharmacokinetic parameters, the elapsed and previous durations in minutes, the speed
 * multiplier, and the running quantities a view writes on each tick. Awake builds a table mapping
 * each (galenic form, drug) pair to a scenario object, and SetSessionObjective picks from it.
 * PauseSimu and ResumeSimu swap the multiplier with a saved copy, and ResetValues clears the clock
 * and counters between runs.
 */
using System;
using System.Collections.Generic;
using DevenirDuMedicament.Substance;
using UnityEngine;

public class SimuManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Awake runs; any later instance destroys its own GameObject.
    /// </summary>
    public static SimuManager Instance;
    
    /// <summary>
    /// Measured in minutes and compared with curDuration by SimuHasEnded; SimuView.InitializeSimu
    /// overwrites this default for each scenario.
    /// </summary>
    public float maxDuration = 840f;
    public int doseMg;
    public float halfLifeAbs;
    public float halfLifeEli;
    public float libSpeed;
    public float cInit;
    public float cAbsInit;
    public float kidneyEliminationRatio;
    public float hepaticEliminnationRatio;
    public bool isSimuPaused;
    public float timeMultiplier = 1f;
    /// <summary>
    /// Whole minutes of simulated time; prevDuration keeps the minute at which the graph last
    /// gained points.
    /// </summary>
    public float curDuration;
    public float prevDuration;
    public int liberatedQuantity;
    public int absordebQuantity;
    public int degradedQuantity;
    public int eliminatedByKidneyQuantity;
    public int eliminatedHepaticQuantity;
    public bool isInPreSimulation;

    public const float Ln2 = 0.69314718055994530941723212145818f; // Constant for calcs
    
    public EntryType entryType;
    public bool showPopupDuringAnimation;

    public Objective curObjective { get; private set; }
    
    public Objective userMainBoardParams;

    public GalenicScenario currentScenario;

    private float _prevTimeMultiplier;

    public List<Particle> TwoDParticleList;
    public List<Particle> ThreeDParticleList;

    private Dictionary<ValueTuple<GalenicForm, DrugType>, GalenicScenario> _scenarios;
    private void Awake()
    {
        // The table is filled before the singleton check, so a duplicate instance also builds one
        // just before it is destroyed.
        _scenarios = new Dictionary<(GalenicForm, DrugType), GalenicScenario>();

        _scenarios.Add((GalenicForm.Tablet, DrugType.Patarémacol), new ParacetamolTabletScenario());
        _scenarios.Add((GalenicForm.Intravenous_Injection, DrugType.Patarémacol), new ParacetamolInjectionScenario());
        _scenarios.Add((GalenicForm.Suppository, DrugType.Patarémacol), new ParacetamolSuppositoryScenario());
        _scenarios.Add((GalenicForm.Gastro_Resistant_Tablet, DrugType.Patarémacol), new ParacetamolGastroResistantCapsuleScenario());
        
        _scenarios.Add((GalenicForm.Tablet, DrugType.Phormine), new MorphineTabletScenario());
        _scenarios.Add((GalenicForm.Intravenous_Injection, DrugType.Phormine), new MorphineInjectionScenario());
        _scenarios.Add((GalenicForm.Suppository, DrugType.Phormine), new MorphineSuppositoryScenario());
        _scenarios.Add((GalenicForm.Gastro_Resistant_Tablet, DrugType.Phormine), new MorphineGastroResistantCapsuleScenario());
        
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PauseSimu()
    {
        isSimuPaused = true;
        // The current speed is saved so ResumeSimu can restore it; a second PauseSimu before
        // resuming saves 0 in its place.
        _prevTimeMultiplier = timeMultiplier;
        timeMultiplier = 0f;
    }

    public void ResumeSimu()
    {
        isSimuPaused = false;
        // If no PauseSimu has run yet, the saved speed is still its default of 0, so resuming
        // leaves time stopped.
        timeMultiplier = _prevTimeMultiplier;
    }

    public void SetSpeed(float speed)
    {
        timeMultiplier = speed;
    }

    public void SetSessionObjective(Objective objective)
    {
        Debug.Log("Set objective : " + objective.galenicForm.ToString());
        // The indexer throws KeyNotFoundException for a form and drug pair that Awake did not add.
        currentScenario = _scenarios[(objective.galenicForm, objective.drugType)];
        curObjective = objective;
    }

    public bool SimuHasEnded()
    {
        return curDuration >= maxDuration;
    }

    public void ResetValues()
    {
        // Speed drops to 0, so time stays still until SetSpeed or ResumeSimu supplies a non-zero
        // multiplier.
        timeMultiplier = 0f;
        curDuration = 0f;
        prevDuration = 0f;
        liberatedQuantity = 0;
        absordebQuantity = 0;
        degradedQuantity = 0;
        eliminatedByKidneyQuantity = 0;
        eliminatedHepaticQuantity = 0;
        isInPreSimulation = false;
    }

    public void QuitApp()
    {
        Application.Quit();
    }
}
