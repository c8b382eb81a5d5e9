/*
 * Gives this object keyboard focus when it is enabled, when a non-mouse key is pressed, or when
 * the focused object has become inactive. It does nothing while the user is on the mouse. The
 * mouse flag and EventSystem are static, so all instances share one input mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelecteMe : MonoBehaviour
{
    private static EventSystem _eventSystem;
    private static bool _isUsingMouse;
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
            _isUsingMouse = true;
            canBeSelected = true;
        }
            
        if (Input.anyKeyDown && !Input.GetMouseButtonDown(0) && canBeSelected)
        {
            _isUsingMouse = false;
            SelectButton();
        }

        if (_eventSystem.currentSelectedGameObject != null && !_eventSystem.currentSelectedGameObject.activeInHierarchy)
        {
            SelectButton();
        }
    }

    private void SelectButton()
    {
        if (_eventSystem == null)
            _eventSystem = EventSystem.current;
        if (!_isUsingMouse)
        {
            // Cleared so later key presses do not keep reselecting this object. A mouse click or
            // disabling sets it back.
            canBeSelected = false;
            _eventSystem?.SetSelectedGameObject(this.gameObject);
            GetComponent<Selectable>().OnSelect(null);
        }
    }
}
