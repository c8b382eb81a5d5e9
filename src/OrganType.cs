/// <summary>
/// None is 0. Show sorts organ counts in this order.
/// </summary>
public enum OrganType
{
    None,
    Stomach,
    Circulation,
    Liver,
    Bladder,
    Colon,
    Rectum,
    Lib
}
