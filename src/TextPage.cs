/*
 * Pages through the children of a text container one at a time, with a generated page circle for
 * each child and labels for the current and total page. The first OnEnable reads the children,
 * spawns the circles and sets the labels. Every OnEnable then returns to page one. PreviousPage
 * and NextPage move by one within bounds, swapping the active page and circle before updating the
 * index and label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DevenirDuMedicament.Animation;
using DevenirDuMedicament.Utils;

public class TextPage : MonoBehaviour
{
    [SerializeField]    Transform _textesContainer;
    [SerializeField]    Transform _pageCircleContainer;
    [SerializeField]    SimpleSpriteToggle _pageCirclePrefab;
    [SerializeField]    TextMeshProUGUI _currentPageIndex;
    [SerializeField]    TextMeshProUGUI _maxPageIndex;

    Transform[] _childrenTr;
    SimpleSpriteToggle[] _pageCircles;

    int _childCount;
    int _currentIndex;
    /// <summary>
    /// Guards the one-time setup so that re-enabling does not spawn duplicate circles.
    /// </summary>
    bool _alreadyInitialized = false;

    void OnEnable()
    {
        if (!_alreadyInitialized)
        {
            GetChildCount();

            GetChildrenTr();
            InstantiatePageCircle();
            SetMaxIndexText();
            SetCurrentIndexText();

            _alreadyInitialized = true;
        }

        ResetToFirstPage();
    }

    private void Start() 
    {
        // Start runs after the first OnEnable, so this lays out the newly spawned circles right
        // away.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_pageCircleContainer.GetComponent<RectTransform>());
    }

    void ResetToFirstPage()
    {
        foreach (Transform child in _childrenTr)
        {
            child.gameObject.SetActive(false);
        }
        foreach (SimpleSpriteToggle circle in _pageCircles)
        {
            circle.SetActive(false);
        }

        _childrenTr[0]?.gameObject.SetActive(true);
        _pageCircles[0]?.SetActive(true);

        _currentIndex = 0;
        SetCurrentIndexText();
    }

    void GetChildCount()
    {
        _childCount = _textesContainer.childCount;
    }

    void GetChildrenTr()
    {
        // The children are cached once, so children added later are not paged.
        _childrenTr = new Transform[_childCount];
        for (int i = 0; i < _childCount; i++)
        {
            _childrenTr[i] = _textesContainer.GetChild(i);
        }
    }

    void InstantiatePageCircle()
    {
        _pageCircles = new SimpleSpriteToggle[_childCount];
        for (int i = 0; i < _childCount; i++)
        {
            _pageCircles[i] = Instantiate(_pageCirclePrefab, _pageCircleContainer);
            // Only the first circle starts lit, matching page one.
            _pageCircles[i].SetActive(i == 0);
        }
    }

    void SetMaxIndexText()
    {
        _maxPageIndex.SetText(_childCount.ToString());
    }

    public void PreviousPage()
    {
        // No-op on the first page.
        if(_currentIndex > 0)
        {
            // The Show and LightUp helpers read _currentIndex, so they must run before the index
            // changes.
            ShowPreviousPage();
            LightUpPreviousPageCircle();
            DecrementCurrentPageIndex();
            SetCurrentIndexText();
        }
    }

    public void NextPage()
    {
        // No-op on the last page. With 4 pages, index 3 stops here.
        if(_currentIndex < _childCount - 1)
        {
            ShowNextPage();
            LightUpNextPageCircle();
            IncrementCurrentPageIndex();
            SetCurrentIndexText();
        }
    }

    void ShowPreviousPage()
    {
        _childrenTr[_currentIndex].gameObject.SetActive(false);
        _childrenTr[_currentIndex - 1].gameObject.SetActive(true);
    }

    void ShowNextPage()
    {
        _childrenTr[_currentIndex].gameObject.SetActive(false);
        _childrenTr[_currentIndex + 1].gameObject.SetActive(true);
    }

    void LightUpPreviousPageCircle()
    {
        _pageCircles[_currentIndex].SetActive(false);
        _pageCircles[_currentIndex - 1].SetActive(true);
    }

    void LightUpNextPageCircle()
    {
        _pageCircles[_currentIndex].SetActive(false);
        _pageCircles[_currentIndex + 1].SetActive(true);
    }

    void DecrementCurrentPageIndex()
    {
        _currentIndex--;
    }

    void IncrementCurrentPageIndex()
    {
        _currentIndex++;
    }

    void SetCurrentIndexText()
    {
        // The label is 1-based: index 0 shows 1, matching the total set from _childCount.
        _currentPageIndex.SetText((_currentIndex + 1).ToString());
    }
}
