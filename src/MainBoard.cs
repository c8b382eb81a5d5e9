/*
 * Drives the board where the user picks a drug, a galenic form and a dose with a slider, and
 * writes each choice into the shared SimuManager.userMainBoardParams. Every slider move runs
 * GetDose, which turns the slider value into milligrams and refreshes the dose and concentration
 * texts. It then rechecks whether the start button may be pressed and whether the over-threshold
 * alert shows. Drug changes also rerun GetDose, because the mg factor depends on the drug.
 * AdministerToPatient either opens the alert popup or hides this board and opens the next screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Gère l'entrée de la dose dans un tableau.
/// </summary>
public class MainBoard : MonoBehaviour
{
    /******************************************************************************************************************/
    // VARIABLES //
    /******************************************************************************************************************/

    [Header("Prefabs")]
    [SerializeField] 
    private GameObject[] _objectivesDescription;
    
    /// <summary>
    /// The threshold is compared against this slider's raw value, not against the mg dose.
    /// </summary>
    [SerializeField] 
    private Slider _doseSlider;

    [SerializeField] 
    private TextMeshProUGUI _doseText;
    
    [SerializeField] 
    private TextMeshProUGUI _massicConcentration;
    
    [SerializeField] private Color _doseTextBaseColor;

    [SerializeField] 
    private Button _startButton;

    [SerializeField] 
    private GameObject _alertButton;
    
    [SerializeField]
    private GameObject _screenToOpen;

    [SerializeField] 
    private GameObject _alertPopup;

    /// <summary>
    /// Slider-to-mg multipliers: a slider at 7 gives 700 mg for Patarémacol and 70 mg for any other
    /// drug.
    /// </summary>
    private int _pataremacolDoseFactor = 100;
    private int _phormineDoseFactor = 10;
    
    private SimuManager _simuManager;

    private bool _hasSelectDrug;
    private bool _hasSelectGalenicForm;
    private bool _hasSelectDose;

    /// <summary>
    /// Compared with the raw slider value, so it is the same for both drugs: a slider at 11 raises
    /// the alert whether that means 1100 mg or 110 mg.
    /// </summary>
    private const int _baseDoseThreshold = 10;
    
    /******************************************************************************************************************/
    // MONOBEHAVIOUR METHODS //
    /******************************************************************************************************************/
    private void OnEnable()
    {
        // Cached first because GetDose, reached through UpdateDoseText below, reads _simuManager.
        _simuManager = SimuManager.Instance;
        ShowObjectiveDescription();
        Subscribe();
        // The button starts disabled, and the GetDose run below enables it again only if every
        // selection is already set.
        StartButtonState(false);
        UpdateDoseText();
    }

    private void OnDisable()
    {
        UnSubscribe();        
    }

    private void Subscribe()
    {
        // Added on each enable and removed on each disable, so the listener is not registered
        // twice.
        _doseSlider?.onValueChanged.AddListener(OnDoseChanged);
    }
    
    /// <summary>
    /// Removes the same listener that Subscribe added, so a hidden board no longer hears the slider.
    /// </summary>
    private void UnSubscribe()
    {
        _doseSlider?.onValueChanged.RemoveListener(OnDoseChanged);
    }

    private void OnDoseChanged(float value)
    {
        GetDose();
    }
    
    /******************************************************************************************************************/
    // MAIN METHODS
    /******************************************************************************************************************/
    private void ShowObjectiveDescription()
    {
        // Only the entry whose position equals the current objective's index stays active, and an
        // index outside the array hides them all.
        int index = SimuManager.Instance.curObjective.index;
        if (_objectivesDescription.Length > 0)
        {
            for (int i = 0; i < _objectivesDescription.Length; i++)
            {
                if (i != index)
                {
                    _objectivesDescription[i]?.gameObject.SetActive(false);
                }
                else
                {
                    _objectivesDescription[i]?.gameObject.SetActive(true);
                }
            }
        }
    }
    
    public void SelectDrug_Domipral()
    {
        OnSelectDrug(DrugType.Patarémacol);

    }

    public void SelectDrug_Kepofrotene()
    {
        OnSelectDrug(DrugType.Phormine);
    }

    private void OnSelectDrug(DrugType type)
    {
        // Recomputing the dose matters here: with the slider at 5, the dose jumps from 50 mg to
        // 500 mg when switching to Patarémacol.
        _simuManager.userMainBoardParams.drugType = type;
        _hasSelectDrug = true;
        UpdateDoseText();
    }
    
    public void SelectGalenicForm_Gastro_Resistant_Tablet()
    {
        OnSelectGalenicForm(GalenicForm.Gastro_Resistant_Tablet);
    }

    public void SelectGalenicForm_Intravenous_Injection()
    {
        OnSelectGalenicForm(GalenicForm.Intravenous_Injection);
    }

    public void SelectGalenicForm_Suppository()
    {
        OnSelectGalenicForm(GalenicForm.Suppository);
    }

    public void SelectGalenicForm_Tablet()
    {
        OnSelectGalenicForm(GalenicForm.Tablet);
    }

    private void OnSelectGalenicForm(GalenicForm galenicForm)
    {
        _simuManager.userMainBoardParams.galenicForm = galenicForm;
        _hasSelectGalenicForm = true;
        // Unlike drug selection, this does not recompute the dose; it only rechecks whether the
        // start button can be enabled.
        CheckParams();
    }

    private void GetDose()
    {
        // Si gépamol (Patarémacol) alors _doseSlider.value * 100
        // Si cavamieu (Phormine) alors _doseSlider.value * 10
        _simuManager.doseMg = (int)(_doseSlider?.value *
                                    (_simuManager.userMainBoardParams.drugType == DrugType.Patarémacol
                                        ? _pataremacolDoseFactor
                                        : _phormineDoseFactor));
        // The same mg value goes into the shared params as dosePA, which the resume screen reads.
        _simuManager.userMainBoardParams.dosePA = _simuManager.doseMg;

        _doseText?.SetText($"{_simuManager.doseMg}mg");

        // The mg dose divided by 6 is shown with no decimals, so 600 mg reads as 100 mg/L.
        _massicConcentration?.SetText($"{(_simuManager.doseMg / 6).ToString("F0")} mg/L");

        // A slider at zero counts as no dose chosen.
        _hasSelectDose = _doseSlider?.value > 0;
        CheckParams();
        CheckDoseThreshold();
    }
    
    private void UpdateDoseText()
    {
        GetDose();
    }
    
    private void CheckParams()
    {
        // The doseMg check also catches a slider above zero whose mg product truncates to 0, such
        // as 0.05 × 10.
        if (_hasSelectDrug && _hasSelectGalenicForm &&  _hasSelectDose && _simuManager.doseMg > 0)
        {
            StartButtonState(true);
        }
        else
        {
            StartButtonState(false);
        }
    }

    private void StartButtonState(bool isInteractable)
    {
        // Skips a missing button and writes only when the state actually changes.
        if (_startButton && _startButton.interactable != isInteractable)
        {
            _startButton.interactable = isInteractable;
        }
    }

    private void CheckDoseThreshold()
    {
        // Runs on every dose change, so the normal visuals return as soon as the slider goes back
        // to 10 or below.
        if (IsDoseThresholdOverwhelmed())
        {
            ShowAlert();
        }
        else
        {
            HideAlert();
        }
    }

    private bool IsDoseThresholdOverwhelmed()
    {
        return _doseSlider?.value > _baseDoseThreshold;
    }

    private void ShowAlert()
    {
        //Update Slider color
        if (_doseSlider)
        {
            _doseSlider.fillRect.gameObject.GetComponent<Image>().color
                = Color.red;
            _doseSlider.handleRect.gameObject.GetComponent<Image>().color
                = Color.red;
        }

        //Update dose text color
        if (_doseText)
        {
            _doseText.color = Color.red;
        }
            
        //Update Button visual
        if (_startButton)
        {
            // The Animator is turned off before the red tint is applied, and HideAlert turns it
            // back on.
            _startButton.GetComponent<Animator>().enabled = false;
            _startButton.GetComponent<Image>().color = Color.red;
            _startButton.GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
        }

        _alertButton?.SetActive(true);
        
    }
    
    

    private void HideAlert()
    {
        //Update Slider color
        if (_doseSlider)
        {
            _startButton.GetComponent<Animator>().enabled = true;
            _doseSlider.fillRect.gameObject.GetComponent<Image>().color
                = Color.white;
            _doseSlider.handleRect.gameObject.GetComponent<Image>().color
                = Color.white;
        }

        //Update dose text color
        if (_doseText)
        {
            // Restores the base color set in the inspector rather than a fixed one.
            _doseText.color = _doseTextBaseColor;
        }
            
        //Update Button visual
        if (_startButton)
        {
            _startButton.GetComponent<Image>().color = Color.white;
            _startButton.GetComponentInChildren<TextMeshProUGUI>().color = _doseTextBaseColor;
        }
        
        _alertButton?.SetActive(false);
    }

    public void AdministerToPatient()
    {
        // An over-threshold dose never reaches Administer: the popup opens and this board stays on
        // screen.
        if (IsDoseThresholdOverwhelmed())
        {
            OpenAlertPopup();
            return;
        }
        Administer();
    }

    private void OpenAlertPopup()
    {
        _alertPopup?.SetActive(true);
    }
    
    private void Administer()
    {
        gameObject?.SetActive(false);
        _screenToOpen?.SetActive(true);
        // Animation popups are enabled for every entry type except Class.
        SimuManager.Instance.showPopupDuringAnimation =
            SimuManager.Instance.entryType != EntryType.Class;
    }
    
    public void ResetDatas()
    {
        // Only the flags are cleared; the choices already written to SimuManager stay as they are.
        _hasSelectDrug = false;
        _hasSelectGalenicForm = false;
        _hasSelectDose = false;
    }
}
