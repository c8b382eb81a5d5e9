/*
 * Copies each tab's alpha from the IAlphaTabs component on the same object onto a matching
 * CanvasGroup, and turns a group's GameObject off while its alpha is zero. It subscribes in Start
 * and unsubscribes in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(IAlphaTabs))]
public class CanvasGroupTabs : MonoBehaviour
{
    [SerializeField]
    CanvasGroup[] _canvasGroup;

    IAlphaTabs _tabManager;

    void Start()
    {
        _tabManager = GetComponent<IAlphaTabs>();

        // Groups are indexed by tab, so a count mismatch only logs and never subscribes.
        if(_canvasGroup.Length == _tabManager.TabCount())
        {
            _tabManager.OnAlphaChanged += OnAlphaChanged;
            // Run once directly so the groups show the starting alphas before any change event.
            OnAlphaChanged();
        }
        else
            Debug.LogError("Tab count must be == to canvas group count");
    }

    void OnDestroy()
    {
        _tabManager.OnAlphaChanged -= OnAlphaChanged;
    }

    void OnAlphaChanged()
    {
        for(int i = 0; i < _tabManager.TabCount(); i++)
        {
            _canvasGroup[i].alpha = _tabManager.TabAlpha(i);
            _canvasGroup[i].gameObject.SetActive(_tabManager.TabAlpha(i) > 0f);
        }
    }
}
