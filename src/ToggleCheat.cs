/*
 * On each enable, fires the Animator trigger named by _stateName and marks the sibling ToggleC as
 * the selected toggle in its group.
 */
using UnityEngine;

public class ToggleCheat : MonoBehaviour
{
    [SerializeField] private string _stateName = "Selected";

    private Animator _animator;
    private ToggleC _toggleC;

    private void OnEnable()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        if (_toggleC == null)
        {
            _toggleC = GetComponent<ToggleC>();
        }

        _animator?.SetTrigger(_stateName);

        if (_toggleC)
        {
            _toggleC.toggleGroup.SetSelected(_toggleC);
        }
    }
}
