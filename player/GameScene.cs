// The game's scene (build index 0), as the Unity scene would hold it: the real classes, their
// fields wired, and the buttons wired as a scene's OnClick would be. Art and sound are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using Assets.Sandbox;
using BLINDED_AM_ME;
using Ralridor.Controller;
using Shapes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the game scene in one pass. Every Reset&lt;T&gt; call in the Build methods below adds to
/// the shared resets list, and BuildEnd hands a snapshot of that list to the ResetController, so
/// BuildEnd has to run after every other builder.
/// </summary>
public static class GameScene
{
    /// <summary>Speeds of the speed toggles: at 60, one real second is one simulated minute.</summary>
    public static readonly float[] Speeds = { 60f, 300f, 1200f };

    /// <summary>
    /// One entry per objective, in the same order as the Objective1 to Objective4 buttons. Texts
    /// copies the array three times, for the board, the resume and the animation, so each screen
    /// gets its own text objects in this order.
    /// </summary>
    static readonly string[] ObjectiveDescriptions =
    {
        "Objectif 1 : soulager au plus vite une douleur intense.",
        "Objectif 2 : soulager un mal de tête ; le patient se soigne seul.",
        "Objectif 3 : soulager un patient pris de diarrhées.",
        "Objectif 4 : soulager un patient pris de vomissements.",
    };

    /// <summary>
    /// Indexed by row position in timedTexts, so both arrays must keep the order tablet,
    /// gastro-resistant, injection, suppository. It is used only to build the names of the popup
    /// controller objects.
    /// </summary>
    static readonly string[] FormNames = { "Tablet", "GastroResistant", "Injection", "Suppository" };

    /// <summary>
    /// This list is static, so it outlives a single Build. Any component registered through
    /// Reset&lt;T&gt; ends up in the ResetController's array.
    /// </summary>
    static readonly List<Resetable> resets = new List<Resetable>();

    public static void Build()
    {
        // The clear has to come before the first Reset<T> call. Otherwise a rebuilt scene would
        // pass the ResetController components left over from the previous scene.
        resets.Clear();
        // A scene built again comes back at the board, since SimuManager kept the session.
        bool backToBoard = SimuManager.Instance != null;

        // backToBoard is read before this line adds a new SimuManager, so it reflects a manager
        // that already existed when Build began.
        Add<SimuManager>(Obj("SimuManager"));
        // Hands the distance data component to the reflection loop below.
        var distances = Add<StateChangeDistanceDatas>(Obj("StateChangeDistanceDatas"));
        // GetFields() with no flags returns the public fields. The Where keeps only the float
        // ones, so each public float is set to 1 and fields of any other type keep their defaults.
        foreach (var f in typeof(StateChangeDistanceDatas).GetFields().Where(f => f.FieldType == typeof(float)))
            f.SetValue(distances, 1f);
        // The four icon sprites are placeholder assets looked up by name. Only the field names tie
        // them to the tablet, gastro-resistant, injection and suppository forms.
        Add<GalenicFormIconUtils>(Obj("GalenicFormIconUtils"), "_tabletIcon", Sprite("tablet icon"),
            "_tabletGrIcon", Sprite("gastro-resistant icon"), "_injectionIcon", Sprite("injection icon"),
            "_suppositoryIcon", Sprite("suppository icon"));
        // The UI needs an EventSystem in the scene, or the buttons and toggles below never receive
        // clicks.
        Add<EventSystem>(Obj("EventSystem"));
        // The camera object is created and tagged before its Camera component is added.
        var camera = Obj("MainCamera");
        // Camera.main finds a camera through the "MainCamera" tag.
        camera.tag = "MainCamera";
        // The tag was set on the line above, so this Camera is the one Camera.main returns.
        Add<Camera>(camera);

        // Every screen is a child of this canvas. Only EntryScreen is created without the false
        // flag, and the buttons below switch screens by turning them on and off.
        var canvas = Obj("Canvas");
        var entry = Obj("EntryScreen", canvas);
        var welcome = Obj("WelcomePopup", canvas, false);
        var objectives = Obj("ObjectiveScreen", canvas, false);
        var classBoard = Obj("ClassBoard", canvas, false);
        var freeBoard = Obj("FreeBoard", canvas, false);
        var resume = Obj("ResumeScreen", canvas, false);
        var animation = Obj("AnimationScreen", canvas, false);
        var preConclusion = Obj("PreConclusionScreen", canvas, false);
        var end = Obj("EndScreen", canvas, false);

        // Entry
        var welcomeContent = Obj("WelcomeContent", welcome, false);
        // The popup's background image sits on the welcome object. The content's transform is what
        // Popup_In_Out moves in and out.
        var welcomeInOut = Add<Popup_In_Out>(welcome, "_background", Image("WelcomeBackground", welcome), "_target", welcomeContent.transform);
        var entrySelection = Add<EntrySelection>(entry);
        Text("EntryTitle", entry, "Le devenir du médicament");
        // The class entry records the choice with EntrySelection first, then hides the entry
        // screen and shows the objectives.
        var classEntry = Button("ClassEntryButton", entry, "Entrée classe", () =>
        {
            // The choice is recorded before any screen is switched.
            entrySelection.OnSelectClassEntry();
            entry.SetActive(false);
            objectives.SetActive(true);
        });
        // The free entry does the same switch as the class entry. It also pops the welcome popup
        // in over the objective screen.
        Button("FreeEntryButton", entry, "Entrée libre", () =>
        {
            entrySelection.OnSelectFreeEntry();
            entry.SetActive(false);
            objectives.SetActive(true);
            // PopIn runs after objectives is activated, so the popup opens on top of the objective
            // screen.
            welcomeInOut.PopIn();
        });
        // SelecteMe is put on the class entry button and on no other.
        Add<SelecteMe>(classEntry.gameObject);
        // LinkOpener reads the link tag in this text's markup.
        Add<LinkOpener>(Text("CreditsText", entry,
            "En savoir plus : <link=https://fr.wikipedia.org/wiki/Pharmacocin%C3%A9tique>la pharmacocinétique</link>").gameObject);
        // MailOpener reads the link tags in this text, and its mail body is preset to a short
        // greeting.
        Add<MailOpener>(Text("ContactText", entry, "<link=contact@devenir-du-medicament.fr>Nous écrire</link> ou " +
            "<link=https://fr.wikipedia.org/wiki/M%C3%A9dicament>lire</link>").gameObject, "_mailBody", "Bonjour,");

        // The greeting sits inside welcomeContent, so it moves in and out with the popup.
        Text("WelcomeText", welcomeContent, "Bienvenue ! Choisis un objectif, puis prescris un médicament.");
        // The help pages are built inside welcomeContent too, before the close button, so they
        // come first among its children.
        BuildPages(welcomeContent);
        // The close button can only be wired after welcomeInOut exists, because its click calls
        // that component's PopOut. It sits inside the content, so it pops out together with it.
        Set(welcomeInOut, "_closeButton", Button("WelcomeCloseButton", welcomeContent, "OK", welcomeInOut.PopOut));
        // FreeEntryWlelcomePopup gets the same content object that Popup_In_Out animates.
        Add<FreeEntryWlelcomePopup>(welcome, "_content", welcomeContent);

        // Objectives
        var objectiveSelection = Add<ObjectiveSelection>(objectives, "_mainBoardClassEntry", classBoard, "_mainBoardFreeEntry", freeBoard);
        // The objective screen's title sits above its four buttons.
        Text("ObjectiveTitle", objectives, "Choisis un objectif");
        // ObjectiveSelection holds both boards, so one set of four buttons serves both the class
        // entry and the free entry.
        Button("Objective1Button", objectives, "Objectif 1", objectiveSelection.OnObjective1);
        // Same pattern as Objective1: one button calls one method.
        Button("Objective2Button", objectives, "Objectif 2", objectiveSelection.OnObjective2);
        // Same pattern: the third button calls OnObjective3.
        Button("Objective3Button", objectives, "Objectif 3", objectiveSelection.OnObjective3);
        // Same pattern: the fourth button calls OnObjective4.
        Button("Objective4Button", objectives, "Objectif 4", objectiveSelection.OnObjective4);

        // The class board and the free board are built the same way, and both lead to the same
        // resume screen.
        BuildBoard(classBoard, resume);
        // The free board gets its own set of controls and its own resets, but shares the resume
        // screen with the class board.
        BuildBoard(freeBoard, resume);
        // The definitions popup lives on the canvas, not on any one screen. Its keys must match
        // the link tags written into the resume's glossary text.
        BuildDefinitions(canvas);
        // The resume screen is built before the animation screen, and its button hands over to the
        // animation.
        BuildResume(resume, animation);
        // BuildAnimation creates the graph lines named LiberatedLine to EliminatedLine that
        // BuildEnd later looks up by name.
        BuildAnimation(animation, preConclusion);
        // The pre-conclusion screen needs both the animation screen and the end screen, because
        // its button hides the first and shows the second.
        BuildPreConclusion(preConclusion, animation, end);
        // BuildEnd must stay last. It reads the lines made by BuildAnimation through Find, and it
        // snapshots resets, so any Reset<T> called after it would never be reset.
        BuildEnd(end, animation, classBoard, freeBoard);

        // When a session already existed, the entry screen is skipped. The board that matches the
        // stored entry type is shown instead.
        if (backToBoard)
        {
            // Hiding the entry screen keeps it from showing under the board.
            entry.SetActive(false);
            (SimuManager.Instance.entryType == EntryType.Class ? classBoard : freeBoard).SetActive(true);
        }
    }

