// The game's flow driven by the player's own commands, checked on what show prints or on the objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from the fresh scene that SceneTest builds and drives the game only through
/// player commands.
/// </summary>
[Collection("Engine")]
public class GameFlowTests : SceneTest
{
    /// <summary>
    /// Reads SimuManager.Instance on every use, so tests can compare the instance before and after
    /// a scene change.
    /// </summary>
    static SimuManager Simu => SimuManager.Instance;

    /// <summary>The line show prints for the object, unindented; null when not shown.</summary>
    static string Shown(string name) =>
        Program.Show().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " "));

    /// <summary>
    /// Takes the first space-separated word as the object's name and compares the whole line, name
    /// included.
    /// </summary>
    static void Sees(string line) => Assert.Equal(line, Shown(line.Split(' ')[0]));

    /// <summary>Which of PREFIX1..PREFIXn show prints.</summary>
    static int[] ShownOf(string prefix, int n) => Enumerable.Range(1, n).Where(i => Shown(prefix + i) != null).ToArray();

    /// <summary>Live particles; initializers Particles3D… serve the organ view, Particles2D… the other.</summary>
    static List<Particle> Particles(string initializer = "Particles", bool shownOnly = false) =>
        Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Particle>())
            .Where(p => p && p.transform.parent.parent.name.StartsWith(initializer))
            .Where(p => !shownOnly || p.GetComponent<Renderer>().enabled).ToList();

    /// <summary>
    /// The Free entry shows a welcome panel that must be closed after a 1.6 s wait before an
    /// objective can be picked. The drug is clicked before the form and the dose. Steps is the
    /// slider position: 10 steps give 1000mg of Pataremacol and 100mg of Phormine, and 5 steps give
    /// 50 mg of Phormine.
    /// </summary>
    static void Prescribe(string entry, int objective, string drug, string form, int steps)
    {
        Do($"click {entry}EntryButton");
        if (entry == "Free") Do("wait 1.6", "click WelcomeCloseButton");
        Do($"click Objective{objective}Button", $"click {drug}Button", $"click {form}Button", $"slide DoseSlider {steps}");
    }

    /// <summary>At Speed20 a frame is 2 simulated minutes: 75 s outlast the longest run (1439).</summary>
    static void RunToEnd() => Do("click StartButton", "click StartAnimationButton", "click Speed20", "wait 75");

    /// <summary>
    /// The objective-2 prescription that succeeds, run past its end, then moved on to the end
    /// screen.
    /// </summary>
    static void ToEndScreen()
    {
        Prescribe("Class", 2, "Pataremacol", "Tablet", 10);
        RunToEnd();
        Do("click ToEndScreenButton");
    }

    /// <summary>
    /// What show prints for the start button while the prescription is incomplete.
    /// </summary>
    const string Disabled = "StartButton [button, disabled]";
    /// <summary>
    /// Each name builds the object names NameText, NameLine, NameSlider and EndNameLine.
    /// </summary>
    static readonly string[] Quantities = { "Liberated", "Absorbed", "Degraded", "Eliminated" };

    /// <summary>
    /// Only the Free entry shows WelcomeContent at once. Picking the objective closes the objective
    /// screen, opens only the entry's own board and shows only that objective's BoardObjective.
    /// </summary>
    [Theory]
    [InlineData("Class", 1, "ClassBoard", "FreeBoard")]
    [InlineData("Free", 4, "FreeBoard", "ClassBoard")]
    public void EntryAndObjectiveOpenTheMatchingBoard(string entry, int objective, string board, string other)
    {
        Do($"click {entry}EntryButton");
        Assert.Equal(entry == "Free", Active("WelcomeContent"));
        Do($"click Objective{objective}Button");

        Assert.True(Active(board));
        Assert.False(Active(other));
        Assert.False(Active("ObjectiveScreen"));
        Assert.Equal(new[] { objective }, ShownOf("BoardObjective", 4));
    }

    [Fact]
    public void PrescriptionGivesTheDoseTextsAndStartsOnlyWhenComplete()
    {
        Do("click ClassEntryButton", "click Objective2Button");
        // The start button stays disabled until dose, form and drug are all set, whatever their
        // order. A dose of 0 disables it again.
        Sees(Disabled);
        Do("slide DoseSlider 10");
        Sees(Disabled);
        Do("click TabletButton");
        Sees(Disabled);
        Do("click PataremacolButton");
        Sees("StartButton [button]");
        Sees("DoseText \"1000mg\"");
        Sees("ConcentrationText \"166 mg/L\"");
        Assert.Null(Shown("AlertButton"));

        Do("click PhormineButton");
        Sees("DoseText \"100mg\"");
        Do("slide DoseSlider 0");
        Sees(Disabled);

        // At 11 steps Phormine raises the alert. Start then opens the overdose popup for that drug
        // instead of the resume screen.
        Do("slide DoseSlider 11");
        Sees("AlertButton [button]");
        Do("click StartButton");
        Assert.True(Active("OverdosePopup"));
        Assert.NotNull(Shown("OverdosePhorText"));
        Assert.Null(Shown("OverdosePataText"));
        Assert.False(Active("ResumeScreen"));

        // After the popup is closed and the dose brought back to 10 steps, the alert is gone and
        // Start moves on to the resume screen.
        Do("click OverdoseCloseButton", "wait 2", "slide DoseSlider 10");
        Assert.Null(Shown("AlertButton"));
        Do("click StartButton");
        Assert.False(Active("ClassBoard"));
        Assert.True(Active("ResumeScreen"));
    }

    [Fact]
    public void ResumeShowsThePrescriptionAndReadsItInOrder()
    {
        Prescribe("Class", 2, "Pataremacol", "Tablet", 10);
        Do("click StartButton");

        Sees("ResumeTitle \"Patarémacol 1000 mg (comprimé)\"");
        Assert.Equal(new[] { 1 }, ShownOf("DrugResume", 2));
        Assert.Equal(new[] { 1 }, ShownOf("FormResume", 4));
        Sees("DoseResume \"J'ai choisi une dose de principe actif de 1000 mg.\"");

        // Captures what narration prints during 7 s. Each "Play clip" line yields the clip's name,
        // without any " at N" suffix or trailing carriage return, so the order of the clips is
        // checked.
        var clips = Regex.Matches(Printed("click NarrationButton", "wait 7"), @"^Play clip (.+?)( at [\d.]+)?\r?$", RegexOptions.Multiline)
            .Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "pataremacol", "comprime", "1000 mg" }, clips);
    }

    /// <summary>
    /// Two drugs crossed with four forms give eight cases.
    /// </summary>
    public static IEnumerable<object[]> Pairs => from drug in new[] { "Pataremacol", "Phormine" }
        from form in new[] { "Tablet", "GastroResistant", "Injection", "Suppository" } select new object[] { drug, form };

    [Theory]
    [MemberData(nameof(Pairs))]
    public void ARunOfEachDrugAndForm(string drug, string form)
    {
        Prescribe("Class", 1, drug, form, 5);
        Do("click StartButton", "click StartAnimationButton");
        // The start section is travelled before the first organ's.
        Assert.All(Particles("Particles3D"), p => Assert.Equal("Start", p._currentPath.name));
        // At Speed20 a 10 s wait reaches well into the run, so every quantity text, curve and
        // slider has values.
        Do("click Speed20", "wait 10");
        foreach (var name in Quantities)
        {
            Assert.Matches($@"^{name}Text ""\d+ (%|mg) du PA ", Shown(name + "Text"));
            Assert.True(Find<Polyline>(name + "Line").Count > 0, name + "Line has no point");
        }
        // The released and absorbed scores are percentages, as the sliders show them.
        Assert.Equal(Mathf.RoundToInt(Find<Slider>("LiberatedSlider").value * 100), Simu.liberatedQuantity);
        Assert.Equal(Mathf.RoundToInt(Find<Slider>("AbsorbedSlider").value * 100), Simu.absordebQuantity);
        Assert.True(Find<Slider>("LiberatedSlider").value > 0);
        Assert.True(Find<Slider>("EliminatedSlider").value > 0);
        Assert.Contains(Particles("Particles3D", true), p => p.ParticleState != ParticleState.Liberated);
        // Class entry: no timed popup stops the run.
        Assert.False(Simu.isSimuPaused);
        Assert.False(Active("InfoPopup"));

        // With the 10 s already waited, 75 s in all, the longest run is over.
        Do("wait 65");
        Assert.True(Active("PreConclusionScreen"));
        Assert.NotNull(Shown("VerdictText"));
        Assert.True(Simu.curDuration >= Simu.maxDuration);
        // Only a particle whose last step lies past the run's end (the Phormine tablet's bladder step) is left.
        Assert.All(Particles(), p => Assert.True(p.lifeSteps.Last().timeCode >= Simu.maxDuration));
    }

    [Fact]
    public void ControlsDuringARun()
    {
        Prescribe("Class", 2, "Pataremacol", "Tablet", 10);
        Do("click StartButton", "click StartAnimationButton", "click Speed20", "click PlayButton");
        // The multiplier is 60 times the speed: Play after Speed20 gives 60, Speed5 gives 300 and
        // Speed20 gives 1200.
        Assert.Equal(60f, Simu.timeMultiplier);
        Assert.True(Active("PauseButton"));

        Do("wait 1", "click PauseButton");
        Assert.True(Simu.isSimuPaused);
        // While paused the timer text stays the same across a 2 s wait, and it moves again once
        // Play is clicked.
        string clock = Shown("Timer");
        Do("wait 2");
        Assert.Equal(clock, Shown("Timer"));
        Do("click PlayButton", "wait 1");
        Assert.False(Simu.isSimuPaused);
        Assert.NotEqual(clock, Shown("Timer"));
        Do("click Speed5");
        Assert.Equal(300f, Simu.timeMultiplier);
        Do("click Speed20", "wait 10");
        Assert.Equal(1200f, Simu.timeMultiplier);

        // Each view shows only its own particle set: Particles2D in the compartment view and
        // Particles3D in the organ view.
        Do("click CompartmentViewButton");
        Assert.True(Active("CompartmentView"));
        Assert.False(Active("OrganView"));
        Assert.Empty(Particles("Particles3D", true));
        Assert.NotEmpty(Particles("Particles2D", true));
        Do("click OrganViewButton");
        Assert.Empty(Particles("Particles2D", true));
        Assert.NotEmpty(Particles("Particles3D", true));

        Do("click BloodVesselsSwitch");
        Sees("BloodVessels (hidden)");
        Do("click OrgansToggle");
        foreach (var organ in new[] { "Circulation", "LeftKidney", "RightKidney", "UrinarySystem", "DigestiveSystem" })
            Sees(organ + " (hidden)");

        // Moves the view's root aside to check that zooming keeps the model at the parent's x of
        // 10.
        Find<Transform>("OrganView").position = new Vector3(10, 0, 0);
        Do("scroll 0.5");
        Sees("OrganModel zoom -50, turned 0°");
        Assert.Equal(10f, Find<Transform>("OrganModel").position.x);  // not moved aside by its parent's offset
        Do("drag 3");
        Sees("OrganModel zoom -50, turned 15°");

        // Hovering a legend entry shows only particles in that state, and leaving it shows the
        // others again.
        Do("click PauseButton", "enter LegendAbsorbed");  // paused: no particle changes state under the filter
        var shown = Particles("Particles3D", true);
        Assert.NotEmpty(shown);
        Assert.All(shown, p => Assert.Equal(ParticleState.Absorbed, p.ParticleState));
        Do("exit LegendAbsorbed");
        Assert.Contains(Particles("Particles3D", true), p => p.ParticleState != ParticleState.Absorbed);

        // Back asks for confirmation. Confirming returns to the same board and objective and keeps
        // the same SimuManager.
        var manager = Simu;
        Do("click BackButton");
        Assert.True(Active("QuitWarning"));
        Do("click ConfirmBackButton");
        Assert.Same(manager, SimuManager.Instance);
        Assert.True(Active("ClassBoard"));
        Assert.Equal(new[] { 2 }, ShownOf("BoardObjective", 4));
    }

    [Fact]
    public void TimedPopupsPauseTheRunOutsideClassEntry()
    {
        // In a Free entry run, the first popup pauses the run within 1 s at Speed20 and freezes
        // the timer.
        Prescribe("Free", 2, "Pataremacol", "Tablet", 10);
        Do("click StartButton", "click StartAnimationButton", "click Speed20", "wait 1");
        Assert.True(Simu.isSimuPaused);
        Sees("InfoPopupText \"Le comprimé se délite dans l'estomac : le PA est libéré.\"");
        string clock = Shown("Timer");
        Do("wait 2");
        Assert.Equal(clock, Shown("Timer"));

        // Closing the popup resumes the run at the speed chosen before it. A later popup pauses it
        // again within 4 s.
        Do("click InfoPopupCloseButton", "wait 2");
        Assert.False(Simu.isSimuPaused);
        Assert.Equal(1200f, Simu.timeMultiplier);
        Assert.Null(Shown("InfoPopupText"));

        Do("wait 4");
        Assert.True(Simu.isSimuPaused);
        Sees("InfoPopupText \"Le PA traverse la paroi digestive et rejoint la circulation sanguine.\"");
        // Not left at zero scale by the first one's close.
        Assert.Equal(Vector3.one, Find<Transform>("InfoPopupContent").localScale);
        Do("click InfoPopupCloseButton", "wait 75");
        Assert.True(Active("PreConclusionScreen"));
    }

    [Fact]
    public void TheObjectivesPrescriptionSucceeds()
    {
        Prescribe("Class", 2, "Pataremacol", "Tablet", 10);
        RunToEnd();
        Sees("PreConclusionTitle \"Patarémacol 1000 mg (comprimé)\"");
        Sees("VerdictText \"L'objectif est atteint ! Le patient est soulagé de son mal de tête.\"");
        Sees("VerdictIcon <success icon>");
    }

    [Theory]
    [InlineData(2, "Phormine", "Tablet", 10, "le PA n'est pas celui indiqué")]
    [InlineData(2, "Pataremacol", "Tablet", 9, "une dose de PA insuffisante")]
    [InlineData(4, "Pataremacol", "Suppository", 8, "un surdosage de PA")]
    [InlineData(1, "Phormine", "Suppository", 5, "doit arriver immédiatement")]
    [InlineData(2, "Pataremacol", "Suppository", 10, "doit arriver plus rapidement")]
    [InlineData(2, "Pataremacol", "Injection", 10, "pas les compétences")]
    [InlineData(3, "Phormine", "Tablet", 5, "détruit par les sucs gastriques")]
    [InlineData(3, "Phormine", "Injection", 5, "pas les compétences")]
    [InlineData(3, "Phormine", "Suppository", 5, "pris de diarrhées")]
    [InlineData(4, "Pataremacol", "GastroResistant", 7, "pris de vomissements")]
    [InlineData(4, "Pataremacol", "Tablet", 7, "pris de vomissements")]
    [InlineData(4, "Pataremacol", "Injection", 7, "pas les compétences")]
    public void EachFailureHasItsMessage(int objective, string drug, string form, int steps, string message)
    {
        Prescribe("Class", objective, drug, form, steps);
        RunToEnd();
        // A missing verdict is replaced by a marker, so a failure names the cause rather than a
        // null.
        string verdict = Shown("VerdictText") ?? "(no verdict shown)";
        Assert.Contains("L'objectif n'est pas atteint : ", verdict);
        Assert.Contains(message, verdict);
        Sees("VerdictIcon <failure icon>");
    }

    [Fact]
    public void EndScreenShowsTheRunReadsItAndQuits()
    {
        // The end screen's curves hold as many points as the animation's curves did, and only the
        // Pataremacol tablet summary is shown.
        ToEndScreen();
        Sees("EndTitle \"Patarémacol 1000 mg (comprimé)\"");
        foreach (var name in Quantities)
        {
            Assert.True(Find<Polyline>(name + "Line").Count > 0);
            Assert.Equal(Find<Polyline>(name + "Line").Count, Find<Polyline>($"End{name}Line").Count);
        }
        Assert.Equal(new[] { 1 }, ShownOf("PataResume", 4));
        Assert.Empty(ShownOf("PhorResume", 4));
        Assert.Contains("Play clip bilan pataremacol comprime", Printed("click EndNarrationButton"));

        // Quitting sets Program.Quitting instead of closing the process.
        Do("click QuitAppButton");
        Assert.True(Program.Quitting);
    }

    [Fact]
    public void EndBackToBoardResetsTheBoardForANewRun()
    {
        ToEndScreen();
        // Going back to the board clears the dose and disables start. Clicking the form last still
        // gives a complete prescription: Phormine 5 steps by injection is 50 mg.
        Do("click EndBackToBoardButton");
        Assert.False(Active("EndScreen"));
        Assert.True(Active("ClassBoard"));
        Sees("DoseSlider = 0");
        Sees(Disabled);

        Do("click PhormineButton", "slide DoseSlider 5", "click InjectionButton");  // the form last
        RunToEnd();
        Do("click ToEndScreenButton");
        Sees("EndTitle \"Phormine 50 mg (injection intraveineuse)\"");
        Assert.Equal(new[] { 3 }, ShownOf("PhorResume", 4));
    }

    [Theory]
    [InlineData("RedoWithPopupButton", true)]
    [InlineData("RedoWithoutPopupButton", false)]
    public void RedoRestartsTheAnimation(string button, bool popups)
    {
        // Redo restarts the run from under one simulated minute with empty curves.
        ToEndScreen();
        Do("click RedoButton");
        Assert.True(Active("RedoPopup"));
        Do("click " + button);
        Assert.False(Active("EndScreen"));
        Assert.True(Active("AnimationScreen"));
        Assert.True(Simu.curDuration < 1, $"curDuration {Simu.curDuration}");
        Assert.All(Quantities, name => Assert.Equal(0, Find<Polyline>(name + "Line").Count));

        // Class entry: only RedoWithPopupButton turns the popups on.
        Do("click Speed20", "wait 1");
        Assert.Equal(popups, Active("InfoPopup"));
        Assert.Equal(popups, Simu.isSimuPaused);
        Assert.NotEmpty(Particles("Particles3D"));
    }

    [Fact]
    public void ResetSceneBuildsTheSceneAgain()
    {
        ToEndScreen();
        // Kept from before the reset. Unity reports a destroyed component as false, so the
        // assertion checks that the old end screen was destroyed while the SimuManager survived.
        var end = Find<EndScreen>("EndScreen");
        var manager = Simu;
        Do("click ResetSceneButton");
        Assert.False(end);
        Assert.Same(manager, SimuManager.Instance);
        Assert.True(Active("ClassBoard"));
    }
}
