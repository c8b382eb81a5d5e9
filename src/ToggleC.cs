using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A toggle that a click only turns on; it is turned off by its group when another toggle of the
/// group is selected.
/// </summary>
public class ToggleC : Selectable, IPointerClickHandler
{
    public bool isOn;
    public ToggleGroupC toggleGroup;
    public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interactable)
        {
            SetIsOn(true);
        }
    }

    /// <summary>
    /// isOn is set before the group is told, so the group does not turn this toggle on a second
    /// time. Listeners are raised even when the value is unchanged.
    /// </summary>
    public void SetIsOn(bool value)
    {
        isOn = value;
        if (value && toggleGroup != null)
        {
            toggleGroup.SetSelected(this);
        }
        onValueChanged.Invoke(value);
    }
}
