/// <summary>
/// Carries one session's choice: drug type, galenic form, an index and a dosePA amount. Its static
/// helpers turn a DrugType into a display name, giving an empty string for any value other than the
/// two listed, and pass galenic form naming to GalenicFormNameFromEnum.
/// </summary>
public struct Objective
{
    public DrugType drugType;
    public GalenicForm galenicForm;
    public int index;
    public int dosePA;

    public Objective(DrugType type, GalenicForm form, int i, int dose)
    {
        drugType = type;
        galenicForm = form;
        index = i;
        dosePA = dose;
    }

    public static string GetDrugTypeName(DrugType drugType)
    {
        switch (drugType)
        {
            case DrugType.Patarémacol:
                return "Patarémacol";
            case DrugType.Phormine:
                return "Phormine";
            default:
                return string.Empty;
        }
    }

    public static string GetGalenicFormName(GalenicForm galenicForm)
    {
        return GalenicFormNameFromEnum.GetNameFromEnum(galenicForm);
    }
}
