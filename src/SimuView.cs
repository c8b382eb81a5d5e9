/*
 * Runs the simulation screen. OnEnable resets local state and selects the scenario for the user's
 * drug and form pair in SimuManager. It then passes that pair's parameters to InitializeSimu,
 * which subscribes UpdateCurvesAndSliders to _simu. Each frame, Update advances a timer scaled by
 * SimuManager.timeMultiplier and stores it as whole minutes in curDuration, then invokes _simu.
 * The scenario's released, absorbed, degraded and eliminated percentages then feed the sliders,
 * the texts, the running scores kept in SimuManager, and four polylines drawn inside _graphArea.
 * Once curDuration reaches maxDuration, the pre-conclusion popup is activated instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevenirDuMedicament.Substance;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimuView : MonoBehaviour
{
    [Header("Sliders")] 
    [SerializeField] private Image _galenicFormIcon;
    [SerializeField] private TextMeshProUGUI _drugName;
    [SerializeField] private TextMeshProUGUI _drugQuantity;
    [SerializeField] private TextMeshProUGUI _timerText;
    [SerializeField] private TextMeshProUGUI _liberatedValue;
    [SerializeField] private Slider _liberatedSlider;
    [SerializeField] private TextMeshProUGUI _absordedValue;
    [SerializeField] private Slider _absorderSlider;
    [SerializeField] private TextMeshProUGUI _absorbedMaxValue;
    [SerializeField] private TextMeshProUGUI _degradedValue;
    [SerializeField] private Slider _degradedSlider;
    [SerializeField] private TextMeshProUGUI _degradedMaxValue;
    [SerializeField] private TextMeshProUGUI _eliminatedValue;
    [SerializeField] private Slider _eliminatedSlider;
    
    [Header("Graph")]
    [SerializeField] private Polyline _liberatedLine;
    [SerializeField] private Polyline _absorbedLine;
    [SerializeField] private Polyline _degradedLine;
    [SerializeField] private Polyline _eliminatedLine;
    
    [SerializeField] private TextMeshProUGUI _mgMiddleDoseText;
    [SerializeField] private TextMeshProUGUI _mgMaxDoseText;
    
    [SerializeField] private RectTransform _graphArea;

    [Header("PreConclusionPopup")] 
    [SerializeField] private GameObject _preConclusion;
    
    private float _timer;

    /// <summary>
    /// Multicast tick callback. InitializeSimu adds UpdateCurvesAndSliders and OnDisable removes it
    /// once, and Update skips the tick while this is null.
    /// </summary>
    public Action _simu;
    public Action _preSimu;

    private SimuManager _simuManager;

    private const int TimeSinceGRStart = 110;

    private bool _isSliderDisplayed = true;

    // value to multiply the delta value with in order to get the maximum lenght if the line.
    private float _xOffset;
    /// <summary>
    /// Height of the graph area in local units, measured in PreComputeGraphicArea; _xRatio is the x
    /// position of the newest point.
    /// </summary>
    private float _yOffset;
    private float _xRatio;

    /// <summary>
    /// Latest computed amounts: liberation and elimination as percentages, absorption and
    /// degradation as milligrams of doseMg.
    /// </summary>
    private float _floatingLibValue;
    private float _floatingAbsValue;
    private float _floatingDegValue;
    private float _floatingEliValue;

    private void OnEnable()
    {
        // Dash anchors restart at the origin so the dashed curves begin fresh on each enable.
        _startDashDegraded = Vector3.zero;
        _startDashEliminated = Vector3.zero;
        
        // This local table mirrors the one in SimuManager; the lookup below throws if the user's
        // pair is missing from it.
        Dictionary<(GalenicForm, DrugType), GalenicScenario> scenarios = new Dictionary<(GalenicForm, DrugType), GalenicScenario>();

        scenarios.Add((GalenicForm.Tablet, DrugType.Patarémacol), new ParacetamolTabletScenario());
        scenarios.Add((GalenicForm.Intravenous_Injection, DrugType.Patarémacol), new ParacetamolInjectionScenario());
        scenarios.Add((GalenicForm.Suppository, DrugType.Patarémacol), new ParacetamolSuppositoryScenario());
        scenarios.Add((GalenicForm.Gastro_Resistant_Tablet, DrugType.Patarémacol), new ParacetamolGastroResistantCapsuleScenario());
        
        scenarios.Add((GalenicForm.Tablet, DrugType.Phormine), new MorphineTabletScenario());
        scenarios.Add((GalenicForm.Intravenous_Injection, DrugType.Phormine), new MorphineInjectionScenario());
        scenarios.Add((GalenicForm.Suppository, DrugType.Phormine), new MorphineSuppositoryScenario());
        scenarios.Add((GalenicForm.Gastro_Resistant_Tablet, DrugType.Phormine), new MorphineGastroResistantCapsuleScenario());
        
        _simuManager = SimuManager.Instance;
        _timer = 0f;
        
        _floatingLibValue = 0f;
        _floatingAbsValue = 0f;
        _floatingDegValue = 0f;
        _floatingEliValue = 0f;
        
        
        // _simuManager must already be assigned here, because UpdateSlidersAndText reads its
        // isInPreSimulation flag.
        UpdateSlidersAndText(0f, "0", 0f, "0", 0f, "0", 0f, "0");
        
        // Must run before any graph point is added, since it sets the width, height and dash sizes
        // used by UpdateGraphics.
        PreComputeGraphicArea();

        _simuManager.currentScenario = scenarios[
            (_simuManager.userMainBoardParams.galenicForm, _simuManager.userMainBoardParams.drugType)];
        
        
        // Arguments are, in order: absorption half-life, elimination half-life, liberation speed,
        // cInit, cAbsInit, maxDuration in minutes, and the kidney and hepatic ratios. A pair that
        // matches no case skips InitializeSimu, leaving _simu without a handler, so Update never
        // ticks.
        if (_simuManager.userMainBoardParams.drugType == DrugType.Patarémacol)
        {
            switch (_simuManager.userMainBoardParams.galenicForm)
            {
                case GalenicForm.Gastro_Resistant_Tablet:
                    InitializeSimu(70, 180, 20, 100, 100, 952, 0.9f, 0.1f);
                    break;
                case GalenicForm.Intravenous_Injection:
                    InitializeSimu(120, 0, 0, 0, 0, 840, 0.9f, 0.1f);
                    break;
                case GalenicForm.Suppository:
                    InitializeSimu(120, 260, 40, 100, 100, 995, 0.9f, 0.1f);
                    break;
                case GalenicForm.Tablet:
                    InitializeSimu(70, 150, 20, 100, 100, 998, 0.9f, 0.1f);
                    break;
            }
        }
        else if (_simuManager.userMainBoardParams.drugType == DrugType.Phormine)
        {
            switch (_simuManager.userMainBoardParams.galenicForm)
            {
                case GalenicForm.Gastro_Resistant_Tablet:
                    InitializeSimu(50, 240, 20, 100, 100, 950, 0.9f, 0.1f);
                    break;
                case GalenicForm.Intravenous_Injection:
                    InitializeSimu(240, 0, 0, 0, 0, 1439, 0.95f, 0.05f);
                    break;
                case GalenicForm.Suppository:
                    InitializeSimu(230, 350, 40, 100, 100, 1439, 0.9f, 0.1f);
                    break;
                case GalenicForm.Tablet:
                    InitializeSimu(50, 240, 20, 100, 100, 840, 0.9f, 0.1f);
                    break;
            }
        }

        _drugName.SetText(Objective.GetDrugTypeName(SimuManager.Instance.userMainBoardParams.drugType));
        _drugQuantity.SetText(
            $"{SimuManager.Instance.userMainBoardParams.dosePA} mg ({GalenicFormNameFromEnum.GetNameFromEnum(SimuManager.Instance.userMainBoardParams.galenicForm)})");
        
        // These labels use SimuManager.doseMg, while the drug quantity text above uses dosePA from
        // the user's parameters.
        _absorbedMaxValue?.SetText(_simuManager.doseMg.ToString() + "mg");
        _degradedMaxValue?.SetText(_simuManager.doseMg.ToString() + "mg");

        if (_galenicFormIcon != null)
        {
            _galenicFormIcon.sprite = FindObjectOfType<GalenicFormIconUtils>()
                .GetGalenicFormIcon(SimuManager.Instance.userMainBoardParams.galenicForm);
        }
        
        // Integer division: a dosePA of 75 labels the middle of the axis "37".
        _mgMiddleDoseText?.SetText((_simuManager.userMainBoardParams.dosePA / 2).ToString());
        _mgMaxDoseText?.SetText(_simuManager.userMainBoardParams.dosePA.ToString());
    }

    private void OnDisable()
    {
        // Removes the handler added by InitializeSimu, so a later OnEnable does not leave two
        // subscriptions running each frame.
        _simu -= UpdateCurvesAndSliders;
    }

    public void InitializeSimu(float halfLifeAbs, float halfLifeEli, float libSpeed, float cInit, float cAbsInit,
        float maxDuration, float kidneyEliminationRatio, float hepaticEliminationRatio)
    {
        // Each call adds another subscription; calling it twice without OnDisable would run
        // UpdateCurvesAndSliders twice per tick.
        _simu += UpdateCurvesAndSliders;

        _simuManager.halfLifeAbs = halfLifeAbs;
        _simuManager.halfLifeEli = halfLifeEli;
        _simuManager.libSpeed = libSpeed;
        _simuManager.cInit = cInit;
        _simuManager.cAbsInit = cAbsInit;
        _simuManager.maxDuration = maxDuration;
        _simuManager.kidneyEliminationRatio = kidneyEliminationRatio;
        _simuManager.hepaticEliminnationRatio = hepaticEliminationRatio;
        
        // Only the local timer restarts here. SimuManager.curDuration keeps its old value until
        // the next tick, so a finished run left at maxDuration sends Update straight to the end
        // screen.
        _timer = 0;
    }

    private void IncrementSimuTime()
    {
        // Scaled seconds act as simulated seconds: at a multiplier of 60, one real second advances
        // one simulated minute.
        _timer += Time.deltaTime * _simuManager.timeMultiplier;
        // Truncates to whole minutes: a timer of 125.7 seconds gives 2.095 minutes, which is
        // stored as 2.
        _simuManager.curDuration = (int)TimeSpan.FromSeconds(_timer).TotalMinutes;
        
        // The hh field covers 0 to 23 hours; the largest maxDuration set here, 1439 minutes, shows
        // as 23:59:00. The colons are then padded to read "23 : 59 : 00".
        string textTimer = TimeSpan.FromSeconds(_timer).ToString(@"hh\:mm\:ss");
        textTimer = textTimer.Replace(":", " : ");
        _timerText.text = textTimer;
    }

    // Update percentage and new point in graph 
    private void UpdateCurvesAndSliders()
    {
        // The sliders query the scenario with true, while UpdateGraphics queries it with false.
        float percentageLiberated = _simuManager.currentScenario.TotalPercentageReleased(_simuManager.curDuration, true);
        float libValue = percentageLiberated / 100;

        string libText = Mathf.RoundToInt(percentageLiberated).ToString() ;
        
        float percentageAbsorbed = _simuManager.currentScenario.TotalPercentageAbsorbed(_simuManager.curDuration, true);
        float absValue = percentageAbsorbed / 100;

        // Absorbed milligrams are floored, so 37.4% of 500 mg shows 187. Degraded milligrams below
        // are rounded instead.
        string absText = ((int)Mathf.Floor(absValue * _simuManager.doseMg)).ToString();

        float percentageEliminated = _simuManager.currentScenario.TotalPercentageEliminated(_simuManager.curDuration, true);
        float eliValue = percentageEliminated / 100;

        string eliText = Mathf.RoundToInt(percentageEliminated).ToString();

        float percentageDegraded = _simuManager.currentScenario.TotalPercentageDegraded(_simuManager.curDuration, true);
        float degValue = percentageDegraded / 100;
        
        string degText = Mathf.RoundToInt(degValue * _simuManager.doseMg).ToString();

        #region RunningScore store

        _simuManager.liberatedQuantity = Mathf.RoundToInt(percentageLiberated);
        _simuManager.absordebQuantity = Mathf.RoundToInt(percentageAbsorbed);
        _simuManager.degradedQuantity = Mathf.RoundToInt(percentageDegraded);
        // Elimination is split by the scenario ratios: 80% eliminated with ratios 0.9 and 0.1
        // stores 72 for the kidney and 8 for hepatic.
        _simuManager.eliminatedByKidneyQuantity = Mathf.RoundToInt(percentageEliminated * _simuManager.kidneyEliminationRatio);
        _simuManager.eliminatedHepaticQuantity = Mathf.RoundToInt(percentageEliminated * _simuManager.hepaticEliminnationRatio);

        #endregion 
        
        _floatingLibValue = percentageLiberated;
        _floatingAbsValue = absValue * _simuManager.doseMg;
        _floatingDegValue = degValue * _simuManager.doseMg;
        _floatingEliValue = percentageEliminated;
        
        // update sliders value / text
        UpdateSlidersAndText(libValue, libText, absValue, absText, eliValue, eliText, degValue, degText);
        
        // update graph
        UpdateGraphics();
    }

    /// <summary>
    /// GetLocalCorners returns bottom-left, top-left, top-right, bottom-right, so corners 0 to 3
    /// give the width and corners 0 to 1 give the height. With a width of 600 and 15 dashes,
    /// dashLength is 20 and distanceBetweenDash is 20.
    /// </summary>
    private void PreComputeGraphicArea()
    {
        Vector3[] corners = new Vector3[4];
        _graphArea.GetLocalCorners(corners);
        _xOffset = Vector3.Distance(corners[0], corners[3]);
        _yOffset = Vector3.Distance(corners[0], corners[1]);

        dashLength = _xOffset / dashNumber / 2;
        distanceBetweenDash = (_xOffset / dashNumber) - dashLength;
    }
    
    // Update the slider with the correct value and also the text
    private void UpdateSlidersAndText(float libValue, string libText, float absValue, string absText, float eliValue,
        string eliText, float degValue, string degText)
    {
        // During pre-simulation no slider or text is touched.
        if (!_simuManager.isInPreSimulation)
        {
            // On the tick where curDuration lands exactly on maxDuration, elimination is forced to
            // 100, which pins the slider at its maximum because Slider clamps its value. The text
            // still shows eliText.
            if (_simuManager.curDuration == _simuManager.maxDuration)
            {
                eliValue = 100;
            }

            _liberatedValue.text = $"{libText} % du PA libéré";
            _liberatedSlider.value = libValue;
            _absordedValue.text = $"{absText} mg du PA distribué dans la circulation";
            _absorderSlider.value = absValue;
            _eliminatedValue.text = $"{eliText} % du PA éliminé";
            _eliminatedSlider.value = eliValue;
            _degradedValue.text = $"{degText} mg du PA dégradé";
            _degradedSlider.value = degValue;
        }
    }

    /// <summary>
    /// Skips any point within tolerance of the last point, which keeps the polyline from growing by
    /// a point on every tick.
    /// </summary>
    private void AddGraphPoint(Polyline polyLine, Vector3 point, float tolerance = 5f, bool dash = false)
    {
        if (polyLine.Count == 0 || (Vector3.Distance(point, polyLine.points.Last().point) > tolerance))
        {
            polyLine.AddPoint(point);
        }
    }
    
    /// <summary>
    /// Adds the point with a fully transparent colour, which draws a gap in the line.
    /// </summary>
    private void AddInvisibleGraphPoint(Polyline polyLine, Vector3 point, float tolerance = 3f)
    {
        if (polyLine.Count == 0 || (Vector3.Distance(point, polyLine.points.Last().point) > tolerance))
        {
            polyLine.AddPoint(point, new Color(0,0,0,0));
        }
    }

    /// <summary>
    /// Returns the dash anchor to use next. With dashLength 20, a point under 18 from the anchor is
    /// drawn visible and one from 18 up to 40 is drawn invisible. One from 40 to 60 is drawn
    /// visible and becomes the new anchor, and one beyond 60 adds nothing and keeps the anchor.
    /// </summary>
    private Vector3 AddDashedPoint(Polyline polyLine, Vector3 point, Vector3 startDash, float dashLength = 15f, float tolerance = 5f)
    {
        float distance = Vector3.Distance(startDash, point);
        if (distance > (dashLength * 3f))
        {
            return startDash;
        }
        else if (distance < dashLength * 0.9f)
        {
            AddGraphPoint(polyLine, point, tolerance);
        }
        else if (distance >= dashLength * 0.9f && distance < dashLength * 2f)
        {
            AddInvisibleGraphPoint(polyLine, point, tolerance);
        }
        else
        {
            AddGraphPoint(polyLine, point, tolerance);
            return point;
        }

        return startDash;
    }

    /// <summary>
    /// PreComputeGraphicArea splits the graph width into this many dash-plus-gap segments.
    /// </summary>
    private int dashNumber = 15; // number of dash wanted
    private Vector3 _startDashEliminated = Vector3.zero;
    private Vector3 _startDashDegraded = Vector3.zero;

    // Based on their distance to base value, one can calculate the distance to their expected points.
    private float distanceBetweenDash;
    private float dashLength;

    private void UpdateGraphics()
    {
        // These are the false-flag values from the scenario, separate from the ones the sliders
        // use.
        float percentageLiberated =_simuManager.currentScenario.TotalPercentageReleased(_simuManager.curDuration, false);
        
        float percentageAbsorbed =_simuManager.currentScenario.TotalPercentageAbsorbed(_simuManager.curDuration, false);
        float absValue = percentageAbsorbed / 100 * _simuManager.doseMg;

        float percentageDegraded = _simuManager.currentScenario.TotalPercentageDegraded(_simuManager.curDuration, false);
        float degValue = percentageDegraded / 100 * _simuManager.doseMg;

        float percentageEliminated = _simuManager.currentScenario.TotalPercentageEliminated(_simuManager.curDuration, false);

        // curDuration only changes by whole minutes, so each simulated minute adds at most one set
        // of points.
        if (_simuManager.curDuration - _simuManager.prevDuration > 0f)
        {
            //Update the graph point will a new one based on the current slider value 
            _xRatio = _xOffset / 100 * (_simuManager.curDuration / _simuManager.maxDuration * 100);
            
            AddGraphPoint(_liberatedLine, new Vector3(_xRatio, _yOffset / 100 * percentageLiberated), 5f);
            // Y is scaled by dosePA, not by doseMg: 250 mg absorbed with a dosePA of 500 on a
            // height of 300 gives 150.
            AddGraphPoint(_absorbedLine, new Vector3(_xRatio, _yOffset * (absValue / _simuManager.userMainBoardParams.dosePA)), 5f);
            // The returned anchor is stored so the dash pattern continues over later ticks.
            _startDashEliminated = AddDashedPoint(_eliminatedLine, new Vector3(_xRatio, _yOffset / 100 * percentageEliminated), 
                _startDashEliminated, dashLength, 3f);
            _startDashDegraded = AddDashedPoint(_degradedLine, new Vector3(_xRatio, _yOffset * (degValue / _simuManager.userMainBoardParams.dosePA)), 
                _startDashDegraded, dashLength, 3f);
            
            _simuManager.prevDuration = _simuManager.curDuration;
        }
    }

    private void Update()
    {
        // The time increment must come before the tick, which reads the curDuration it writes. The
        // curDuration > 0 guard means nothing is drawn during the first simulated minute.
        if (!_simuManager.isSimuPaused && !_simuManager.SimuHasEnded() && _simu != null)
        {
            IncrementSimuTime();
            if (_simuManager.curDuration > 0)
            {
                _simu();
            }
        }

        else if (_simuManager.SimuHasEnded())
        {
            OpenEndScreen();
        }
    }

    private void OpenEndScreen()
    {
        _preConclusion.SetActive(true);
    }

    /// <summary>
    /// Only stores the flag; no display is switched here.
    /// </summary>
    public void SwapBetweenSliderAndGraph(bool isSlider)
    {
        _isSliderDisplayed = isSlider;
    }
}