    /// <summary>
    /// Adds a Resetable with any extra field values, sets whether it belongs to the animation
    /// screen, and registers it. All calls for objects under the animation screen pass true, and
    /// all calls for the board and resume pass false.
    /// </summary>
    static void Reset<T>(GameObject go, bool onAnimationScreen, params object[] fields) where T : Resetable
    {
        // The extra fields are set through Add before _isOnAnimationScreen is set and before the
        // component is registered.
        var r = Add<T>(go, fields);
        // _isOnAnimationScreen is set after Add, so it applies whatever fields were passed.
        Set(r, "_isOnAnimationScreen", onAnimationScreen);
        // The component is registered in the shared list that BuildEnd snapshots.
        resets.Add(r);
    }

    /// <summary>
    /// Runs once for each board. Both boards get their own MainBoard, controls and resets, but
    /// share the resume screen.
    /// </summary>
    static void BuildBoard(GameObject board, GameObject resume)
    {
        // MainBoard is added first, because the buttons below bind to its methods.
        var mainBoard = Add<MainBoard>(board);
        // This board's own copies of the four objective texts.
        var descriptions = Texts(board, "BoardObjective", ObjectiveDescriptions);
        // The button labelled Patarémacol calls SelectDrug_Domipral. This binding, not the label,
        // decides which drug the button selects.
        Button("PataremacolButton", board, "Patarémacol", mainBoard.SelectDrug_Domipral);
        // The button labelled Phormine calls SelectDrug_Kepofrotene.
        Button("PhormineButton", board, "Phormine", mainBoard.SelectDrug_Kepofrotene);
        // One button per galenic form, in the order tablet, gastro-resistant, injection,
        // suppository.
        Button("TabletButton", board, "Comprimé", mainBoard.SelectGalenicForm_Tablet);
        Button("GastroResistantButton", board, "Gélule gastrorésistante", mainBoard.SelectGalenicForm_Gastro_Resistant_Tablet);
        Button("InjectionButton", board, "Injection intraveineuse", mainBoard.SelectGalenicForm_Intravenous_Injection);
        Button("SuppositoryButton", board, "Suppositoire", mainBoard.SelectGalenicForm_Suppository);
        // The dose slider runs from 0 to 15. The resume's dose clip arrays hold 15 entries each,
        // at steps of 100 mg and 10 mg. The overdose texts name 1000 mg and 100 mg, which are both
        // the tenth of those steps.
        var slider = Slider("DoseSlider", board, 0, 15, true);
        // Starts empty, like the concentration text below it.
        var doseText = Text("DoseText", board, "");
        var concentration = Text("ConcentrationText", board, "");
        // Administering calls MainBoard.AdministerToPatient. The board is given the resume screen
        // as _screenToOpen.
        var start = Button("StartButton", board, "Administrer", mainBoard.AdministerToPatient);
        // The start button also carries an Animator and an Image on its own GameObject.
        Add<Animator>(start.gameObject);
        Add<Image>(start.gameObject);
        // The overdose popup starts inactive. Only the alert button below opens it.
        var overdose = Obj("OverdosePopup", board, false);
        // The alert button opens the overdose popup and is passed false at creation. MainBoard
        // receives its GameObject, not the Button.
        var alert = Button("AlertButton", board, "Attention : surdosage", () => overdose.SetActive(true), false);
        // OverdoseWarningPopup holds one warning text for each drug.
        Add<OverdoseWarningPopup>(overdose,
            "_pataText", Text("OverdosePataText", overdose, "Au-delà de 1000 mg de Patarémacol, le patient risque un surdosage."),
            "_phorText", Text("OverdosePhorText", overdose, "Au-delà de 100 mg de Phormine, le patient risque un surdosage."));
        // Closing the overdose popup only hides it. The dose is left as it was.
        Button("OverdoseCloseButton", overdose, "Modifier la dose", () => overdose.SetActive(false));
        // The wiring is done after every child exists. _doseTextBaseColor is black, and
        // _alertPopup is the same object the alert button opens.
        Set(mainBoard, "_objectivesDescription", descriptions, "_doseSlider", slider, "_doseText", doseText,
            "_massicConcentration", concentration, "_doseTextBaseColor", Color.black, "_startButton", start,
            "_alertButton", alert.gameObject, "_screenToOpen", resume, "_alertPopup", overdose);
        // Resets for the board use false, since the board is not under the animation screen.
        Reset<ResetMainBoardData>(board, false);
        // The dose slider is reset through its own Resetable.
        Reset<ResetSlider>(slider.gameObject, false);
        // On reset, the overdose popup goes back to inactive.
        Reset<ResetActiveState>(overdose, false, "_isActiveByDefault", false);
    }

