/*
 * Holds the serialized definitions and a popup. Get returns the first definition whose Key equals
 * the key, or default when none matches.
 */
using System.Linq;
using UnityEngine;

public class DefinitionController : MonoBehaviour
{
    [SerializeField] private DefinitionData[] _definitions;
    public PopupPanel _popup;

    public DefinitionData Get(string key)
    {
        return _definitions.FirstOrDefault(k => k.Key == key);
    }
}
