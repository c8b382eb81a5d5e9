/*
 * UI tests that drive the running scene with text commands such as click, enter, key, slide, wait
 * and load, then check texts, active objects, the scene dump from Program.Show and printed output.
 * The command arrays are built from each other: ToResume extends ToBoard and ToRun extends
 * ToResume, while Redo extends ToEnd and is meant to run after ToRun. The Engine collection keeps
 * these tests from running in parallel with each other, since they share one scene.
 */
using System;
using System.IO;
using System.Linq;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ScreenTests : SceneTest
{
    /// <summary>
    /// Opens the class board from the entry screen; ToResume then sets the dose and starts, and
    /// ToRun also starts the animation.
    /// </summary>
    static readonly string[] ToBoard = { "click ClassEntryButton", "click Objective2Button", "click PataremacolButton", "click TabletButton" };
    static readonly string[] ToResume = ToBoard.Concat(new[] { "slide DoseSlider 10", "click StartButton" }).ToArray();
    static readonly string[] ToRun = ToResume.Append("click StartAnimationButton").ToArray();
    /// <summary>
    /// Speeds up, waits 75 seconds of play and goes to the end screen; Redo then restarts without
    /// the popup, so Redo only makes sense after ToRun.
    /// </summary>
    static readonly string[] ToEnd = { "click Speed20", "wait 75", "click ToEndScreenButton" };
    static readonly string[] Redo = ToEnd.Concat(new[] { "click RedoButton", "click RedoWithoutPopupButton", "wait 0.2" }).ToArray();
    /// <summary>
    /// Font tag that hovered or selected glossary words get inside their link tags, compared
    /// literally against the text.
    /// </summary>
    const string Bold = "<font=\"TMP-OpenSans-ExtraBold SDF\">";

    static string Text(string name) => Find<TextMeshProUGUI>(name).text;
    /// <summary>
    /// Only the first word of the definition is returned, or "closed" when the popup is inactive,
    /// so each step checks one word.
    /// </summary>
    static string Definition() => Active("DefinitionPopup") ? Text("DefinitionText").Split(' ')[0] : "closed";
    /// <summary>
    /// Relies on the "(hidden)" marker that the scene dump puts after inactive objects.
    /// </summary>
    static bool VesselsHidden() => Program.Show().Contains("BloodVessels (hidden)");

    [Fact]
    public void GlossaryWordsBoldAndOpenDefinitionsInAChain()
    {
        Do(ToResume);
        // Kept to prove that leaving the words restores the exact original markup.
        string plain = Text("GlossaryText");
        Do("enter GalenicFormWord", "enter ExcipientWord");
        Assert.Equal($"Une <link=galenicform>{Bold}forme galénique</font></link> associe le PA à un <link=excipient>{Bold}excipient</font></link>.", Text("GlossaryText"));
        Do("exit GalenicFormWord", "exit ExcipientWord");
        Assert.Equal(plain, Text("GlossaryText"));
        // "Une": no link; 45: in "excipient"; the galenic form's close leads to the excipient
        foreach (var (command, definition) in new[] { ("click GlossaryText 2", "closed"), ("click GlossaryText 45", "Excipient"),
            ("click DefinitionCloseButton", "closed"), ("enter GalenicFormWord|key Return|exit GalenicFormWord", "Forme"),
            ("click DefinitionCloseButton", "Excipient"), ("click DefinitionCloseButton", "closed"), ("click ExcipientWord", "Excipient") })
        {
            // A '|' in a step packs several commands, so one step can hover, press Return and
            // leave.
            Do(command.Split('|'));
            // Putting the command in both strings makes a failure name the step that broke the
            // chain.
            Assert.Equal($"{command}: {definition}", $"{command}: {Definition()}");
        }
        Assert.Contains(Bold + "excipient", Text("GlossaryText"));  // selected
        Do("click DefinitionCloseButton");  // deselected
        Assert.Equal(plain, Text("GlossaryText"));
    }

    [Fact]
    public void LinksOpenTheirAddressOrAMailto()
    {
        // Five clicks but three expected URL lines, so two of the clicked character positions must
        // open nothing.
        string output = Printed("click CreditsText 20", "click CreditsText 5", "click ContactText 2", "click ContactText 12", "click ContactText 16");
        Assert.Equal(new[]
        {
            "Open URL: https://fr.wikipedia.org/wiki/Pharmacocin%C3%A9tique",
            "Open URL: mailto:contact@devenir-du-medicament.fr?subject=SOLRONIA%2FPharmacop%C3%A9die%20-%20Formulaire%20de%20contact&body=Bonjour%2C",
            "Open URL: https://fr.wikipedia.org/wiki/M%C3%A9dicament",
        }, output.Replace("\r", "").Split('\n').Where(l => l.StartsWith("Open URL")));
    }

    [Fact]
    public void HelpPagesStayWithinTheirEnds()
    {
        // The short wait lets the screen open before the pager is read.
        Do("click FreeEntryButton", "wait 0.2");
        // Prints "current/max", a P or - for each of the three pages, then the sprite name of
        // every page dot in order.
        string State() => $"{Text("CurrentPage")}/{Text("MaxPage")} " + string.Concat(Enumerable.Range(1, 3).Select(i => Active("HelpPage" + i) ? "P" : "-"))
            + " " + string.Join(",", Engine.AllObjects().Where(g => g.name == "PageDot(Clone)").Select(g => g.GetComponent<Image>().sprite.name));
        // Previous on the first page stays on page 1.
        Do("click PreviousPageButton");
        Assert.Equal("1/3 P-- dot on,dot off,dot off", State());
        // Three Next clicks from page 1 stop at page 3, not 4.
        Do("click NextPageButton", "click NextPageButton", "click NextPageButton");
        Assert.Equal("3/3 --P dot off,dot off,dot on", State());
        Do("click PreviousPageButton");
        Assert.Equal("2/3 -P- dot off,dot on,dot off", State());
    }

    [Fact]
    public void ViewTabsSwitchWrapAndReset()
    {
        Do(ToRun);
        // Prints the selected tab, both titles, the sliders panel and line, both alphas (0.##
        // turns 1.0 into "1") and the view's private slider flag.
        string State() => $"{Find<SlidingRadiobox>("ViewTabs").SelectedTab()} {Active("SlidersTabTitle")}/{Active("GraphTabTitle")} "
            + $"{Active("SlidersPanel")}/{Active("LiberatedLine")} {Find<CanvasGroup>("SlidersPanel").alpha:0.##}/{Find<CanvasGroup>("Graph").alpha:0.##} "
            + SceneKit.Get(Find<SimuView>("AnimationScreen"), "_isSliderDisplayed");
        const string sliders = "0 True/False True/False 1/0 True", graph = "1 False/True False/True 0/1 False";
        Assert.Equal(sliders, State());
        // Clicking 150 units in selects the second tab; the half-second wait lets the alphas
        // finish fading to 0 and 1.
        Do("click ViewTabs 150", "wait 0.5");
        Assert.Equal(graph, State());
        Do("key Return", "wait 0.5");  // from the last to the first
        Assert.Equal(sliders, State());
        Do("key Return", "wait 0.5");
        Assert.Equal(graph, State());
        // Restarting through the end screen must return to the sliders tab.
        Do(Redo);
        Assert.Equal(sliders, State());
    }

    [Fact]
    public void BloodVesselsSwitchHidesShowsAndResets()
    {
        Do(ToRun);
        // A click hides the vessels and each Return flips the state again.
        foreach (var (command, hidden) in new[] { ("click BloodVesselsSwitch", true), ("key Return", false), ("key Return", true) })
        {
            Do(command);
            Assert.Equal(hidden, VesselsHidden());
        }
        Do(Redo);
        Assert.False(VesselsHidden());
        Do("click BloodVesselsSwitch");  // left after the reset: a click goes right
        Assert.True(VesselsHidden());
    }

    [Fact]
    public void RunStartFadeSpeedAndOrgansToggle()
    {
        string output = Printed(ToRun);
        // Right after the start, the fade image is still shown.
        Assert.Contains("FadeImage <fade>", Program.Show());
        Assert.Equal(60f, SimuManager.Instance.timeMultiplier);  // ToggleCheat on Speed1
        Assert.Contains("Trigger Selected", output);
        // After one second the fade is gone, and the toggle hides the organs.
        Do("wait 1", "click OrgansToggle");
        Assert.False(Active("FadeImage"));
        Assert.True(Active("OrgansToggleOff") && !Active("OrgansToggleOn"));
        string show = Program.Show();
        Assert.All(new[] { "Circulation", "LeftKidney", "RightKidney", "UrinarySystem", "DigestiveSystem" }, n => Assert.Contains(n + " (hidden)", show));
    }

    [Fact]
    public void WelcomePopupPopsInAndOut()
    {
        Do("click FreeEntryButton");
        var content = Find<Transform>("WelcomeContent");
        // Just after opening, the content is partway through its scale-up.
        Assert.InRange(content.localScale.x, 0.01f, 0.99f);
        Assert.False(Find<Button>("WelcomeCloseButton").interactable);  // while in transition
        Do("wait 1.6");
        // By 1.6 seconds the scale-up has ended at exactly 1 within four decimals.
        Assert.Equal(1f, content.localScale.x, 4);
        Do("click WelcomeCloseButton", "wait 0.5");
        // Half a second after closing, the popup is still animating out, and it is gone after 1.1
        // more seconds.
        Assert.True(Active("WelcomePopup"));
        Do("wait 1.1");
        Assert.False(Active("WelcomePopup"));
    }

    [Fact]
    public void KeyPressSelectsClassEntryOnceAfterAClick()
    {
        // Null when nothing is selected.
        string Selected() => EventSystem.current.currentSelectedGameObject?.name;
        Do("click CreditsText 0");  // a click: mouse mode
        // Clears the selection so the next Tab has nothing to move from.
        EventSystem.current.SetSelectedGameObject(null);
        Do("wait 0.1");
        Assert.Null(Selected());
        // With nothing selected after a click, Tab lands on the class entry button.
        Do("key Tab");
        Assert.Equal("ClassEntryButton", Selected());
        EventSystem.current.SetSelectedGameObject(Find<Button>("FreeEntryButton").gameObject);
        Do("key Tab");  // once only
        Assert.Equal("FreeEntryButton", Selected());
        Do("click CreditsText 0", "key Tab");  // until the next click
        Assert.Equal("ClassEntryButton", Selected());
    }

    [Fact]
    public void FormulaTestingScene()
    {
        // Loading scene 1 from objective 2 opens the formula test scene, and the slider sets the
        // time to 120 minutes.
        Do("click ClassEntryButton", "click Objective2Button", "load 1", "slide FormulaSlider 120");
        string[] lines = Program.Show().Replace("\r", "").Split('\n');
        // Eight different scenarios, each showing the same time.
        Assert.Equal(8, lines.Where(l => l.StartsWith("Scenario : ")).Distinct().Count());
        Assert.Equal(8, lines.Count(l => l == "Time : 120 min"));
        // The released share is two lines below its scenario heading.
        Assert.Equal("Released : 87%", lines[Array.IndexOf(lines, "Scenario : Paracetamol tablet") + 2]);
        // Back in scene 0, the board and objective 2 are open again instead of the entry screen.
        Do("load 0");
        Assert.True(Active("ClassBoard") && Active("BoardObjective2") && !Active("EntryScreen"));
    }

    [Fact]
    public void DecayerFallsToZeroAndSplitsTheMagnitude()
    {
        float dt = Time.deltaTime;
        // A fixed 0.25 s step makes each Update move t by decaySpeed × 0.25 = 0.5; finally
        // restores the old value for the other tests.
        Time.deltaTime = 0.25f;
        try
        {
            (float, float, float) Step(Decayer d) { d.Update(); return (d.t, d.value, d.valueInv); }
            var plain = new Decayer { decaySpeed = 2, magnitude = 10, curve = new AnimationCurve() };
            plain.SetT(1);
            Assert.Equal((0.5f, 5f, 5f), Step(plain));  // no keys: value = t * magnitude
            // Second step: t goes from 0.5 to 0.
            Step(plain);
            // valueInv is always magnitude − value: 5 + 5, 0 + 10 and 4 + 6.
            Assert.Equal((0f, 0f, 10f), Step(plain));   // stops at 0
            var curved = new Decayer { decaySpeed = 2, magnitude = 10, curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.8f)) };
            curved.SetT(1);
            Assert.Equal((0.5f, 4f, 6f), Step(curved)); // curve(1 - 0.5) = 0.4
        }
        finally { Time.deltaTime = dt; }
    }
}
