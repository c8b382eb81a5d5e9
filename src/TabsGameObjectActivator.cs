/*
 * Shows only the GameObject whose index matches the selected tab of the ITabs component on the
 * same object. It refreshes on each OnSelectedChanged from Start until OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(ITabs))]
public class TabsGameObjectActivator : MonoBehaviour
{
    [SerializeField]
    GameObject[] _gameObjects;

    ITabs _tabManager;

    void Start()
    {
        _tabManager = GetComponent<ITabs>();

        // Objects are indexed by tab, so a count mismatch only logs and never subscribes.
        if(_gameObjects.Length == _tabManager.TabCount())
        {
            _tabManager.OnSelectedChanged += OnSelectedChanged;
            OnSelectedChanged();
        }
        else
            Debug.LogError("Tab count must be == to gameobject group count");
    }

    void OnDestroy()
    {
        _tabManager.OnSelectedChanged -= OnSelectedChanged;
    }

    void OnSelectedChanged()
    {
        for(int i = 0; i < _tabManager.TabCount(); i++)
        {
            // Exactly one object stays active, the one for the current tab.
            _gameObjects[i].SetActive(i == _tabManager.SelectedTab());
        }
    }
}
