using System;

/// <summary>
/// [Serializable] lets Unity serialize the public Key and Description fields.
/// </summary>
[Serializable]
public class DefinitionData
{
    public string Key;
    public string Description;
}
