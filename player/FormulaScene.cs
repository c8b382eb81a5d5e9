// The formula testing scene (build index 1), as the Unity scene would hold it: FormulaTesting with its
// slider of minutes and its particle prefab. It reads the scenario that SimuManager carries.
using UnityEngine;
using static SceneKit;

public static class FormulaScene
{
    public static void Build()
    {
        var prefabs = Obj("Prefabs", null, false);
        var particle = Obj("Particle", prefabs);
        Add<Particle>(particle, "_renderer", Add<MeshRenderer>(particle), "_meshFilter", Add<MeshFilter>(particle));
        var testing = Obj("FormulaTesting");
        Add<FormulaTesting>(testing, "_slider", Slider("FormulaSlider", testing, 0, 2000, true), "_particlePrefab", particle);
    }
}
