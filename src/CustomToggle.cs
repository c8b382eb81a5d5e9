/*
 * A Toggle that swaps between an off and an on background object and recolors its label to match
 * isOn whenever the value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomToggle : Toggle
{
    [SerializeField] private GameObject _offBg;
    [SerializeField] private GameObject _onBg;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private Color _offColor;
    [SerializeField] private Color _onColor;

    protected override void Start()
    {
        base.Start();

        // The listener is added in Start, so the visuals follow only later value changes. Before
        // the first change, the look is whatever the scene set up.
        onValueChanged.AddListener((bool a) =>
        {
            UpdateVisual(this);
        });
    }

    private void UpdateVisual(Toggle toggle)
    {
        if (isOn == true)
        {
            _offBg.SetActive(false);
            _onBg.SetActive(true);
            _name.color = _onColor;
        }
        else
        {
            _offBg.SetActive(true);
            _onBg.SetActive(false);
            _name.color = _offColor;
        }
    }
}
