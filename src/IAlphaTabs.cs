using System;

public interface IAlphaTabs
{
    int TabCount();
    /// <summary>
    /// From 0 (hidden) to 1 (fully shown).
    /// </summary>
    float TabAlpha(int index);
    event Action OnAlphaChanged;
}
