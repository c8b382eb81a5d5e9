using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps at most one of its toggles on.
/// </summary>
public class ToggleGroupC : MonoBehaviour
{
    public List<ToggleC> togglez = new List<ToggleC>();

    public void SetSelected(ToggleC toggle)
    {
        for (int i = 0; i < togglez.Count; i++)
        {
            if (togglez[i] != toggle && togglez[i].isOn)
            {
                togglez[i].SetIsOn(false);
            }
        }

        // Only when it is off, because SetIsOn(true) calls back into this method.
        if (!toggle.isOn)
        {
            toggle.SetIsOn(true);
        }
    }

    public void DeselectAll()
    {
        for (int i = 0; i < togglez.Count; i++)
        {
            if (togglez[i].isOn)
            {
                togglez[i].SetIsOn(false);
            }
        }
    }
}
