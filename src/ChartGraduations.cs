/*
 * On enable, collects the children that share this object's tag, hides them all, then shows one
 * per hour of SimuManager's maxDuration, plus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChartGraduations : MonoBehaviour
{
    List<GameObject> _children = new List<GameObject>();

    private void OnEnable()
    {
        foreach (Transform child in this.transform)
        {
            if (child.gameObject.tag == this.tag)
            {
                _children.Add(child.gameObject);
            }
        }

        HideAllDash();
        ShowRequiredDash();
    }

    private void ShowRequiredDash()
    {
        // maxDuration is treated as minutes: 480 minutes gives Hours 8, so the first 9 tagged
        // children are shown, in child order.
        int nDash = System.TimeSpan.FromMinutes(SimuManager.Instance.maxDuration).Hours + 1;
        for(int i = 0; i < nDash; i++)
        {
            _children[i].SetActive(true);
        }
    }

    private void HideAllDash()
    {
        foreach(GameObject child in _children)
        {
            child.SetActive(false);
        }
    }
}
