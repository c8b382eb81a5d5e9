using TMPro;
using UnityEngine;

/// <summary>
/// Scène de choix de la dose de Phormine ou de Patarémacol.
/// Montre un popup différent selon celle choisie.
/// Cacher celle qui n'est pas nécéssaire _pataText ou _phorText.
/// </summary>
public class OverdoseWarningPopup : MonoBehaviour
{
    
   /******************************************************************************************************************/
   // VARIABLES //
   /******************************************************************************************************************/

   [SerializeField]
   private TextMeshProUGUI _pataText;

   [SerializeField]
   private TextMeshProUGUI _phorText;

   /******************************************************************************************************************/
   // MONOBEHAVIOUR METHODS //
   /******************************************************************************************************************/
   
   private void OnEnable()
   {
      // Exactly one text is shown. Any drug other than Patarémacol shows the Phormine text.
      bool showPata = SimuManager.Instance.userMainBoardParams.drugType == DrugType.Patarémacol;
      _pataText.gameObject.SetActive(showPata);
      _phorText.gameObject.SetActive(!showPata);
   }
}
