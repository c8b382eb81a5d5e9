using System;

/// <summary>
/// One stop of a particle: the organ it goes to and the minute it is due there.
/// </summary>
[Serializable]
public struct LifeStep
{
    public OrganType organ;
    public float timeCode;
}
