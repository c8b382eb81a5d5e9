using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Supports keyboard navigation. When the last input was not the mouse, this object takes the
/// EventSystem selection.
/// </summary>
public class SelecteMe : MonoBehaviour
{
    /// <summary>
    /// Static, so the mouse or keyboard mode is shared by every instance.
    /// </summary>
    private static EventSystem Event;
    private static bool IsUsingMouse;
    public bool canBeSelected = true;
    private void OnEnable()
    {
        SelectButton();
    }
    
    private void OnDisable()
    {
        canBeSelected = true;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            IsUsingMouse = true;
            canBeSelected = true;
        }
            
        // A key press re-selects once. canBeSelected blocks repeats until the next click or
        // disable.
        if (Input.anyKeyDown && !Input.GetMouseButtonDown(0) && canBeSelected)
        {
            IsUsingMouse = false;
            SelectButton();
        }

        // If the selected object got hidden, selection falls back to this one.
        if (Event.currentSelectedGameObject != null && !Event.currentSelectedGameObject.activeInHierarchy)
        {
            SelectButton();
        }
    }

    private void SelectButton()
    {
        if (Event == null)
            Event = EventSystem.current;
        if (!IsUsingMouse)
        {
            canBeSelected = false;
            Event?.SetSelectedGameObject(this.gameObject);
            // OnSelect(null) fires the selectable's own select handling directly.
            GetComponent<Selectable>().OnSelect(null);
        }
    }
}
