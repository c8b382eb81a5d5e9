/// <summary>
/// Class is 0, the default of an unset field.
/// </summary>
public enum EntryType
{
    Class,
    Free
}
