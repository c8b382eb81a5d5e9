/// <summary>
/// Both paracetamol scenarios pass Patarémacol to their base.
/// </summary>
public enum DrugType
{
    Patarémacol,
    Phormine
}
