using UnityEngine;

public static class GalenicFormNameFromEnum
{
    // Convert GalenicForm Enum in French String
    // Result is set to string.Empty if the GalenicForm isn't of a valid value.
    public static string GetNameFromEnum(GalenicForm form)
    {
        string res = string.Empty;
        
        switch (form)
        {
            case GalenicForm.Tablet:
                res = "comprimé";
                break;
            case GalenicForm.Gastro_Resistant_Tablet:
                res = "gélule gastrorésistante";
                break;
            case GalenicForm.Intravenous_Injection:
                res = "injection intraveineuse";
                break;
            case GalenicForm.Suppository:
                res = "suppositoire";
                break;
        }

        return res;
    }
}
