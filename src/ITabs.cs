using System;

public interface ITabs
{
    int TabCount();
    int SelectedTab();
    event Action OnSelectedChanged;
}