    /// <summary>
    /// Builds the summary shown after the board, from its texts, icons and narration clips to the
    /// button that starts the animation.
    /// </summary>
    static void BuildResume(GameObject resume, GameObject animation)
    {
        // MainBoardResume gets all its references in the single Set call below.
        var mainBoardResume = Add<MainBoardResume>(resume);
        // Both narration AudioSources sit on this child object.
        var audio = Obj("ResumeAudio", resume);
        // The drug texts are ordered Patarémacol then Phormine. The form texts follow the board's
        // order. The dose clips come from Range(1, 15): for example i = 3 gives "300 mg" for
        // Patarémacol and "30 mg" for Phormine, up to "1500 mg" and "150 mg".
        Set(mainBoardResume,
            "_objectivesDescription", Texts(resume, "ResumeObjective", ObjectiveDescriptions),
            "_galenicFormIcon", Image("ResumeFormIcon", resume),
            "_title", Text("ResumeTitle", resume, ""),
            "_drugTypeResume", Texts(resume, "DrugResume",
                "Le Patarémacol est un antalgique et antipyrétique.",
                "La Phormine est un antalgique puissant, réservé aux douleurs intenses."),
            "_galenicFormResume", Texts(resume, "FormResume",
                "Le comprimé est avalé et se délite dans l'estomac.",
                "La gélule gastrorésistante traverse l'estomac sans se dissoudre.",
                "L'injection intraveineuse place le PA directement dans la circulation.",
                "Le suppositoire libère le PA dans le rectum."),
            "_doseResume", Text("DoseResume", resume, ""),
            "_gepamalClip", Clip("pataremacol"), "_cavamieuClip", Clip("phormine"),
            "_tabletClip", Clip("comprime"), "_tabletGrClip", Clip("gelule gastroresistante"),
            "_injectionClip", Clip("injection"), "_suppositoryClip", Clip("suppositoire"),
            "_pataDoseClips", Enumerable.Range(1, 15).Select(i => Clip($"{i * 100} mg")).ToArray(),
            "_phorDoseClips", Enumerable.Range(1, 15).Select(i => Clip($"{i * 10} mg")).ToArray(),
            "_audioSources", new[] { Add<AudioSource>(audio), Add<AudioSource>(audio) });
        // The link tags galenicform and excipient match the Key values in BuildDefinitions.
        // Renaming one without the other breaks the match.
        var glossary = Text("GlossaryText", resume,
            "Une <link=galenicform>forme galénique</link> associe le PA à un <link=excipient>excipient</link>.");
        // ClickableText goes on the glossary text object itself.
        Add<ClickableText>(glossary.gameObject);
        // Each word button is a child of the glossary text and names the tag it stands for.
        Add<SelectableTextButton>(Obj("GalenicFormWord", glossary.gameObject), "_targetText", glossary, "_tagInText", "galenicform");
        // Same pattern as the galenic form word, bound to the excipient tag.
        Add<SelectableTextButton>(Obj("ExcipientWord", glossary.gameObject), "_targetText", glossary, "_tagInText", "excipient");
        // The narration button plays MainBoardResume's clip through the component's own method.
        Button("NarrationButton", resume, "Écouter", mainBoardResume.PlayResumeAudioClip);
        // The fade image and the fade object are placed on the canvas, resume's parent. Turning
        // the resume screen off would otherwise deactivate them as well.
        var fadeImage = Image("FadeImage", resume.transform.parent.gameObject, Sprite("fade"), false);
        // The fade goes from opaque black to fully transparent black.
        var fade = Add<BasicFade>(Obj("Fade", resume.transform.parent.gameObject), "_fadeImage", fadeImage,
            "_startColor", Color.black, "_targetColor", new Color(0, 0, 0, 0));
        // The fade starts first, then the resume is swapped for the animation screen.
        Button("StartAnimationButton", resume, "Lancer l'animation", () =>
        {
            // The fade starts before the screens are switched.
            fade.Fade();
            // The resume screen is hidden so that only the animation screen is active.
            resume.SetActive(false);
            // Showing the animation screen triggers the OnEnable ordering described below.
            animation.SetActive(true);
        });
        // On reset, the resume screen goes back to inactive.
        Reset<ResetActiveState>(resume, false, "_isActiveByDefault", false);
    }

