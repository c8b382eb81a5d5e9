using System.Collections;
using UnityEngine;

/// <summary>
/// Controler permettant l'affichage des TimedData contenu dans la liste _datas.
/// </summary>
public class PopupWithTimeCodeController : MonoBehaviour
{
    [SerializeField]
    private TimedData[] _datas;

    [SerializeField] 
    private PopupPanel _popup;

    private int _index;
    private bool _active;
    
    /******************************************************************************************************************/
    public void StartShowPopups()
    /******************************************************************************************************************/
    {
        // Nothing starts without a panel and at least one timed entry.
        if (_popup != null && _datas != null && _datas.Length > 0)
        {
            _popup.SetCloseAction(this);
            StartCoroutine(ShowInformativePopup());
        }
    }

    private IEnumerator ShowInformativePopup()
    {
        _index = 0;
        _active = false;
        bool endReached = false;
        while (!endReached)
        {
            // Si le popup est affiché afficher le message selon le curDuration
            if (SimuManager.Instance.curDuration >= _datas[_index].timeCode  && !_active)
            {
                SimuManager.Instance.PauseSimu();
                _popup.Show(_datas[_index].description);
                _active = true;
            }

            // Si le dernier TimedData de la liste est affiché, on termine la boucle
            if (_index == _datas.Length - 1 && _active)
            {
                endReached = true;
            }

            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }

    /// <summary>
    /// Called by the popup's close button. It moves to the next entry and allows it to be shown.
    /// </summary>
    public void IncrementIndex()
    {
        _index++;
        _active = false;
        if (_index >= _datas.Length - 1)
        {
            _popup.RemoveCloseListener(this);
        }
    }
}
