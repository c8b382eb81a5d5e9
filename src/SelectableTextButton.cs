/*
 * Makes one link inside a TextMeshPro text act as a button. Hovering or selecting it wraps the
 * link's content in an extra-bold font tag, and leaving or deselecting removes that tag. A click,
 * or Enter while bold, looks up the definition for the link id in _tagInText and shows it in the
 * DefinitionController's popup. _isBold keeps wrapping and unwrapping paired, so repeated enter or
 * select events do not stack tags.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableTextButton : Selectable, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private TextMeshProUGUI _targetText;
    [SerializeField] private string _tagInText;
    
    private DefinitionController _definitionController;
    
    private List<int> _closingLinkTagIndexes = new List<int>();

    private int _indexOfOpeningLinkTag = -1;
    private int _closestClosingTagIndex = -1;
    private bool _isBold = false;

    private void Start()
    {
        if (_definitionController == null)
        {
            // ClickAction depends on this lookup of the first DefinitionController in the scene.
            _definitionController = FindObjectOfType<DefinitionController>();
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        AddBoldTagOnText();
    }
    public override void OnSelect(BaseEventData eventData)
    {
        AddBoldTagOnText();
    }
    
    public override void OnPointerExit(PointerEventData eventData)
    {
        RemoveBoldTagOnText();
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        RemoveBoldTagOnText();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        ClickAction();
    }

    void Update()
    {
        if (_isBold)
        {
            // Enter only acts while the link is highlighted, which lets keyboard selection trigger
            // it.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                ClickAction();
            }
        }
    }

    private void AddBoldTagOnText()
    {
        if (!_isBold)
        {
            _indexOfOpeningLinkTag = _targetText.text.IndexOf($"<link={_tagInText}>");
            // For example, "<link=a>word</link>" becomes "<link=a><font=...>word</link>". Then
            // "</font>" is inserted before the first "</link>" after the link's start, giving
            // "...word</font></link>". First throws if no closing tag follows.
            _targetText.text = _targetText.text.Replace($"<link={_tagInText}>", $"<link={_tagInText}><font=\"TMP-OpenSans-ExtraBold SDF\">");
            _closingLinkTagIndexes = _targetText.text.AllIndexesOf("</link>");
            _closestClosingTagIndex = _closingLinkTagIndexes.First(x => x > _indexOfOpeningLinkTag);
            _targetText.text = _targetText.text.Insert(_closestClosingTagIndex, "</font>");
            _isBold = true;
        }
    }
    private void RemoveBoldTagOnText()
    {
        if (_isBold)
        {
            _indexOfOpeningLinkTag = _targetText.text.IndexOf($"<link={_tagInText}>");
            _targetText.text = _targetText.text.Replace($"<link={_tagInText}><font=\"TMP-OpenSans-ExtraBold SDF\">", $"<link={_tagInText}>");
            _closingLinkTagIndexes = _targetText.text.AllIndexesOf("</font>");
            _closestClosingTagIndex = _closingLinkTagIndexes.First(x => x > _indexOfOpeningLinkTag);
            // 7 is the length of "</font>", and the first such tag after the link start is the one
            // added when bolding.
            _targetText.text = _targetText.text.Remove(_closestClosingTagIndex, 7);
            _isBold = false;
        }
    }
    

    private void ClickAction()
    {
        DefinitionData data = _definitionController.Get(_tagInText);
        _definitionController._popup.Show(data);
    }
}