    /// <summary>
    /// Builds the simulation screen: its readouts, the tabbed sliders and graph, the organ view,
    /// the particle paths, the timed popups, the speed and play controls, the legend and the quit
    /// warning.
    /// </summary>
    static void BuildAnimation(GameObject animation, GameObject preConclusion)
    {
        // SimuView comes first: its OnEnable sets the scenario and duration that the initializers read.
        var view = Add<SimuView>(animation);
        // SimuController is added after SimuView, so it follows SimuView on the animation object.
        var controller = Add<SimuController>(animation);
        // The animation data reset lives on the screen itself, flagged as on the animation screen.
        Reset<ResetAnimationData>(animation, true);

        // The clock, sliders and texts
        Set(view, "_galenicFormIcon", Image("AnimFormIcon", animation),
            "_drugName", Text("DrugName", animation, ""), "_drugQuantity", Text("DrugQuantity", animation, ""),
            "_timerText", Text("Timer", animation, ""),
            "_liberatedValue", Text("LiberatedText", animation, ""), "_liberatedSlider", Slider("LiberatedSlider", animation, 0, 1, false),
            "_absordedValue", Text("AbsorbedText", animation, ""), "_absorderSlider", Slider("AbsorbedSlider", animation, 0, 1, false),
            "_absorbedMaxValue", Text("AbsorbedMax", animation, ""),
            "_degradedValue", Text("DegradedText", animation, ""), "_degradedSlider", Slider("DegradedSlider", animation, 0, 1, false),
            "_degradedMaxValue", Text("DegradedMax", animation, ""),
            "_eliminatedValue", Text("EliminatedText", animation, ""), "_eliminatedSlider", Slider("EliminatedSlider", animation, 0, 1, false),
            "_preConclusion", preConclusion);

        // The sliders and the graph, as two tabs
        var tabs = Obj("ViewTabs", animation);
        ((RectTransform)tabs.transform).rect = new Rect(0, 0, 200, 40);
        // The background gets the same 200 by 40 rect as the tab bar.
        var background = Image("ViewTabsBackground", tabs);
        ((RectTransform)background.transform).rect = new Rect(0, 0, 200, 40);
        // The hover marker starts inactive.
        var hover = Obj("ViewTabsHover", tabs, false);
        // The icons are ordered sliders then graph, so tab 0 is the sliders and tab 1 is the
        // graph.
        var radiobox = Add<SlidingRadiobox>(tabs, "_background", background, "_slidingElement", Image("ViewTabsSlider", tabs),
            "_stepCount", 2, "_slidingIcons", new[] { Image("SlidersTabIcon", tabs, Sprite("sliders")), Image("GraphTabIcon", tabs, Sprite("graph")) },
            "_hoverElement", hover.transform, "_selectionBackground", Image("ViewTabsSelection", tabs, null, false));
        // Tab 0 passes true and shows the sliders. Selecting tab 1 passes false and shows the
        // graph.
        radiobox.OnSelectedChanged += () => view.SwapBetweenSliderAndGraph(radiobox.SelectedTab() == 0);
        // The tab selector is reset through its own Resetable.
        Reset<ResetSlidingRadiobox>(tabs, true);
        // The graph area is 600 by 300.
        var graph = Obj("Graph", animation);
        ((RectTransform)graph.transform).rect = new Rect(0, 0, 600, 300);
        // The lines are created in the order liberated, absorbed, degraded, eliminated, and the
        // indices 0 to 3 in the Set below follow that order.
        var lines = new[] { "LiberatedLine", "AbsorbedLine", "DegradedLine", "EliminatedLine" }
            .Select(n => Add<Polyline>(Obj(n, graph))).ToArray();
        // Each curve has its own reset, so replaying the run clears all four.
        foreach (var line in lines) Reset<ResetGraph>(line.gameObject, true);
        // The line indices follow the creation order above. The two dose texts are children of the
        // graph.
        Set(view, "_liberatedLine", lines[0], "_absorbedLine", lines[1], "_degradedLine", lines[2], "_eliminatedLine", lines[3],
            "_mgMiddleDoseText", Text("MgMiddle", graph, ""), "_mgMaxDoseText", Text("MgMax", graph, ""), "_graphArea", graph.transform);
        // The slider readouts were created under the animation object. The loop moves them under
        // this panel, which can then be hidden as one tab.
        var slidersPanel = Obj("SlidersPanel", animation);
        // First throws if no object has one of these names. Each name must match one given to Text
        // or Slider in the SimuView wiring above.
        foreach (var name in new[] { "LiberatedText", "LiberatedSlider", "AbsorbedText", "AbsorbedSlider", "AbsorbedMax",
                     "DegradedText", "DegradedSlider", "DegradedMax", "EliminatedText", "EliminatedSlider" })
            Engine.Subtree(animation).First(g => g.name == name).transform.SetParent(slidersPanel.transform);
        // The canvas groups follow the icon order: sliders first, then the graph.
        Add<CanvasGroupTabs>(tabs, "_canvasGroup", new[] { Add<CanvasGroup>(slidersPanel), Add<CanvasGroup>(graph) });
        // The tab titles follow the same order as the icons and canvas groups.
        Add<TabsGameObjectActivator>(tabs, "_gameObjects", new[] { Text("SlidersTabTitle", tabs, "Quantités").gameObject,
            Text("GraphTabTitle", tabs, "Courbes", false).gameObject });
        // The container and its 24 dash children all carry the "Dash" tag.
        var graduations = Obj("Graduations", graph);
        graduations.tag = "Dash";
        // Creates 24 dashes named Dash0 to Dash23.
        for (int i = 0; i < 24; i++) Obj("Dash" + i, graduations).tag = "Dash";
        // ChartGraduations is added after the 24 dashes exist.
        Add<ChartGraduations>(graduations);

        // The organ view and the compartment view
        var organView = Obj("OrganView", animation);
        // The Windows organ model starts inactive. The selector below switches between it and the
        // mobile model.
        var model = Obj("OrganModel", organView, false);
        // Zoom and rotation controls both sit on the model.
        Add<ScrollWheelOrganZoom>(model);
        Add<ModelRotator>(model);
        // The model's zoom and rotation are each reset by their own Resetable.
        Reset<ResetZoom>(model, true);
        Reset<ResetRotation>(model, true);
        // The renderers are ordered circulation, left kidney, right kidney, urinary system,
        // digestive system, and the indices in the next statement follow that order.
        var organs = new[] { "Circulation", "LeftKidney", "RightKidney", "UrinarySystem", "DigestiveSystem" }
            .Select(n => Add<MeshRenderer>(Obj(n, model))).ToArray();
        // OrganView gets the five renderers by index.
        var organViewScript = Add<OrganView>(organView, "_circuMeshRenderer", organs[0], "_leftKidneyRenderer", organs[1],
            "_rightKidneyRenderer", organs[2], "_urinarySystemRenderer", organs[3], "_digestiveSystemRenderer", organs[4]);
        // The selector holds both the Windows model and the mobile model.
        Add<OrganSelectorController>(organView, "_windowsOrgan", model, "_mobileOrgan", Obj("MobileOrganModel", organView, false));
        // The blood vessels renderer is a child of the model. It is passed to the controller as
        // _bloodVesselsContainer.
        var bloodVessels = Add<MeshRenderer>(Obj("BloodVessels", model));
        // The compartment view starts inactive. The organ view is shown by default.
        var compartmentView = Obj("CompartmentView", animation, false);
        Text("CompartmentTitle", compartmentView, "Vue compartimentale");

        // Particles: one initializer per organ path graph, in each view
        var prefabs = Obj("Prefabs", animation, false);
        // The particle template sits under an inactive Prefabs object, so the template itself
        // never shows.
        var particle = Obj("Particle", prefabs);
        // Each of the four particle states gets a named material and mesh.
        Add<Particle>(particle, "_renderer", Add<MeshRenderer>(particle), "_meshFilter", Add<MeshFilter>(particle),
            "_liberatedMat", new Material { name = "liberated" }, "_liberatedMesh", new Mesh { name = "liberated" },
            "_absordebMat", new Material { name = "absorbed" }, "_absordebMesh", new Mesh { name = "absorbed" },
            "_degradedMat", new Material { name = "degraded" }, "_degradedMesh", new Mesh { name = "degraded" },
            "_eliminatedMat", new Material { name = "eliminated" }, "_eliminatedMesh", new Mesh { name = "eliminated" });
        // Holds one 3D and one 2D initializer for each path shape, all built from the same
        // particle prefab.
        var pairs = new Dictionary<string, InitPathPair>();
        // Each of the four shapes gets a 3D initializer and a 2D initializer.
        foreach (var shape in new[] { "Oral", "PhormineTablet", "Injection", "Suppository" })
            pairs[shape] = new InitPathPair
            {
                ThreeDInitOldModel = Initializer(animation, shape, false, particle.GetComponent<Particle>()),
                TwoDInit = Initializer(animation, shape, true, particle.GetComponent<Particle>()),
            };
        // Paths are ordered intravenous, tablet, gastro-resistant tablet, suppository.
        Set(controller,
            "_initPathsPataremacol", new[] { pairs["Injection"], pairs["Oral"], pairs["Oral"], pairs["Suppository"] },
            "_initPathsPhormine", new[] { pairs["Injection"], pairs["PhormineTablet"], pairs["Oral"], pairs["Suppository"] });

        // Timed popups, ordered tablet, gastro-resistant tablet, intravenous, suppository
        var popup = Obj("InfoPopup", animation, false);
        // The content object holds both the text and the close button.
        var popupContent = Obj("InfoPopupContent", popup);
        // The text starts empty.
        var popupText = Text("InfoPopupText", popupContent, "");
        // No target: the panel's Show only activates it, so a shrunk content would stay shrunk.
        var popInOut = Add<Popup_In_Out>(popup);
        // Closing the popup also resumes the simulation. PopOut comes first.
        var close = Button("InfoPopupCloseButton", popupContent, "Continuer", () =>
        {
            // PopOut runs before the simulation resumes.
            popInOut.PopOut();
            // The simulation resumes when the popup is closed.
            SimuManager.Instance.ResumeSimu();
        });
        // Popup_In_Out and PopupPanel share this close button.
        Set(popInOut, "_closeButton", close);
        // This one panel is used by every timed popup controller below.
        var panel = Add<PopupPanel>(popup, "_description", popupText, "_closeButton", close);
        // On reset, the info popup goes back to inactive.
        Reset<ResetActiveState>(popup, true, "_isActiveByDefault", false);
        // Each row is ordered like FormNames and holds pairs of a time code and a text.
        var timedTexts = new[]
        {
            new[] { (10f, "Le comprimé se délite dans l'estomac : le PA est libéré."), (90f, "Le PA traverse la paroi digestive et rejoint la circulation sanguine.") },
            new[] { (60f, "La gélule traverse l'estomac sans se dissoudre."), (150f, "Dans l'intestin, la gélule libère le PA.") },
            new[] { (5f, "Le PA est injecté directement dans la circulation sanguine."), (120f, "Les reins éliminent le PA dans les urines.") },
            new[] { (10f, "Le suppositoire fond dans le rectum et libère le PA."), (120f, "Une partie du PA passe par le foie, où il est dégradé.") },
        };
        // Builds one controller per row. For example, row 0 with drug "Pata" gives an object named
        // "PopupsPataTablet". The two calls make eight controllers that share the one panel.
        PopupWithTimeCodeController[] Popups(string drug) => timedTexts.Select((texts, i) =>
            Add<PopupWithTimeCodeController>(Obj($"Popups{drug}{FormNames[i]}", animation), "_popup", panel,
                "_datas", texts.Select(t => new TimedData { timeCode = t.Item1, description = t.Item2 }).ToArray())).ToArray();

        // The objective texts, the popups, the views and the blood vessels
        Set(controller, "objectivesDescription", Texts(animation, "AnimObjective", ObjectiveDescriptions),
            "_popupWithTimeCodeControllersPata", Popups("Pata"), "_popupWithTimeCodeControllersPhor", Popups("Phor"),
            "_organView", organView, "compartimentalView", compartmentView, "_bloodVesselsContainer", bloodVessels);

        // Controls
        var playPause = Obj("PlayPause", animation);
        // The play and pause toggles share one group. Pause starts inactive.
        var play = Add<ToggleC>(Obj("PlayButton", playPause));
        // The pause button starts inactive. The handlers below swap it with play.
        var pause = Add<ToggleC>(Obj("PauseButton", playPause, false));
        // The group is built by hand: its list gets both toggles, and each toggle points back at
        // the group.
        var playPauseGroup = Add<ToggleGroupC>(playPause);
        // Both toggles are added to the group's list.
        playPauseGroup.togglez.AddRange(new[] { play, pause });
        // Each toggle points back at the group.
        play.toggleGroup = pause.toggleGroup = playPauseGroup;
        // The speed toggles get their own group, separate from play and pause.
        var speedGroupObject = Obj("SpeedGroup", animation);
        // Each speed toggle joins this group.
        var speedGroup = Add<ToggleGroupC>(speedGroupObject);
        // Each iteration captures its own speed, so every listener sets the speed of its own
        // toggle.
        foreach (float speed in Speeds)
        {
            // The name is the speed divided by the first speed: 60/60, 300/60 and 1200/60 give
            // Speed1, Speed5 and Speed20.
            var toggle = Add<ToggleC>(Obj("Speed" + speed / Speeds[0], speedGroupObject));
            // Each toggle points at the speed group.
            toggle.toggleGroup = speedGroup;
            // Only turning a toggle on sets the speed. Turning it off does nothing.
            toggle.onValueChanged.AddListener(on => { if (on) SimuManager.Instance.SetSpeed(speed); });
            // The toggle is added to the speed group's list.
            speedGroup.togglez.Add(toggle);
        }
        // Speeds[0], the normal speed, gets the Animator and ToggleCheat. It is also the one
        // passed as _normalSpeedToggle.
        Add<Animator>(speedGroup.togglez[0].gameObject);
        // ToggleCheat goes only on the normal speed toggle.
        Add<ToggleCheat>(speedGroup.togglez[0].gameObject);
        // PlayPauseAnimation holds both play toggles and the normal speed toggle.
        var playPauseAnimation = Add<PlayPauseAnimation>(playPause, "_playToggle", play, "_pauseToggle", pause, "_normalSpeedToggle", speedGroup.togglez[0]);
        // Play resumes the simulation only when it is paused, then runs PlayAction. Turning it off
        // is ignored.
        play.onValueChanged.AddListener(on =>
        {
            // Turning play off does nothing.
            if (!on) return;
            // ResumeSimu is called only when the simulation is paused.
            if (SimuManager.Instance.isSimuPaused) SimuManager.Instance.ResumeSimu();
            // PlayAction runs after any resume.
            playPauseAnimation.PlayAction();
        });
        // Pause stops the simulation and swaps the visible button back to play.
        pause.onValueChanged.AddListener(on =>
        {
            // Turning pause off does nothing.
            if (!on) return;
            // The simulation pauses before the buttons swap.
            SimuManager.Instance.PauseSimu();
            // Play becomes visible again.
            play.gameObject.SetActive(true);
            // Pause is hidden.
            pause.gameObject.SetActive(false);
        });
        // On reset, play is visible and interactable, pause is hidden, play and pause are both
        // deselected, and the first speed is selected.
        Reset<ResetActiveState>(play.gameObject, true, "_isActiveByDefault", true);
        // Play is also reset to interactable.
        Reset<ResetInteractable>(play.gameObject, true, "_shouldBeActive", true);
        // Pause goes back to inactive.
        Reset<ResetActiveState>(pause.gameObject, true, "_isActiveByDefault", false);
        // The play and pause group is reset with all toggles deselected.
        Reset<ResetToggleGroup>(playPause, true, "_deselectAll", true);
        // The speed group is reset with its first toggle, the normal speed, selected.
        Reset<ResetToggleGroup>(speedGroupObject, true, "_selectFirstOne", true);

        // Switches the controller to the organ view.
        Button("OrganViewButton", animation, "Vue des organes", controller.ShowOrganicView);
        // Switches the controller to the compartment view.
        Button("CompartmentViewButton", animation, "Vue compartimentale", controller.ShowCompartmentalView);
        // The switch is 60 by 30, with a 30 by 30 sliding circle.
        var vesselsSwitch = Obj("BloodVesselsSwitch", organView);
        ((RectTransform)vesselsSwitch.transform).rect = new Rect(0, 0, 60, 30);
        // The circle is half the width of the switch.
        var circle = Image("BloodVesselsSwitchCircle", vesselsSwitch);
        ((RectTransform)circle.transform).rect = new Rect(0, 0, 30, 30);
        // Left is the "vessels shown" icon and right is "vessels hidden".
        var checkbox = Add<DevenirDuMedicament.UI.SlidingCheckbox>(vesselsSwitch, "_slidingCircle", circle,
            "_slidingLeftIcon", Image("BloodVesselsShownIcon", vesselsSwitch, Sprite("vessels shown")),
            "_slidingRightIcon", Image("BloodVesselsHiddenIcon", vesselsSwitch, Sprite("vessels hidden")),
            "_selectionBackground", Image("BloodVesselsSwitchSelection", vesselsSwitch, null, false));
        ((UnityEngine.Events.UnityEvent)Get(checkbox, "_toogleToLeft")).AddListener(() => controller.BloodVesselsState(true));
        ((UnityEngine.Events.UnityEvent)Get(checkbox, "_toogleToRight")).AddListener(() => controller.BloodVesselsState(false));
        // The blood vessels switch is reset through its own Resetable.
        Reset<ResetSlidingCheckbox>(vesselsSwitch, true);
        // The organs toggle starts on. Its changes go to OrganView.ShowOrHideOrgan.
        var organsToggle = Obj("OrgansToggle", animation);
        // The on and off backgrounds are children of the toggle, and the off background starts
        // inactive.
        Add<CustomToggle>(organsToggle, "m_IsOn", true, "_offBg", Obj("OrgansToggleOff", organsToggle, false),
            "_onBg", Obj("OrgansToggleOn", organsToggle), "_name", Text("OrgansToggleLabel", organsToggle, "Organes"),
            "_offColor", Color.black, "_onColor", Color.white).onValueChanged.AddListener(organViewScript.ShowOrHideOrgan);

        // The legend filters the particles of one state while hovered
        var legend = Obj("Legend", animation);
        // The entries follow this state order, so states[i] belongs to entries[i].
        var states = new[] { ParticleState.Liberated, ParticleState.Absorbed, ParticleState.Degraded, ParticleState.Eliminated };
        // Each state gets one legend image.
        var entries = states.Select(s => Image("Legend" + s, legend)).ToArray();
        // Each entry targets the other three. For example, i = 0 (Liberated) targets the Absorbed,
        // Degraded and Eliminated entries.
        for (int i = 0; i < entries.Length; i++)
        {
            // The glow is a child image of the entry and starts disabled.
            var glow = Image(entries[i].name + "Glow", entries[i].gameObject);
            // The glow starts disabled.
            glow.enabled = false;
            // ShowOnlyParticleOfState gets the entry's own state, the controller, the glow and the
            // other three entries.
            Add<ShowOnlyParticleOfState>(entries[i].gameObject, "_particleStateToShow", states[i], "_simuController", controller,
                "_glowOutline", glow, "_target", entries.Where((e, j) => j != i).Cast<Graphic>().ToArray());
        }

        // Leaving the run
        var warning = Obj("QuitWarning", animation, false);
        // The warning offers to return to the board or to continue.
        Text("QuitWarningText", warning, "Revenir au tableau ? L'animation sera perdue.");
        // Confirming calls the controller's BackToMainBoard.
        Button("ConfirmBackButton", warning, "Revenir au tableau", controller.BackToMainBoard);
        // Cancelling only hides the warning.
        Button("CancelBackButton", warning, "Continuer", () => warning.SetActive(false));
        // Back opens the warning through the controller instead of leaving at once.
        Button("BackButton", animation, "Retour", controller.ShowQuitWarning);
        // The controller is given the warning popup to show.
        Set(controller, "_warningQuitPopup", warning);
        // On reset, the warning goes back to inactive.
        Reset<ResetActiveState>(warning, true, "_isActiveByDefault", false);
    }

