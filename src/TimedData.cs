using System;

[Serializable]
public class TimedData
{
    /// <summary>
    /// In minutes, compared with SimuManager.curDuration.
    /// </summary>
    public float timeCode;
    public string description;
}
