/*
 * Switches the five serialized mesh renderers on or off together, so these organ meshes appear or
 * vanish as one. Only rendering changes; the objects themselves stay active.
 */
using UnityEngine;

public class OrganView : MonoBehaviour
{
   [SerializeField] private MeshRenderer _circuMeshRenderer;
   [SerializeField] private MeshRenderer _leftKidneyRenderer;
   [SerializeField] private MeshRenderer _rightKidneyRenderer;
   [SerializeField] private MeshRenderer _urinarySystemRenderer;
   [SerializeField] private MeshRenderer _digestiveSystemRenderer;

   /******************************************************************************************************************/
   public void ShowOrHideOrgan(bool show)
   /******************************************************************************************************************/
   {
      _circuMeshRenderer.enabled = show;
      _leftKidneyRenderer.enabled = show;
      _rightKidneyRenderer.enabled = show;
      _urinarySystemRenderer.enabled = show;
      _digestiveSystemRenderer.enabled = show;
   }

}
