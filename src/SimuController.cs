/*
 * Runs the drug animation screen. On enable it shows the description for the current objective,
 * picks the 2D and 3D particle initializers for the user's drug and galenic form, activates them,
 * and, if SimuManager allows, starts that form's timed popups. The view methods then switch
 * between the organ view, which shows 3D particles, and the compartmental view, which shows 2D
 * ones. _is3DActive records which view is showing so the particle filters act on the visible set,
 * and disabling turns both initializers off.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class SimuController : MonoBehaviour
{
    /// <summary>
    /// Indexed by objective index. Only the entry at curObjective.index is left active.
    /// </summary>
    [SerializeField] private GameObject[] objectivesDescription;
    /// <summary>
    /// Entries by form: 0 tablet, 1 gastro-resistant tablet, 2 intravenous injection, 3
    /// suppository. This order differs from the path arrays.
    /// </summary>
    [SerializeField] PopupWithTimeCodeController[] _popupWithTimeCodeControllersPata;
    [SerializeField] PopupWithTimeCodeController[] _popupWithTimeCodeControllersPhor;
    [SerializeField] private GameObject _warningQuitPopup;
    [SerializeField] private GameObject _organView;
    [SerializeField] private GameObject compartimentalView;
    [SerializeField] private MeshRenderer _bloodVesselsContainer;

    /// <summary>
    /// Entries by form: 0 intravenous injection, 1 tablet, 2 gastro-resistant tablet, 3
    /// suppository.
    /// </summary>
    [SerializeField] private InitPathPair[] _initPathsPataremacol;
    [SerializeField] private InitPathPair[] _initPathsPhormine;
   
    private ParticleInitializer _2DInitializer;
    private ParticleInitializer _3dInitializer;

    /// <summary>
    /// True while the organ view with its 3D particles is shown. It starts true and is set by the
    /// two view methods.
    /// </summary>
    private bool _is3DActive = true;
    
    private void OnEnable()
    {
        Initialize();
    }

    private void OnDisable()
    {
        // Turned off here so the next OnEnable only activates the pair it selects.
        _2DInitializer.gameObject.SetActive(false);
        _3dInitializer.gameObject.SetActive(false);
    }

    public void Initialize()
    {
        ShowObjectiveDescription();
        SelectInitializer();
        ActiveControllerDependingOnGalenicForm();
    }

    private void ActiveControllerDependingOnGalenicForm()
    {
        // Popups start only when showPopupDuringAnimation is set, and forms outside the four cases
        // start none.
        if (SimuManager.Instance.showPopupDuringAnimation)
        {
            // Any drug other than Patarémacol uses the Phormine arrays.
            if (SimuManager.Instance.userMainBoardParams.drugType == DrugType.Patarémacol)
            {
                switch (SimuManager.Instance.userMainBoardParams.galenicForm)
                {
                    case GalenicForm.Tablet:
                        _popupWithTimeCodeControllersPata[0].StartShowPopups();
                        break;
                    case GalenicForm.Gastro_Resistant_Tablet:
                        _popupWithTimeCodeControllersPata[1].StartShowPopups();
                        break;
                    case GalenicForm.Intravenous_Injection:
                        _popupWithTimeCodeControllersPata[2].StartShowPopups();
                        break;
                    case GalenicForm.Suppository:
                        _popupWithTimeCodeControllersPata[3].StartShowPopups();
                        break;
                }
            }
            else
            {
                switch (SimuManager.Instance.userMainBoardParams.galenicForm)
                {
                    case GalenicForm.Tablet:
                        _popupWithTimeCodeControllersPhor[0].StartShowPopups();
                        break;
                    case GalenicForm.Gastro_Resistant_Tablet:
                        _popupWithTimeCodeControllersPhor[1].StartShowPopups();
                        break;
                    case GalenicForm.Intravenous_Injection:
                        _popupWithTimeCodeControllersPhor[2].StartShowPopups();
                        break;
                    case GalenicForm.Suppository:
                        _popupWithTimeCodeControllersPhor[3].StartShowPopups();
                        break;
                }
            }
        }
    }

    private void SelectInitializer()
    {
        // Any drug other than Patarémacol uses the Phormine paths.
        if (SimuManager.Instance.userMainBoardParams.drugType == DrugType.Patarémacol)
        {
            // Only these four forms assign a pair. The activations after the switches dereference
            // both fields, so they must hold a pair by then.
            switch (SimuManager.Instance.userMainBoardParams.galenicForm)
            {
                case GalenicForm.Intravenous_Injection:
                        _2DInitializer = _initPathsPataremacol[0].TwoDInit;
                        _3dInitializer = _initPathsPataremacol[0].ThreeDInitOldModel;
                        break;
                case GalenicForm.Tablet:
                        _2DInitializer = _initPathsPataremacol[1].TwoDInit;
                        _3dInitializer = _initPathsPataremacol[1].ThreeDInitOldModel;
                    break;
                case GalenicForm.Gastro_Resistant_Tablet:
                    _2DInitializer = _initPathsPataremacol[2].TwoDInit;
                    _3dInitializer = _initPathsPataremacol[2].ThreeDInitOldModel;
                    break;
                case GalenicForm.Suppository:
                    _2DInitializer = _initPathsPataremacol[3].TwoDInit;
                    _3dInitializer = _initPathsPataremacol[3].ThreeDInitOldModel;
                    break;
            }
        }
        else
        {
            switch (SimuManager.Instance.userMainBoardParams.galenicForm)
            {
                case GalenicForm.Intravenous_Injection:
                    _2DInitializer = _initPathsPhormine[0].TwoDInit;
                    _3dInitializer = _initPathsPhormine[0].ThreeDInitOldModel;
                    break;
                case GalenicForm.Tablet:
                    _2DInitializer = _initPathsPhormine[1].TwoDInit;
                    _3dInitializer = _initPathsPhormine[1].ThreeDInitOldModel;
                    break;
                case GalenicForm.Gastro_Resistant_Tablet:
                    _2DInitializer = _initPathsPhormine[2].TwoDInit;
                    _3dInitializer = _initPathsPhormine[2].ThreeDInitOldModel;
                    break;
                case GalenicForm.Suppository:
                    _2DInitializer = _initPathsPhormine[3].TwoDInit;
                    _3dInitializer = _initPathsPhormine[3].ThreeDInitOldModel;
                    break;
            }
        }
        // Turns on the chosen pair's GameObjects, and OnDisable turns them off again.
        _2DInitializer.gameObject.SetActive(true);
        _3dInitializer.gameObject.SetActive(true);
    }

    private void ShowObjectiveDescription()
    {
        // With index 2 and four descriptions, only element 2 is shown and 0, 1 and 3 are hidden.
        // An index outside the array hides all of them.
        int curObjectiveIndex = SimuManager.Instance.curObjective.index;
        for (int i = 0; i < objectivesDescription.Length; i++)
        {
            if (i != curObjectiveIndex) 
                objectivesDescription[i]?.gameObject.SetActive(false);
            else 
                objectivesDescription[i]?.gameObject.SetActive(true);
        }
    }
    

    public void ShowQuitWarning()
    {
        _warningQuitPopup?.SetActive(true);
    }

    public void BackToMainBoard()
    {
        // Reloads the active scene by build index, which rebuilds every object in it instead of
        // resetting them one by one.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// The organ view pairs with the 3D initializer's particles, and the compartmental view with
    /// the 2D ones.
    /// </summary>
    public void ShowOrganicView()
    {
        _organView?.SetActive(true);
        compartimentalView.SetActive(false);
        SwitchToOrganicAnimation();
        _is3DActive = true;
    }

    public void ShowCompartmentalView()
    {
        _organView?.SetActive(false);
        compartimentalView.SetActive(true);
        SwitchToCompartimentalAnimation();
        _is3DActive = false;
    }

    public void BloodVesselsState(bool show)
    {
        // Only acts while the organ view is active. With no organ view assigned, the ?? yields
        // false and nothing changes.
        if (_organView?.activeSelf ?? false)
        {
            _bloodVesselsContainer.enabled = show;
        }
    }

    private void SwitchToOrganicAnimation()
    {
        _2DInitializer?.ShowOrHideParticles(false);
        _3dInitializer?.ShowOrHideParticles(true);
    }

    private void SwitchToCompartimentalAnimation()
    {
        _3dInitializer?.ShowOrHideParticles(false);
        _2DInitializer?.ShowOrHideParticles(true);
    }

    public void ResetAnimationDatas()
    {
        // Resets the shared SimuManager values first, then each initializer's data. The
        // ResetAnimationData handler calls this on reset.
        SimuManager.Instance.ResetValues();
        _3dInitializer?.ResetDatas();
        _2DInitializer?.ResetDatas();
    }

    public void ShowParticleOfState(ParticleState particleStateToShow)
    {
        if (_is3DActive)
        {
            // _forceHide stays set while a state filter is on and is cleared by ShowAllParticles.
            // Only the particles of the visible view are filtered.
            _3dInitializer._forceHide = true;
            foreach (var particle in _3dInitializer.Particles)
            {
                particle.ShowOnlyIfState(particleStateToShow);
            }
        }
        else
        {
            _2DInitializer._forceHide = true;
            foreach (var particle in _2DInitializer.Particles)
            {
                particle.ShowOnlyIfState(particleStateToShow);
            }
        }
    }

    public void ShowAllParticles()
    {
        if (_is3DActive)
        {
            _3dInitializer._forceHide = false;
            foreach (var particle in _3dInitializer.Particles)
            {
                particle.ShowParticle();
            }
        }
        else
        {
            _2DInitializer._forceHide = false;
            foreach (var particle in _2DInitializer.Particles)
            {
               particle.ShowParticle(); 
            }
        }
    }
    
}

/// <summary>
/// Holds the initializers for one drug and form. SimuController reads TwoDInit and
/// ThreeDInitOldModel from it.
/// </summary>
[Serializable]
public class InitPathPair
{
    public ParticleInitializer TwoDInit;
    public ParticleInitializer ThreeDInitOldModel;
    public ParticleInitializer ThreeDInitNewModel;
    
}
