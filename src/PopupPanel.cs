using System.Text.RegularExpressions;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rectangle = Shapes.Rectangle;

/// <summary>
/// Controler :information popup.
/// Des tips pour le joueur pour lui donné des informations déjà données lors de l'animation.
/// timeCode DU PopupWithTimeCodeController correspond au jour auquel le popup sera affiché.
/// La simulation ne peut être jouer avec ce popup ouvert.
/// Le tableau didactif permet d'obtenir une définition par un clic sur un word du popup qui contient
/// un lien DefinitionData specifiant la clé.
/// </summary>
public class PopupPanel : MonoBehaviour
{
    /******************************************************************************************************************/
    // VARIABLES //
    /******************************************************************************************************************/

    [SerializeField]
    private TextMeshProUGUI _description;

    [SerializeField]
    private Button _closeButton;

    private DefinitionData _data;
    private DefinitionController _definitionController;
    private bool _alreadyBindCloseAction;
    UnityEngine.Events.UnityAction closeAction;

    /******************************************************************************************************************/
    // MONOBEHAVIOUR METHODS //
    /******************************************************************************************************************/
    private void Start()
    /******************************************************************************************************************/
    {
        // Looked up once. SubPopup uses it to chain to the next definition.
        if (_definitionController == null && FindObjectOfType<DefinitionController>() != null)
        {
            _definitionController = FindObjectOfType<DefinitionController>();
        }
    }

    /******************************************************************************************************************/
    // MAIN METHODS //
    /******************************************************************************************************************/
    public void Show(DefinitionData data)
    /******************************************************************************************************************/
    {
        //Transform text
        data.Description = Regex.Unescape(data.Description);
        // Transform data
        _description?.SetText(data.Description);

        Show();
        // Stored so ClosePopup can check the key of the definition being shown.
        _data = data;
    }
    /******************************************************************************************************************/
    public void Show(string description)
    /******************************************************************************************************************/
    {
        // A text without a key, so ClosePopup hides the panel.
        Show(new DefinitionData { Description = description });
    }
    /******************************************************************************************************************/
    private void Show()
    /******************************************************************************************************************/
    {
        // Show object
        gameObject.SetActive(true);
    }
    /******************************************************************************************************************/
    private void Hide()
    /******************************************************************************************************************/
    {
        // Hide object
        gameObject.SetActive(false);
    }
    /******************************************************************************************************************/
    public void ClosePopup()
    /******************************************************************************************************************/
    {
        // Closing the galenic form definition opens the excipient definition instead of hiding the
        // panel.
        if (_data.Key == "galenicform")
        {
            SubPopup("excipient");
            return;
        }

        Hide();
    }
    
    /******************************************************************************************************************/
    private void SubPopup(string nextKey) 
    /******************************************************************************************************************/
    {
        // If the controller's popup is this panel, _data becomes the excipient entry, so the next
        // close hides the panel.
        DefinitionData data = _definitionController.Get(nextKey);
        _definitionController._popup.Show(data);
    }

    /// <summary>
    /// Each call adds the increment again to closeAction and registers that delegate again on the
    /// button.
    /// </summary>
    public void SetCloseAction(PopupWithTimeCodeController controller)
    {
        closeAction += controller.IncrementIndex;
        _closeButton.onClick.AddListener(closeAction);
    }

    public void RemoveCloseListener(PopupWithTimeCodeController controller)
    {
        // RemoveListener needs the same delegate that was added, so it must run before the -=
        // builds a new one.
        _closeButton.onClick.RemoveListener(closeAction);
        closeAction -= controller.IncrementIndex;
    }
}
