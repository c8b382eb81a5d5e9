/*
 * Shows a read-only summary of the choices saved in SimuManager.userMainBoardParams each time it
 * is enabled: the matching objective description, the galenic form icon, a title, one highlighted
 * drug panel, one highlighted form panel and a dose sentence. PlayResumeAudioClip builds a queue
 * of up to three clips, drug then form then dose. A coroutine plays them one after another,
 * alternating between two audio sources. _isPlaying blocks a second request while the queue runs,
 * and disabling the object stops all sound and clears that state.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gère l'affichage et le texte du tableau principal de la simulation.
/// </summary>
public class MainBoardResume : MonoBehaviour
{
   /******************************************************************************************************************/
   // VARIABLES //
   /******************************************************************************************************************/

   [Header("Prefabs")]
   [SerializeField]
   private GameObject[] _objectivesDescription;

   [SerializeField]
   private Image _galenicFormIcon;
   [SerializeField] 
   private TextMeshProUGUI _title;
   
   /// <summary>
   /// _drugTypeResume element 0 is shown for Patarémacol and element 1 for Phormine.
   /// </summary>
   [Header("Resumes")]
   [SerializeField] 
   private GameObject[] _drugTypeResume;
   
   /// <summary>
   /// Ordered tablet, gastro-resistant tablet, injection, suppository, the order
   /// SetGalenicFormResume indexes by.
   /// </summary>
   [SerializeField] 
   private GameObject[] _galenicFormResume;
   
   [SerializeField] 
   private TextMeshProUGUI _doseResume;

   [Header("Audio Section")]
   [SerializeField]
   private AudioClip _gepamalClip;

   [SerializeField] 
   private AudioClip _cavamieuClip;

   [SerializeField]
   private AudioClip _tabletClip;

   [SerializeField] 
   private AudioClip _tabletGrClip;

   [SerializeField]
   private AudioClip _injectionClip;

   [SerializeField]
   private AudioClip _suppositoryClip;

   /// <summary>
   /// Indexed by the dose divided by 100, minus one, so 700 mg picks element 6.
   /// </summary>
   [SerializeField]
   private AudioClip[] _pataDoseClips;

   /// <summary>
   /// Indexed by the dose divided by 10, minus one, so 50 mg picks element 4.
   /// </summary>
   [SerializeField]
   private AudioClip[] _phorDoseClips;

   /// <summary>
   /// At least two sources are needed, since _audioSourceToggle alternates between 0 and 1.
   /// </summary>
   [SerializeField] 
   private AudioSource[] _audioSources;

   private int _audioSourceToggle;
   private Objective _userParams;
   private List<AudioClip> _clipsToPlay;
   private Coroutine _queueClipCoroutine;
   private bool _isPlaying;

   /******************************************************************************************************************/
   // MONOBEHAVIOUR METHODS //
   /******************************************************************************************************************/
   private void OnEnable()
   {
      // Must run first, because the title, resume and dose steps all read _userParams.
      SetUserParams();
      ShowObjectiveDescription();
      SetGalenicIcon();
      SetTitle();
      SetDrugTypeResume();
      SetGalenicFormResume();
      SetDoseResume();
   }

   private void OnDisable()
   {
      //Stop audio sources.
      foreach (AudioSource source in _audioSources)
      {
         source.Stop();
         source.clip = null;
      }
      //Stop Coroutine.
      if (_queueClipCoroutine != null)
      {
         StopCoroutine(_queueClipCoroutine);
         _queueClipCoroutine = null;
      }

      // Clearing _isPlaying matters here: a coroutine stopped mid-queue never reaches its own
      // reset, and would otherwise leave every later PlayResumeAudioClip call ignored.
      ResetAudio();
   }
   
   /******************************************************************************************************************/
   // MAIN METHODS //
   /******************************************************************************************************************/
   private void SetUserParams()
   {
      _userParams = SimuManager.Instance.userMainBoardParams;
   }
   
   private void ShowObjectiveDescription()
   {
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
   
   private void SetGalenicIcon()
   {
      if(_galenicFormIcon != null)
      {
         // Looks up the first GalenicFormIconUtils in the scene on every enable.
         _galenicFormIcon.sprite = FindObjectOfType<GalenicFormIconUtils>()
            .GetGalenicFormIcon(SimuManager.Instance.userMainBoardParams.galenicForm);
      }
   }
   
   private void SetTitle()
   {
      _title?.SetText($"{Objective.GetDrugTypeName(_userParams.drugType)} {_userParams.dosePA} mg " +
         $"({Objective.GetGalenicFormName(_userParams.galenicForm)})");
   }

   private void SetDrugTypeResume()
   {
      // All panels are hidden first, so a drug matching neither case leaves none visible.
      HideDrugTypeResume();
      switch (_userParams.drugType)
      {
         case DrugType.Patarémacol:
            _drugTypeResume[0]?.SetActive(true);
            break;
         case DrugType.Phormine:
            _drugTypeResume[1]?.SetActive(true);
            break;
      }
   }

   private void HideDrugTypeResume()
   {
      for (int i = 0; i < _drugTypeResume.Length; i++)
      {
         _drugTypeResume[i].SetActive(false);
      }
   }

   private void SetGalenicFormResume()
   {
      HideAllResume();
      switch (_userParams.galenicForm)
      {
         case GalenicForm.Tablet:
            _galenicFormResume[0]?.SetActive(true);
            break;
         case GalenicForm.Gastro_Resistant_Tablet:
            _galenicFormResume[1]?.SetActive(true);
            break;
         case GalenicForm.Intravenous_Injection:
            _galenicFormResume[2]?.SetActive(true);
            break;
         case GalenicForm.Suppository:
            _galenicFormResume[3]?.SetActive(true);
            break;
         default:
            break;
      }
   }
   
   private void HideAllResume()
   {
      for (int i = 0; i < _galenicFormResume.Length; i++)
      {
         _galenicFormResume[i].SetActive(false);
      }
   }
   
   private void SetDoseResume()
   {
      _doseResume?.SetText($"J'ai choisi une dose de principe actif " +
         $"de {_userParams.dosePA} mg.");
   }

   public void PlayResumeAudioClip()
   {
      // Ignored while a queue is playing, so repeated presses do not stack clips.
      if (!_isPlaying)
      {
         ResetAudio();
         SetAudioClips();
         _queueClipCoroutine = StartCoroutine(QueueClip());
      }
   }

   private void ResetAudio()
   {
      //Reset Audio.
      _clipsToPlay?.Clear();
      _isPlaying = false;
   }
   
   private void SetAudioClips()
   {
      //Create clip list for queue.
      _clipsToPlay = new List<AudioClip>();

      //Add drug clip.
      _clipsToPlay.Add((SimuManager.Instance.userMainBoardParams.drugType ==
         DrugType.Patarémacol) ? _gepamalClip : _cavamieuClip);

      //Add Galenic form clip.

      switch (SimuManager.Instance.userMainBoardParams.galenicForm)
      {
         // A form outside these four cases adds no clip, which leaves a two-clip queue.
         case GalenicForm.Tablet:
            _clipsToPlay.Add(_tabletClip);
            break;
         case GalenicForm.Gastro_Resistant_Tablet:
            _clipsToPlay.Add(_tabletGrClip);
            break;
         case GalenicForm.Intravenous_Injection:
            _clipsToPlay.Add(_injectionClip);
            break;
         case GalenicForm.Suppository:
            _clipsToPlay.Add(_suppositoryClip);
            break;
         default:
            break;
      }
      
      //Add dose clip.
      
      if (SimuManager.Instance.userMainBoardParams.drugType ==
         DrugType.Patarémacol)
      {
         _clipsToPlay.Add(_pataDoseClips[(SimuManager.Instance.userMainBoardParams.dosePA / 100) - 1]);
      }
      else
      {
         _clipsToPlay.Add(_phorDoseClips[(SimuManager.Instance.userMainBoardParams.dosePA / 10) - 1]);
      }
   }

   private IEnumerator QueueClip()
   {
      int index = 0;
      double nextStartTime = 0;
      _isPlaying = true;
      while (index < _clipsToPlay.Count)
      {
         AudioClip clip = _clipsToPlay[index];
         // Each clip goes to the source the previous clip did not use.
         _audioSources[_audioSourceToggle].clip = clip;
         _audioSources[_audioSourceToggle].PlayScheduled(nextStartTime);

         // Length in seconds from the sample count and rate: 88200 samples at 44100 Hz gives 2 s,
         // which is also the wait before the next clip.
         double audioDuration = ((double)clip.samples / clip.frequency);
         nextStartTime = audioDuration;
         _audioSourceToggle = 1 - _audioSourceToggle;
         index++;
         // A real-time wait, so a paused or slowed time scale does not stretch the gap between
         // clips.
         yield return new WaitForSecondsRealtime((float)nextStartTime);
      }

      _isPlaying = false;
   }
}