    /// <summary>
    /// The paths of one form's particles from their start through every organ their life steps name,
    /// with one way from each organ to the next so that no particle passes through an organ it doesn't visit.
    /// </summary>
    static ParticleInitializer Initializer(GameObject animation, string shape, bool is2D, Particle prefab)
    {
        // Named by dimension and shape, for example Paths3DOral or Paths2DInjection.
        var graph = Obj($"Paths{(is2D ? "2D" : "3D")}{shape}", animation);
        // 2D paths are shifted 20 units along x, so they don't overlap the 3D ones.
        Vector3 offset = is2D ? new Vector3(20, 0, 0) : Vector3.zero;
        // Caches main paths by name, so every Link that names an organ reuses the same path.
        var mains = new Dictionary<string, OrganPath>();
        // Makes a two-point path with the offset added to both ends.
        OrganPath Path(string name, OrganType organ, bool main, Vector3 from, Vector3 to)
        {
            // The path's GameObject is a child of this shape's path graph.
            var go = Obj(name, graph);
            // The path component gets its two points next.
            var comp = Add<Path_Comp>(go);
            // The offset is added here, so callers pass unshifted points.
            comp.points.AddRange(new[] { from + offset, to + offset });
            // The OrganPath carries the organ and the main flag.
            return Add<OrganPath>(go, "path", comp, "organ", organ, "isMainOrgan", main);
        }
        // ColonElimination shares OrganType.Colon with Colon but has its own position. That gives
        // the elimination a separate main path from the absorbing colon.
        var anchors = new Dictionary<string, (OrganType organ, Vector3 at)>
        {
            // Circulation sits at the origin, with the other organs placed around it.
            ["Stomach"] = (OrganType.Stomach, new Vector3(0, 4, 0)), ["Liver"] = (OrganType.Liver, new Vector3(-4, 4, 0)),
            ["Circulation"] = (OrganType.Circulation, Vector3.zero), ["Bladder"] = (OrganType.Bladder, new Vector3(0, -4, 0)),
            ["Colon"] = (OrganType.Colon, new Vector3(4, -2, 0)), ["ColonElimination"] = (OrganType.Colon, new Vector3(4, -5, 0)),
        };
        // Creates a main path on first use. It runs from the organ's anchor to 2 units further
        // along x.
        OrganPath Main(string name)
        {
            // The main path is created only when the name is missing from the cache.
            if (!mains.TryGetValue(name, out var p))
                mains[name] = p = Path(name, anchors[name].organ, true, anchors[name].at, anchors[name].at + new Vector3(2, 0, 0));
            // Returns the cached path.
            return p;
        }
        // Links from's main path to to's main path through a non-main connector with
        // OrganType.None.
        void Link(string from, string to)
        {
            // Both main paths are fetched through the cache.
            var a = Main(from);
            var b = Main(to);
            // The offset is subtracted because Path adds it back. In 2D, Stomach ends at (22, 4,
            // 0), so the connector starts at (2, 4, 0) + offset = (22, 4, 0) rather than (42, 4,
            // 0).
            var connector = Path(from + "To" + to, OrganType.None, false, a.path.points[1] - offset, b.path.points[0] - offset);
            // The connector leads into to's main path.
            connector.nextPaths.Add(b);
            // The from path leads into the connector.
            a.nextPaths.Add(connector);
        }
        // Set by the switch below: the first organ and the start point.
        string first;
        // The start point is set by the switch below.
        Vector3 startPoint;
        // The default case covers "Suppository" and any shape not listed.
        switch (shape)
        {
            // Oral: from the stomach, to the liver and to the circulation.
            case "Oral":
                // Starts above the stomach.
                first = "Stomach"; startPoint = new Vector3(0, 8, 0);
                // The circulation leads to the bladder, and the liver leads to the colon
                // elimination.
                Link("Stomach", "Liver"); Link("Stomach", "Circulation"); Link("Circulation", "Bladder"); Link("Liver", "ColonElimination");
                // Ends the Oral case.
                break;
            // PhormineTablet: stomach to colon, then colon to bladder.
            case "PhormineTablet":
                // Starts above the stomach, like Oral.
                first = "Stomach"; startPoint = new Vector3(0, 8, 0);
                // Only two links.
                Link("Stomach", "Colon"); Link("Colon", "Bladder");
                // Ends the PhormineTablet case.
                break;
            // Injection: starts in the circulation.
            case "Injection":
                // Starts left of the circulation.
                first = "Circulation"; startPoint = new Vector3(-4, 0, 0);
                // The circulation leads to the bladder and to the colon.
                Link("Circulation", "Bladder"); Link("Circulation", "Colon");
                // Ends the Injection case.
                break;
            // Default: starts in the colon.
            default:
                // Starts below and right of the colon.
                first = "Colon"; startPoint = new Vector3(6, -6, 0);
                // The colon leads to the circulation and to the liver. The circulation leads to
                // the bladder, and the liver to the colon elimination.
                Link("Colon", "Circulation"); Link("Colon", "Liver"); Link("Circulation", "Bladder"); Link("Liver", "ColonElimination");
                // Ends the default case.
                break;
        }
        // The start path, with OrganType.Lib, ends at the first organ's anchor, where that organ's
        // main path begins.
        var start = Path("Start", OrganType.Lib, false, startPoint, anchors[first].at);
        // The start path leads into the first organ's main path.
        start.nextPaths.Add(Main(first));

        // The particle object starts inactive.
        var go2 = Obj($"Particles{(is2D ? "2D" : "3D")}{shape}", animation, false);
        // The container is a child of the particle object.
        var container = Obj("Container", go2);
        // Stays null unless the condition below holds.
        GalenicFormFollowPath pill = null;
        // Only 3D shapes that start in the stomach, Oral and PhormineTablet, get a pill object
        // that follows the start path.
        if (!is2D && first == "Stomach")
        {
            // The pill is a child of the particle object.
            var pillObject = Obj("Pill", go2);
            // The pill gets a MeshRenderer.
            Add<MeshRenderer>(pillObject);
            // Both drugs get 30 for their stomach exit time.
            pill = Add<GalenicFormFollowPath>(pillObject, "_path", start.path, "_timeToExitStomachPata", 30f, "_timeToExtiStomchPhor", 30f);
        }
        // _shouldHideParticle and _is2D both take is2D, so particles are hidden in the 2D
        // initializers only.
        return Add<ParticleInitializer>(go2, "_particlePrefab", prefab, "_particleContainer", container.transform,
            "_galenicFormObject", pill, "_startPaths", start, "_shouldHideParticle", is2D, "_is2D", is2D);
    }

