using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Change de routine pour animation de scène de simulation.
/// </summary>
public class OrganSelectorController : MonoBehaviour
{
   [SerializeField] 
   private GameObject _windowsOrgan;
   
   [SerializeField]
   private GameObject _mobileOrgan;

   
   /******************************************************************************************************************/
   // MONOBEHAVIOUR METHODS //
   /******************************************************************************************************************/
   
   private void Start()
   {
      // Only the Windows organ set is turned on here. The mobile set keeps its state from the
      // scene.
      _windowsOrgan.SetActive(true);
   }
}
