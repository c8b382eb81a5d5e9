/*
 * Builds the result screen shown before the conclusion. When enabled, it grades the user's
 * main-board choices against the current objective held by SimuManager, writes the verdict text,
 * and fills in the title, the galenic form icon and the success or failure icon. The checks run in
 * a fixed order: drug type, then galenic form, then dose. The first check that fails picks the
 * message and ends grading.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PreConclusionScreen : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private Image _galenicFormIcon;
    [SerializeField] TextMeshProUGUI _objectiveResultText;

    [SerializeField] private Image _objectiveStateIcon;
    [SerializeField] private Sprite _successIcon;
    [SerializeField] private Sprite _failureIcon;
    
    /// <summary>
    /// Written only by ObjectiveResume. When grading is skipped, the flag keeps whatever value it
    /// last held, which is false on the first enable.
    /// </summary>
    private bool _experienceIsSuccess = false;

    private void OnEnable()
    {
        if (_objectiveResultText)
        {
            // Must run before the state icon is chosen below, because that choice reads
            // _experienceIsSuccess.
            ObjectiveResume();
        }

        if (_galenicFormIcon != null)
        {
            // Takes the icon for the user's galenic form from the first GalenicFormIconUtils found
            // in the scene, so one must be present.
            _galenicFormIcon.sprite = FindObjectOfType<GalenicFormIconUtils>().GetGalenicFormIcon(SimuManager.Instance.userMainBoardParams.galenicForm);
        }
        
        // The title is the drug enum name, the main-board dose in mg and the form's display name,
        // e.g. a 500 mg tablet reads "<drug> 500 mg (<tablet name>)".
        _title.SetText($"{SimuManager.Instance.userMainBoardParams.drugType} {SimuManager.Instance.userMainBoardParams.dosePA} mg ({GalenicFormNameFromEnum.GetNameFromEnum(SimuManager.Instance.userMainBoardParams.galenicForm)})");
        _objectiveStateIcon.sprite = (_experienceIsSuccess) ? _successIcon : _failureIcon;
        

    }

    /// <summary>
    /// Compares SimuManager.Instance.userMainBoardParams with curObjective and sets both the
    /// verdict text and _experienceIsSuccess. Each early return ends grading at the first failed
    /// check.
    /// </summary>
    private void ObjectiveResume()
    {
        // test if good drug
        if (SimuManager.Instance.curObjective.drugType !=  SimuManager.Instance.userMainBoardParams.drugType)
        {
            _objectiveResultText?.SetText("L'objectif n'est pas atteint : le PA n'est pas celui indiqué pour cette situation.");
            _experienceIsSuccess = false;
            return;
        }
        // test galenic form
        if (SimuManager.Instance.curObjective.galenicForm !=  SimuManager.Instance.userMainBoardParams.galenicForm)
        {
            // The message for a wrong form depends on the active objective, identified by
            // curObjective.index. Cases that break out reach the shared failure assignment after
            // this switch.
            switch (SimuManager.Instance.curObjective.index)
            {
                case 0:
                    _objectiveResultText?.SetText("L'objectif n'est pas atteint : la dose de PA doit arriver immédiatement dans la circulation sanguine.");
                    break;
                case 1:
                    // For objective 1, an intravenous injection gets the self-administration
                    // message. Any other wrong form gets the faster-absorption message.
                    if (SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Intravenous_Injection)
                    {
                        _objectiveResultText?.SetText("L'objectif n'est pas atteint : le patient n'a pas les compétences requises pour s'administrer le PA sous cette forme galénique.");
                        _experienceIsSuccess = false;
                        return;
                    }
                    _objectiveResultText?.SetText("L'objectif n'est pas atteint : la dose de PA doit arriver plus rapidement dans la circulation sanguine.");
                    break;
                case 2:
                    // Objective 2 picks its message from the chosen form. A gastro-resistant
                    // tablet returns before any text or flag is written.
                    switch (SimuManager.Instance.userMainBoardParams.galenicForm)
                    {
                        case GalenicForm.Gastro_Resistant_Tablet:
                            return;
                        case GalenicForm.Tablet:
                            _objectiveResultText?.SetText("L'objectif n'est pas atteint : le PA est entièrement détruit par les sucs gastriques et n'est pas absorbé par l'organisme.");
                            break;
                        case GalenicForm.Intravenous_Injection:
                            _objectiveResultText?.SetText("L'objectif n'est pas atteint : le patient n'a pas les compétences requises pour s'administrer le PA sous cette forme galénique.");
                            break;
                        case GalenicForm.Suppository:
                            _objectiveResultText?.SetText("L'objectif n'est pas atteint : la forme galénique choisie est contre-indiquée dans cette situation. En effet, le patient est pris de diarrhées et risque d’éliminer le PA avant qu’il arrive dans la circulation sanguine et ait un effet pharmacologique.");
                            break;
                        default:
                            break;
                    }
                    _experienceIsSuccess = false;
                    return;
                case 3:
                    // For objective 3, the oral forms share the vomiting message.
                    if (SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Oral_Solution ||
                        SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Tablet ||
                        SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Gastro_Resistant_Tablet)
                    {
                        _objectiveResultText?.SetText("L'objectif n'est pas atteint : la forme galénique choisie est contre-indiquée dans cette situation. En effet, le patient est pris de vomissements et risque d’éliminer le PA avant qu’il arrive dans la circulation sanguine et ait un effet pharmacologique.");
                        _experienceIsSuccess = false;
                        return;
                    }
                    // Forms matching neither test break out and reach the shared failure
                    // assignment without a new message.
                    if (SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Intravenous_Injection)
                    {
                        _objectiveResultText?.SetText("L'objectif n'est pas atteint : le patient n'a pas les compétences requises pour s'administrer le PA sous cette forme galénique.");
                        _experienceIsSuccess = false;
                        return;
                    }
                    break;
                // Objective indexes other than 0 to 3 return without writing text or the flag.
                default:
                    return;
            }
            _experienceIsSuccess = false;
            return;
        }
        // test dosage
        if (SimuManager.Instance.doseMg < SimuManager.Instance.curObjective.dosePA)
        {
            // The dose check uses SimuManager.Instance.doseMg rather than the main-board dose.
            // With an objective of 500 mg, 400 gives this under-dose message, 600 gives the
            // overdose one, and only exactly 500 passes.
            _objectiveResultText?.SetText("L'objectif n'est pas atteint : une dose de PA insuffisante est arrivée dans la circulation sanguine. Elle se trouve en dessous du seuil thérapeutique et ne permet pas d'avoir un effet pharmacologique.");
            _experienceIsSuccess = false;
        }else  if (SimuManager.Instance.doseMg > SimuManager.Instance.curObjective.dosePA)
        {
            _objectiveResultText?.SetText("L'objectif n'est pas atteint : un surdosage de PA a été administré. Lorsqu'un patient prend une quantité supérieure à celle recommandée, il y a un surdosage. Cet excès de PA peut alors devenir dangereux et entraîner des effets indésirables chez le patient.");
            _experienceIsSuccess = false;
        }
        else
        {
            // Reached only when drug, form and dose all match the objective. This is the one path
            // that sets the flag true.
            _objectiveResultText?.SetText("L'objectif est atteint ! Le patient est soulagé de son mal de tête.");
            _experienceIsSuccess = true;
        }
    }
}