    /// <summary>
    /// Builds the verdict screen shown after the animation, with its success and failure icons.
    /// </summary>
    static void BuildPreConclusion(GameObject preConclusion, GameObject animation, GameObject end)
    {
        // The verdict text and icon start empty. The success and failure sprites are handed over
        // for the component to choose from.
        Add<PreConclusionScreen>(preConclusion, "_title", Text("PreConclusionTitle", preConclusion, ""),
            "_galenicFormIcon", Image("PreConclusionFormIcon", preConclusion),
            "_objectiveResultText", Text("VerdictText", preConclusion, ""),
            "_objectiveStateIcon", Image("VerdictIcon", preConclusion),
            "_successIcon", Sprite("success icon"), "_failureIcon", Sprite("failure icon"));
        // The pre-conclusion screen is a sibling of the animation on the canvas, so both have to
        // be hidden before the end screen shows.
        Button("ToEndScreenButton", preConclusion, "Voir le bilan", () =>
        {
            // The pre-conclusion screen is hidden first.
            preConclusion.SetActive(false);
            // The animation screen is hidden as well.
            animation.SetActive(false);
            // Then the end screen is shown.
            end.SetActive(true);
        });
        // On reset, the pre-conclusion screen goes back to inactive.
        Reset<ResetActiveState>(preConclusion, true, "_isActiveByDefault", false);
    }

