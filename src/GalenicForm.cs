/// <summary>
/// None is 0, so an unset field reads as no form.
/// </summary>
public enum GalenicForm
{
    None,
    Tablet,
    Gastro_Resistant_Tablet,
    Intravenous_Injection,
    Suppository,
    Oral_Solution
}
