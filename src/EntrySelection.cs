/*
 * Button handlers record in SimuManager whether the user chose class entry or free entry;
 * EndScreen later reads this choice.
 */
using UnityEngine;

public class EntrySelection : MonoBehaviour
{
    public void OnSelectClassEntry()
    {
        SimuManager.Instance.entryType = EntryType.Class;
    }
    
    public void OnSelectFreeEntry()
    {
        SimuManager.Instance.entryType = EntryType.Free;
    }
}
