/*
 * When this screen is enabled, it fills itself from the simulation settings held by SimuManager:
 * the title, the galenic form icon, the final graph, the dose axis labels, the summary panel and
 * the summary audio clip. SetUserParams must run first because the title, summary and audio steps
 * read the cached _userParams. The final graph copies the point lists from the animation
 * polylines, so those curves must already be drawn. The button handlers reset the simulation
 * through ResetController, wait for the end of the frame, then activate the main board or the
 * animation screen and deactivate this one.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
	private TextMeshProUGUI _title;

	[SerializeField]
	private Image _galenicFormIcon;

	[SerializeField]
	private Shapes.Polyline _animLibLine;
	[SerializeField]
	private Shapes.Polyline _animDegLine;
	[SerializeField]
	private Shapes.Polyline _animAbsLine;
	[SerializeField]
	private Shapes.Polyline _animLEliLine;

	[SerializeField]
	private Shapes.Polyline _endLibLine;
	[SerializeField]
	private Shapes.Polyline _endDegLine;
	[SerializeField]
	private Shapes.Polyline _endAbsLine;
	[SerializeField]
	private Shapes.Polyline _endEliLine;

	/// <summary>
	/// Both summary arrays are indexed by galenic form: 0 tablet, 1 gastro-resistant tablet, 2
	/// intravenous injection, 3 suppository. Each array needs at least four entries for
	/// SetGalenicFormResume to index.
	/// </summary>
	[SerializeField]
	private GameObject[] _galenicFormResumePata; // buffer Element Order
	[SerializeField]
	private GameObject[] _galenicFormResumePhor; // buffer Element Order

	[SerializeField]
	private GameObject _classEntryMainBoard;

	[SerializeField]
	private GameObject _freeEntryMainBoard;

	// Clips for resume audioSource
	[SerializeField]
	private AudioClip _pataComprimeClip;
	[SerializeField]
	private AudioClip _pataComprimeGrClip;
	[SerializeField]
	private AudioClip _pataInjectionClip;
	[SerializeField]
	private AudioClip _pataSuppositoryClip;

	[SerializeField]
	private AudioClip _phorComprimeClip;
	[SerializeField]
	private AudioClip _phorComprimeGrClip;
	[SerializeField]
	private AudioClip _phorInjectionClip;
	[SerializeField]
	private AudioClip _phorSuppositoryClip;


	// Max dose visual
	[SerializeField]
	private TextMeshProUGUI _mgMiddleDoseText;
	[SerializeField]
	private TextMeshProUGUI _mgMaxDoseText;
	
	[SerializeField]
	private AudioSource _audioSource;

	[SerializeField]
	private GameObject _animationScreen;

	[SerializeField]
	private ResetController _resetController;


	[SerializeField]
	private GameObject _askToRedoWithPopup;

	#endregion

    #region Private fields

    /// <summary>
    /// The parameters read from SimuManager.Instance.userMainBoardParams on each enable; SetTitle,
    /// SetGalenicFormResume and SetAudioClip read them.
    /// </summary>
    private Objective _userParams;

    /// <summary>
    /// Set by SetAudioClip. It keeps its earlier value when the galenic form matches none of the
    /// four cases.
    /// </summary>
    private AudioClip _clipToPlay;

    #endregion

    #region Monobehavior Callbacks
    private void OnEnable()
    {
        // This must come first, because the calls after it read _userParams.
        SetUserParams();
        
        SetGalenicFormIcon();
        SetTitle();
        DrawGraph();
        SetGalenicFormResume();
        SetAudioClip();
    }


    private void OnDisable()
    {
        // Stops any playback and clears the clip, so a summary does not keep playing after the
        // screen is hidden.
        if (_audioSource != null)
        {
            _audioSource.Stop();
            _audioSource.clip = null;
        }
    }
    #endregion

    #region Graph Data
    private void SetUserParams()
    {
        _userParams = SimuManager.Instance.userMainBoardParams;
    }

    private void SetGalenicFormIcon()
    {
        if (_galenicFormIcon != null)
        {
            // GalenicFormIconUtils returns null for a form it does not map, which leaves the Image
            // with no sprite.
            _galenicFormIcon.sprite = FindObjectOfType<GalenicFormIconUtils>()
	                .GetGalenicFormIcon(SimuManager.Instance.userMainBoardParams.galenicForm);
        }
    }

    private void SetTitle()
    {
        // Builds "drug name, dose in mg, (form name)"; a dosePA of 1000 gives "<drug> 1000 mg
        // (<form>)".
        _title?.SetText($"{Objective.GetDrugTypeName(_userParams.drugType)} {_userParams.dosePA} mg ({Objective.GetGalenicFormName(_userParams.galenicForm)})");
    }

    private void DrawGraph()
    {
        // The end polylines take the finished curves from the animation polylines, then
        // meshOutOfDate marks each one so its mesh is rebuilt from the new points.
        _endLibLine.points = _animLibLine.points;
        _endDegLine.points = _animDegLine.points;
        _endAbsLine.points = _animAbsLine.points;
        _endEliLine.points = _animLEliLine.points;

        _endLibLine.meshOutOfDate = true;
        _endDegLine.meshOutOfDate = true;
        _endAbsLine.meshOutOfDate = true;
        _endEliLine.meshOutOfDate = true;


        // Dose Visual
        _mgMiddleDoseText?.SetText((SimuManager.Instance.userMainBoardParams.dosePA / 2).ToString());
        // Together with the line above, this labels the dose axis at half and full dose; a dose of
        // 1000 gives 500 and 1000.
        _mgMaxDoseText?.SetText(SimuManager.Instance.userMainBoardParams.dosePA.ToString());
    }

    public void ResetScene()
    {
        // Reloads the active scene by its build index, which throws away all state in the scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
    #endregion

    #region Galenic Form Resume

    /// <summary>
    /// Hides every panel, then shows only the one for the chosen drug and form. Any drug type other
    /// than Patarémacol uses the Phor array.
    /// </summary>
    private void SetGalenicFormResume()
    {
        HideAllResume();
        if (_userParams.drugType == DrugType.Patarémacol)
        {
	        switch (_userParams.galenicForm)
	        {
		        case GalenicForm.Tablet:
			        _galenicFormResumePata[0]?.SetActive(true);
			        break;
		        case GalenicForm.Gastro_Resistant_Tablet:
			        _galenicFormResumePata[1]?.SetActive(true);
			        break;
		        case GalenicForm.Intravenous_Injection:
			        _galenicFormResumePata[2]?.SetActive(true);
			        break;
		        case GalenicForm.Suppository:
			        _galenicFormResumePata[3]?.SetActive(true);
			        break;
	        }
        }
        else
        {
	        switch (_userParams.galenicForm)
	        {
		        case GalenicForm.Tablet:
			        _galenicFormResumePhor[0]?.SetActive(true);
			        break;
		        case GalenicForm.Gastro_Resistant_Tablet:
			        _galenicFormResumePhor[1]?.SetActive(true);
			        break;
		        case GalenicForm.Intravenous_Injection:
			        _galenicFormResumePhor[2]?.SetActive(true);
			        break;
		        case GalenicForm.Suppository:
			        _galenicFormResumePhor[3]?.SetActive(true);
			        break;
	        }
        }
    }

    private void HideAllResume()
    {
        for (int i = 0; i < _galenicFormResumePata.Length; i++)
        {
           _galenicFormResumePata[i].SetActive(false); 
        }
        
        for (int i = 0; i < _galenicFormResumePhor.Length; i++)
        {
            _galenicFormResumePhor[i].SetActive(false); 
        }
    }
    #endregion

    #region Button animation

    public void ResetAndGoToMainBoard()
    {
        StartCoroutine(ResetAndGoToMainBoardRoutine());
    }

    /// <summary>
    /// The GameObject is deactivated as the last step because deactivating it stops this coroutine.
    /// Waiting for the end of the frame lets the reset take effect before the main board is shown.
    /// </summary>
    private IEnumerator ResetAndGoToMainBoardRoutine()
    {
        _resetController.ResetToMainBoard();
        
        yield return new WaitForEndOfFrame();

        // Class entry and free entry each return to their own main board; the choice is set by
        // EntrySelection.
        if (SimuManager.Instance.entryType == EntryType.Class)
        {
            _classEntryMainBoard?.SetActive(true);
        }
        else
        {
            _freeEntryMainBoard?.SetActive(true);

        }
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// This only shows the confirmation popup. The reset routines are started by the two methods
    /// below.
    /// </summary>
    public void Redo()
    {
        _askToRedoWithPopup?.gameObject.SetActive(true);
    }

    /// <summary>
    /// StartCoroutine runs the routine at once up to its first yield, so ResetAnimationOnly runs
    /// before the flag is set. The animation screen is activated only after the yield, when the
    /// flag already holds the new value.
    /// </summary>
    public void ResetAndGoToAnimationScreenWithoutPopup()
    {
        StartCoroutine(ResetAndGoToAnimationScreenRoutine());
        SimuManager.Instance.showPopupDuringAnimation = false;
    }
    
    public void ResetAndGoToAnimationScreenWithPopup()
    {
        StartCoroutine(ResetAndGoToAnimationScreenRoutine());
        SimuManager.Instance.showPopupDuringAnimation = true;
    }

    private IEnumerator ResetAndGoToAnimationScreenRoutine()
    {
        _resetController.ResetAnimationOnly();
        
        yield return new WaitForEndOfFrame();
        
        _animationScreen?.SetActive(true);
        
        gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Uses the same drug and form mapping as SetGalenicFormResume, so the clip matches the panel
    /// shown.
    /// </summary>
    private void SetAudioClip()
    {
        if (_userParams.drugType == DrugType.Patarémacol)
        {
	        switch (_userParams.galenicForm)
	        {
		        case GalenicForm.Tablet:
			        _clipToPlay = _pataComprimeClip;
			        break;
		        case GalenicForm.Gastro_Resistant_Tablet:
			        _clipToPlay = _pataComprimeGrClip;
			        break;
		        case GalenicForm.Intravenous_Injection:
			        _clipToPlay = _pataInjectionClip;
			        break;
		        case GalenicForm.Suppository:
			        _clipToPlay = _pataSuppositoryClip;
			        break;
	        }
        }
        else
        {
	        switch (_userParams.galenicForm)
	        {
		        case GalenicForm.Tablet:
			        _clipToPlay = _phorComprimeClip;
			        break;
		        case GalenicForm.Gastro_Resistant_Tablet:
			        _clipToPlay = _phorComprimeGrClip;
			        break;
		        case GalenicForm.Intravenous_Injection:
			        _clipToPlay = _phorInjectionClip;
			        break;
		        case GalenicForm.Suppository:
			        _clipToPlay = _phorSuppositoryClip;
			        break;
	        }
        }
    }

    /// <summary>
    /// Does nothing when no clip was chosen. Otherwise it stops the source if it is playing, then
    /// plays the clip as a one-shot, so repeated presses do not stack clips.
    /// </summary>
    public void PlayResumeAudioClip()
    {
        if (_clipToPlay != null)
        {
            if (_audioSource.isPlaying)
            {
                _audioSource.Stop();
            }
            _audioSource.PlayOneShot(_clipToPlay);
        }
    }
}
