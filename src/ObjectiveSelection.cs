/*
 * Each of the four public handlers builds one fixed Objective from a drug, a galenic form and two
 * numbers. It hands that Objective to SimuManager as the session objective, then opens a main
 * board and hides this selection screen. Which board opens depends on SimuManager.entryType.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// permet de choire lors de l'écran <see cref="ObjectiveSelection"/> du choix principal sur le tableau la form galenique 
/// le medicament et la dose.
/// </summary>
public class ObjectiveSelection : MonoBehaviour
{
   /// <summary>
   /// Used when the entry type is Class; _mainBoardFreeEntry covers every other entry type.
   /// </summary>
   [SerializeField]
   private GameObject _mainBoardClassEntry;
   [SerializeField]
   private GameObject _mainBoardFreeEntry;
   
   /******************************************************************************************************************/ 
   public void OnObjective1()
   /******************************************************************************************************************/
   {
      Objective objective = new Objective(DrugType.Phormine, GalenicForm.Intravenous_Injection, 0, 50);
      SetSessionObjective(objective);
   }
   /******************************************************************************************************************/ 
    public void OnObjective2()
   /******************************************************************************************************************/
   {
       Objective objective = new Objective(DrugType.Patarémacol, GalenicForm.Tablet, 1, 1000);
       SetSessionObjective(objective);
   }
   /******************************************************************************************************************/ 
    public void OnObjective3()
   /******************************************************************************************************************/
   {
       Objective objective = new Objective(DrugType.Phormine, GalenicForm.Gastro_Resistant_Tablet, 2, 50);
       SetSessionObjective(objective);
   }
   /******************************************************************************************************************/ 
    public void OnObjective4()
   /******************************************************************************************************************/   
   {
       Objective objective = new Objective(DrugType.Patarémacol, GalenicForm.Suppository, 3, 700);
       SetSessionObjective(objective);
   }

   /// <summary>
   /// The objective is handed over before any board is activated, since a main board reads
   /// SimuManager state in its OnEnable.
   /// </summary>
   private void SetSessionObjective(Objective objective)
   {
      SimuManager.Instance.SetSessionObjective(objective);
      OpenMainBoard();
   }

   private void OpenMainBoard()
   {
      if (SimuManager.Instance.entryType == EntryType.Class)
      {
         _mainBoardClassEntry.SetActive(true);
      }
      else
      {
         _mainBoardFreeEntry.SetActive(true);
      }
      // This screen hides itself only after the chosen board has been turned on.
      gameObject.SetActive(false);
   }
}