    /// <summary>
    /// Builds the final report. It compares the run's curves with its own, narrates by drug and
    /// form, and offers to redo, go back, restart or quit.
    /// </summary>
    static void BuildEnd(GameObject end, GameObject animation, GameObject classBoard, GameObject freeBoard)
    {
        // EndScreen gets its references in the Set call below.
        var endScreen = Add<EndScreen>(end);
        // The end screen's own graph.
        var graph = Obj("EndGraph", end);
        // These lines are ordered liberated, degraded, absorbed, eliminated, unlike the
        // animation's lines. The indices in the Set below follow this order.
        var lines = new[] { "EndLiberatedLine", "EndDegradedLine", "EndAbsorbedLine", "EndEliminatedLine" }
            .Select(n => Add<Polyline>(Obj(n, graph))).ToArray();
        // The redo popup starts inactive.
        var redo = Obj("RedoPopup", end, false);
        // Redo with the explanatory popups.
        Button("RedoWithPopupButton", redo, "Refaire avec les explications", endScreen.ResetAndGoToAnimationScreenWithPopup);
        // Redo without the explanatory popups.
        Button("RedoWithoutPopupButton", redo, "Refaire sans les explications", endScreen.ResetAndGoToAnimationScreenWithoutPopup);
        // This is the last Reset<T> call. It comes before the snapshot, so it is included.
        Reset<ResetActiveState>(redo, true, "_isActiveByDefault", false);
        // The ResetController object is a child of the end screen.
        var controller = Add<ResetController>(Obj("Resets", end));
        // The ToArray copies the list at this point. A Reset<T> added after this line would not
        // reach the controller.
        Set(controller, "_refs", resets.ToArray());
        // Find looks up the animation's lines by name, so those names must stay unique in the
        // scene. The narration clips are keyed by drug and form.
        Set(endScreen, "_title", Text("EndTitle", end, ""), "_galenicFormIcon", Image("EndFormIcon", end),
            "_animLibLine", Find<Polyline>("LiberatedLine"), "_animDegLine", Find<Polyline>("DegradedLine"), "_animAbsLine", Find<Polyline>("AbsorbedLine"),
            "_animLEliLine", Find<Polyline>("EliminatedLine"),
            "_endLibLine", lines[0], "_endDegLine", lines[1], "_endAbsLine", lines[2], "_endEliLine", lines[3],
            "_galenicFormResumePata", Texts(end, "PataResume",
                "Comprimé de Patarémacol : absorbé dans l'intestin, en partie dégradé par le foie.",
                "Gélule gastrorésistante de Patarémacol : libérée après l'estomac.",
                "Injection de Patarémacol : tout le PA est dans la circulation.",
                "Suppositoire de Patarémacol : absorbé par le rectum."),
            "_galenicFormResumePhor", Texts(end, "PhorResume",
                "Comprimé de Phormine : détruite par les sucs gastriques.",
                "Gélule gastrorésistante de Phormine : protégée des sucs gastriques.",
                "Injection de Phormine : tout le PA est dans la circulation.",
                "Suppositoire de Phormine : absorbée par le rectum."),
            "_classEntryMainBoard", classBoard, "_freeEntryMainBoard", freeBoard,
            "_pataComprimeClip", Clip("bilan pataremacol comprime"), "_pataComprimeGrClip", Clip("bilan pataremacol gelule"),
            "_pataInjectionClip", Clip("bilan pataremacol injection"), "_pataSuppositoryClip", Clip("bilan pataremacol suppositoire"),
            "_phorComprimeClip", Clip("bilan phormine comprime"), "_phorComprimeGrClip", Clip("bilan phormine gelule"),
            "_phorInjectionClip", Clip("bilan phormine injection"), "_phorSuppositoryClip", Clip("bilan phormine suppositoire"),
            "_mgMiddleDoseText", Text("EndMgMiddle", graph, ""), "_mgMaxDoseText", Text("EndMgMax", graph, ""),
            "_audioSource", Add<AudioSource>(end), "_animationScreen", animation, "_resetController", controller,
            "_askToRedoWithPopup", redo);
        // Plays EndScreen's narration clip.
        Button("EndNarrationButton", end, "Écouter", endScreen.PlayResumeAudioClip);
        // Resets and returns to the main board.
        Button("EndBackToBoardButton", end, "Revenir au tableau", endScreen.ResetAndGoToMainBoard);
        // Replays the animation.
        Button("RedoButton", end, "Refaire l'animation", endScreen.Redo);
        // Restarts the scene.
        Button("ResetSceneButton", end, "Recommencer", endScreen.ResetScene);
        // The lambda reads SimuManager.Instance at click time, not at build time.
        Button("QuitAppButton", end, "Quitter", () => SimuManager.Instance.QuitApp());
    }

