/*
 * Unit tests for two scene components: OrganPath's search for the next paths that lead to an
 * organ, and the exclusive selection kept by ToggleC and ToggleGroupC. Each class builds its
 * GameObjects in its constructor or field initializers. xUnit makes a new instance for every test,
 * so the path dictionary and the list of raised events start empty each time. Both classes join
 * the "Engine" collection, and xUnit does not run tests of one collection in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Sandbox;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OrganPathTests
{
    /// <summary>
    /// Maps each path's name to its component. Tests use it both ways: name to path when linking,
    /// and path back to name when checking results.
    /// </summary>
    readonly Dictionary<string, OrganPath> _paths = new Dictionary<string, OrganPath>();

    /// <summary>
    /// Connecting paths keep organ None. A repeated name replaces the earlier entry.
    /// </summary>
    OrganPath P(string name, OrganType organ = OrganType.None)
    {
        var p = new GameObject(name).AddComponent<OrganPath>();
        p.organ = organ;
        _paths[name] = p;
        return p;
    }

    /// <summary>
    /// Appends to the source's nextPaths in the order given. Every name must already be made by P,
    /// or the dictionary lookup throws.
    /// </summary>
    void Link(string from, params string[] to) => _paths[from].nextPaths.AddRange(to.Select(n => _paths[n]));

    /// <summary>
    /// stomach → s2c → circ → (c2liver → liver → (l2circ → circ | l2colon → colon) | c2bladder → bladder)
    /// </summary>
    public OrganPathTests()
    {
        // The links make a cycle, circ → c2liver → liver → l2circ → circ, so the search under test
        // has to stop on loops.
        P("stomach", OrganType.Stomach); P("s2c"); P("circ", OrganType.Circulation);
        P("c2liver"); P("liver", OrganType.Liver); P("l2circ"); P("l2colon"); P("colon", OrganType.Colon);
        P("c2bladder"); P("bladder", OrganType.Bladder);
        Link("stomach", "s2c"); Link("s2c", "circ"); Link("circ", "c2liver", "c2bladder");
        Link("c2liver", "liver"); Link("liver", "l2circ", "l2colon"); Link("l2circ", "circ");
        Link("l2colon", "colon"); Link("c2bladder", "bladder");
    }

    /// <summary>
    /// Each case gives the start path, the organ sought, and the expected next paths joined by
    /// commas. An empty string means none.
    /// </summary>
    [Theory]
    [InlineData("c2bladder", OrganType.Bladder, "bladder")]   // direct: the organ's own path
    [InlineData("circ", OrganType.Colon, "c2liver")]          // transitive
    [InlineData("stomach", OrganType.Colon, "s2c")]
    [InlineData("liver", OrganType.Bladder, "l2circ")]        // through the loop back to circ
    [InlineData("circ", OrganType.Bladder, "c2bladder")]      // not c2liver: it only comes back through circ
    [InlineData("circ", OrganType.Rectum, "")]                // loop, no such organ
    [InlineData("bladder", OrganType.Colon, "")]              // no next path
    public void AvailablePathsToOrgan(string from, OrganType organ, string expected)
    {
        // Each returned path is turned back into its name by searching the dictionary's values.
        // Joining turns an empty result into "".
        var found = _paths[from].AvailablePathsToOrgan(organ)
            .Select(p => _paths.First(kv => kv.Value == p).Key);
        Assert.Equal(expected, string.Join(",", found));
    }
}

[Collection("Engine")]
public class ToggleGroupTests
{
    /// <summary>
    /// One group per test instance, which every toggle made by T joins.
    /// </summary>
    readonly ToggleGroupC _group = new GameObject("g").AddComponent<ToggleGroupC>();
    /// <summary>
    /// Each onValueChanged call is recorded as the toggle's name plus "+" for on or "-" for off.
    /// </summary>
    readonly List<string> _raised = new List<string>();

    /// <summary>
    /// Wires the toggle both ways: the toggle points to the group and the group lists the toggle.
    /// </summary>
    ToggleC T(string name)
    {
        var t = new GameObject(name).AddComponent<ToggleC>();
        t.toggleGroup = _group;
        _group.togglez.Add(t);
        t.onValueChanged.AddListener(on => _raised.Add(name + (on ? "+" : "-")));
        return t;
    }

    [Fact]
    public void AtMostOneToggleOfTheGroupIsOn()
    {
        ToggleC a = T("a"), b = T("b"), c = T("c");

        b.SetIsOn(true);
        a.SetIsOn(true);
        Assert.Equal(new[] { true, false, false }, new[] { a.isOn, b.isOn, c.isOn });

        _group.SetSelected(c);
        Assert.Equal(new[] { false, false, true }, new[] { a.isOn, b.isOn, c.isOn });

        _group.DeselectAll();
        Assert.Equal(new[] { false, false, false }, new[] { a.isOn, b.isOn, c.isOn });
        // Trace: b on gives b+. Turning a on gives b- before a+, so the old toggle is turned off
        // before the new one is raised. SetSelected(c) gives a-, c+, and DeselectAll gives c-.
        Assert.Equal(new[] { "b+", "b-", "a+", "a-", "c+", "c-" }, _raised);
    }

    [Fact]
    public void AClickTurnsOnlyAnInteractableToggleOn()
    {
        ToggleC a = T("a");
        a.interactable = false;
        // A null pointer event is passed. A click on a non-interactable toggle neither changes it
        // nor raises an event.
        a.OnPointerClick(null);
        Assert.False(a.isOn);

        a.interactable = true;
        a.OnPointerClick(null);
        a.OnPointerClick(null);
        Assert.True(a.isOn);
        // A second click does not switch an on toggle off, yet each click raises a+ again.
        Assert.Equal(new[] { "a+", "a+" }, _raised);
    }
}
