/*
 * Holds Inspector-set distances, one for each state change (liberated, absorbed, degraded,
 * eliminated by bladder or by rectum). Each galenic form has a set for the 2D compartment view and
 * a set for the 3D organ view. The object is a singleton that persists across scene loads. Each
 * getter reads the galenic form from SimuManager.Instance.userMainBoardParams and uses its is2D
 * flag to choose between the compartmental and organ values, so SimuManager must exist before any
 * getter is called. Forms outside the four handled cases give 0.
 */
using UnityEngine;

public class StateChangeDistanceDatas : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so code reading it during another object's Awake still finds null.
    /// </summary>
    public static StateChangeDistanceDatas Instance;
    
    [Header("2D Tablet datas")]
    public float TabletCompartimentalLiberatedDistance;
    public float TabletCompartimentalAbsorbedDistance;
    public float TabletCompartimentalDegradedDistance;
    public float TabletCompartimentalEliminatedByBladderDistance;
    public float TabletCompartimentalEliminatedByRectumDistance;
    
    /// <summary>
    /// The Capsule fields serve GalenicForm.Gastro_Resistant_Tablet in every getter below.
    /// </summary>
    [Header("2D Capsule datas")]
    public float CapsuleCompartimentalLiberatedDistance;
    public float CapsuleCompartimentalAbsorbedDistance;
    public float CapsuleCompartimentalDegradedDistance;
    public float CapsuleCompartimentalEliminatedByBladderDistance;
    public float CapsuleCompartimentalEliminatedByRectumDistance;
    
    [Header("2D Injection datas")]
    public float InjectionCompartimentalLiberatedDistance;
    public float InjectionCompartimentalAbsorbedDistance;
    public float InjectionCompartimentalDegradedDistance;
    public float InjectionCompartimentalEliminatedByBladderDistance;
    public float InjectionCompartimentalEliminatedByRectumDistance;
    
    [Header("2D Suppository datas")]
    public float SuppositoryCompartimentalLiberatedDistance;
    public float SuppositoryCompartimentalAbsorbedDistance;
    public float SuppositoryCompartimentalDegradedDistance;
    public float SuppositoryCompartimentalEliminatedByBladderDistance;
    public float SuppositoryCompartimentalEliminatedByRectumDistance;

    /// <summary>
    /// The Organ fields are the values returned when is2D is false.
    /// </summary>
    [Header("3D Tablet datas")]
    public float TabletOrganLiberatedDistance;
    public float TabletOrganAbsorbedDistance;
    public float TabletOrganDegradedDistance;
    public float TabletOrganEliminatedByBladderDistance;
    public float TabletOrganEliminatedByRectumDistance;
    
    [Header("3D Capsule datas")]
    public float CapsuleOrganLiberatedDistance;
    public float CapsuleOrganAbsorbedDistance;
    public float CapsuleOrganDegradedDistance;
    public float CapsuleOrganEliminatedByBladderDistance;
    public float CapsuleOrganEliminatedByRectumDistance;
    
    [Header("3D Injection datas")]
    public float InjectionOrganLiberatedDistance;
    public float InjectionOrganAbsorbedDistance;
    public float InjectionOrganDegradedDistance;
    public float InjectionOrganEliminatedByBladderDistance;
    public float InjectionOrganEliminatedByRectumDistance;
    
    [Header("3D Suppository datas")]
    public float SuppositoryOrganLiberatedDistance;
    public float SuppositoryOrganAbsorbedDistance;
    public float SuppositoryOrganDegradedDistance;
    public float SuppositoryOrganEliminatedByBladderDistance;
    public float SuppositoryOrganEliminatedByRectumDistance;

    private void Start()
    {
        // The first instance to run Start keeps itself; any later one destroys its GameObject,
        // which also discards its own distance values.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Released

    public float GetLiberatedDistance(bool is2D)
    {
        // For example, a Tablet with is2D true returns TabletCompartimentalLiberatedDistance, and
        // with is2D false returns TabletOrganLiberatedDistance.
        switch (SimuManager.Instance.userMainBoardParams.galenicForm)
        {
            case GalenicForm.Tablet:
                return is2D ? TabletCompartimentalLiberatedDistance : TabletOrganLiberatedDistance;
            case GalenicForm.Gastro_Resistant_Tablet:
                return is2D ? CapsuleCompartimentalLiberatedDistance : CapsuleOrganLiberatedDistance;
            case GalenicForm.Intravenous_Injection:
                return is2D ? InjectionCompartimentalLiberatedDistance : InjectionOrganLiberatedDistance;
            case GalenicForm.Suppository:
                return is2D ? SuppositoryCompartimentalLiberatedDistance : SuppositoryOrganLiberatedDistance;
            default:
                return 0f;
        }
    }

    public float GetAbsorbedDistance(bool is2D)
    {
        // The form is read from userMainBoardParams on every call, so changing the user's form
        // changes the next result.
        switch (SimuManager.Instance.userMainBoardParams.galenicForm)
        {
            case GalenicForm.Tablet:
                return is2D ? TabletCompartimentalAbsorbedDistance : TabletOrganAbsorbedDistance;
            case GalenicForm.Gastro_Resistant_Tablet:
                return is2D ? CapsuleCompartimentalAbsorbedDistance : CapsuleOrganAbsorbedDistance;
            case GalenicForm.Intravenous_Injection:
                return is2D ? InjectionCompartimentalAbsorbedDistance : InjectionOrganAbsorbedDistance;
            case GalenicForm.Suppository:
                return is2D ? SuppositoryCompartimentalAbsorbedDistance : SuppositoryOrganAbsorbedDistance;
            default:
                return 0f;
        }
    }

    public float GetDegradedDistance(bool is2D)
    {
        // A form matching none of the four cases returns 0 rather than throwing.
        switch (SimuManager.Instance.userMainBoardParams.galenicForm)
        {
            case GalenicForm.Tablet:
                return is2D ? TabletCompartimentalDegradedDistance : TabletOrganDegradedDistance; 
            case GalenicForm.Gastro_Resistant_Tablet:
                return is2D ? CapsuleCompartimentalDegradedDistance : CapsuleOrganDegradedDistance; 
            case GalenicForm.Intravenous_Injection:
                return is2D ? InjectionCompartimentalDegradedDistance : InjectionOrganDegradedDistance; 
            case GalenicForm.Suppository:
                return is2D ? SuppositoryCompartimentalDegradedDistance : SuppositoryOrganDegradedDistance;
            default:
                return 0f;
        }
    }

    public float GetEliminatedByBladderDistance(bool is2D)
    {
        // Bladder distances are chosen with the same form and flag pattern as the other getters.
        switch (SimuManager.Instance.userMainBoardParams.galenicForm)
        {
            case GalenicForm.Tablet:
                return is2D ? TabletCompartimentalEliminatedByBladderDistance : TabletOrganEliminatedByBladderDistance; 
            case GalenicForm.Gastro_Resistant_Tablet:
                return is2D ? CapsuleCompartimentalEliminatedByBladderDistance : CapsuleOrganEliminatedByBladderDistance; 
            case GalenicForm.Intravenous_Injection:
                return is2D ? InjectionCompartimentalEliminatedByBladderDistance : InjectionOrganEliminatedByBladderDistance; 
            case GalenicForm.Suppository:
                return is2D ? SuppositoryCompartimentalEliminatedByBladderDistance : SuppositoryOrganEliminatedByBladderDistance;
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Despite its name, this getter returns the EliminatedByRectum fields for each form.
    /// </summary>
    public float GetEliminatedByColonDistance(bool is2D)
    {
        switch (SimuManager.Instance.userMainBoardParams.galenicForm)
        {
            case GalenicForm.Tablet:
                return is2D ? TabletCompartimentalEliminatedByRectumDistance : TabletOrganEliminatedByRectumDistance; 
            case GalenicForm.Gastro_Resistant_Tablet:
                return is2D ? CapsuleCompartimentalEliminatedByRectumDistance : CapsuleOrganEliminatedByRectumDistance; 
            case GalenicForm.Intravenous_Injection:
                return is2D ? InjectionCompartimentalEliminatedByRectumDistance : InjectionOrganEliminatedByRectumDistance; 
            case GalenicForm.Suppository:
                return is2D ? SuppositoryCompartimentalEliminatedByRectumDistance : SuppositoryOrganEliminatedByRectumDistance;
            default:
                return 0f;
        }
    }
}