    /// <summary>A glossary: definitions and the popup they open in; the galenic form's leads to the excipient's.</summary>
    static void BuildDefinitions(GameObject canvas)
    {
        // The definitions popup starts inactive.
        var popup = Obj("DefinitionPopup", canvas, false);
        // The panel gets its close button on the next line.
        var panel = Add<PopupPanel>(popup, "_description", Text("DefinitionText", popup, ""));
        // The close button is created after the panel, because its click calls panel.ClosePopup.
        Set(panel, "_closeButton", Button("DefinitionCloseButton", popup, "Fermer", panel.ClosePopup));
        // The keys galenicform and excipient match the link tags in the resume's glossary text.
        Add<DefinitionController>(Obj("Definitions", canvas), "_popup", panel, "_definitions", new[]
        {
            new DefinitionData { Key = "galenicform", Description = "Forme galénique : la forme sous laquelle le PA est présenté (comprimé, gélule, suppositoire...)." },
            new DefinitionData { Key = "excipient", Description = "Excipient : substance sans effet qui accompagne le PA dans le médicament." },
            new DefinitionData { Key = "pa", Description = "PA : le principe actif, la substance qui soigne." },
        });
    }

    /// <summary>Pages of help in the welcome popup, with their dots and buttons.</summary>
    static void BuildPages(GameObject parent)
    {
        // The help pages are built inside the welcome content.
        var pages = Obj("HelpPages", parent);
        // The three page texts are children of this object.
        var texts = Obj("HelpTexts", pages);
        // Three pages.
        Texts(texts, "HelpPage", "1. Choisis un objectif.", "2. Choisis le médicament, sa forme et sa dose.", "3. Observe le devenir du médicament.");
        // The dot template sits under an inactive object, so it doesn't show itself.
        var prefabs = Obj("PagePrefabs", parent, false);
        // A single dot image serves as the template.
        var dot = Image("PageDot", prefabs);
        // The dot has an active sprite and an inactive one.
        Add<SimpleSpriteToggle>(dot.gameObject, "_activeSprite", Sprite("dot on"), "_inactiveSprite", Sprite("dot off"));
        // TextPage is given the page texts, a container for the dots, the dot template and the two
        // page-number texts.
        var textPage = Add<TextPage>(pages, "_textesContainer", texts.transform, "_pageCircleContainer", Obj("PageDots", pages).transform,
            "_pageCirclePrefab", dot.GetComponent<SimpleSpriteToggle>(), "_currentPageIndex", Text("CurrentPage", pages, ""),
            "_maxPageIndex", Text("MaxPage", pages, ""));
        // The two buttons step through the pages, back and forth.
        Button("PreviousPageButton", pages, "<", textPage.PreviousPage);
        // Moves to the next page.
        Button("NextPageButton", pages, ">", textPage.NextPage);
    }
}
