using System.Collections;
using UnityEngine;

/// <summary>
/// Scène de simulation et lorsque l'on appuie sur Play Animation.
/// * Permet au Toggle Play animation à actif lorsque l'animation est joué et de l'éteindre et allumer un autre Toggle pour Pauser l'animation.
/// * Cela permet à l'utilisateur d'arrêter l'animation qu'il regarde et l'utilisation du back button également.
/// * Coroutine permet à l'animation de se jouer en premier pour voir ensuite le boutton Pause.
/// </summary>
public class PlayPauseAnimation : MonoBehaviour
{
   /******************************************************************************************************************/
   // VARIABLES //
   /******************************************************************************************************************/

   [SerializeField] private ToggleC _playToggle;

   [SerializeField] private ToggleC _pauseToggle;

   [SerializeField] private ToggleC _normalSpeedToggle;
   
   /******************************************************************************************************************/
   // MAIN METHODS //
   /******************************************************************************************************************/
   /// <summary>
   /// Toggle Play isOn = true. while playing.
   /// Activates Pause toggle and deactivates Play toggle.
   /// </summary>
   public void PlayAction()
   {
      StartCoroutine(PlayActionDelayed());
   }

   /// <summary>
   /// Waits until the end of the frame so the animation starts first; the Pause toggle then
   /// replaces Play, and normal speed is selected.
   /// </summary>
   private IEnumerator PlayActionDelayed()
   {
      yield return new WaitForEndOfFrame();
      // Normal speed is turned on each time Play is pressed, so any earlier speed choice is
      // dropped.
      _normalSpeedToggle.SetIsOn(true);
      // Pause is shown before Play is hidden, so one of the two is always visible.
      _pauseToggle.gameObject.SetActive(true);
      _playToggle.gameObject.SetActive(false);
   }
}
