// The start: does the host's part of Unity. It registers the scenes, runs the frame loop and takes
// typed commands, one per line, printing what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const string Help =
        "Commands: click NAME [DX] | enter NAME | exit NAME | slide NAME VALUE | key KEYCODE | scroll DELTA | drag DX | wait SECONDS | show | load INDEX | quit";

    static bool quit;

    public static int Main()
    {
        Start();
        Console.WriteLine(Help);
        string line;
        // Reading stops at end of input as well as on quit, whether quit was typed or raised
        // through Application.OnQuit.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Only argument, format and index errors are printed and the loop goes on; a missing
            // NAME, for example, gives IndexOutOfRangeException. Any other exception ends the
            // program.
            try { Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }

    /// <summary>Registers the scenes and loads the first, as the player does on launch.</summary>
    public static void Start()
    {
        quit = false;
        Application.OnQuit += () => quit = true;
        SceneManager.RegisterBuilder(0, GameScene.Build);
        SceneManager.RegisterBuilder(1, FormulaScene.Build);
        SceneManager.LoadScene(0);
        // One frame runs before the first command is read, so that command meets a scene that has
        // had a frame.
        Engine.RunFrame();
    }

    public static void Run(string line)
    {
        // Runs of spaces are dropped, so a blank line does nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Invariant culture, so "0.5" parses the same on every locale.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            // DX is optional and defaults to 0.
            case "click": Click(Named(words[1]), words.Length > 2 ? Number(2) : 0); break;
            case "enter": Pointer(Named(words[1]), true); break;
            case "exit": Pointer(Named(words[1]), false); break;
            case "slide": Named(words[1]).GetComponent<Slider>().value = Number(2); break;
            // Key names are matched ignoring case, and an unknown one throws ArgumentException.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
            case "scroll": Input.SetAxis("Mouse ScrollWheel", Number(1)); break;
            case "drag":
                // The button is held and the X axis set for exactly one frame. The axis is not
                // reset here.
                Input.HoldMouseButton(0, true);
                Input.SetAxis("Mouse X", Number(1));
                Engine.RunFrame();
                Input.HoldMouseButton(0, false);
                break;
            case "wait":
                // The frame count is seconds / deltaTime, rounded: wait 1 at a deltaTime of 0.02
                // runs 50 frames. The loop stops early on quit, and no extra frame follows.
                for (int i = 0; i < Math.Round(Number(1) / Time.deltaTime) && !quit; i++) Engine.RunFrame();
                return;
            case "show": Console.Write(Show()); return;
            case "load": SceneManager.LoadScene(int.Parse(words[1])); break;
            case "quit": quit = true; return;
            default: Console.WriteLine(Help); return;
        }
        // Every other command is followed by one frame, so its effects are visible to the next
        // show.
        Engine.RunFrame();
    }

    public static bool Quitting => quit;

    /// <summary>
    /// Inactive objects are skipped. With duplicate names, the first in AllObjects order wins.
    /// </summary>
    static GameObject Named(string name) =>
        Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy)
        ?? throw new ArgumentException($"No active object named {name}");

    /// <summary>A click with the mouse put on the object, dx units to the right of its position.</summary>
    static void Click(GameObject target, float dx)
    {
        Input.mousePosition = target.transform.position + new Vector3(dx, 0, 0);
        Input.PressMouseButton(0);
        var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, button = PointerEventData.InputButton.Left };
        var handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
        var selectable = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
        // Selection is set before the click handler runs.
        if (selectable != null) EventSystem.current?.SetSelectedGameObject(selectable);
        ExecuteEvents.Execute<IPointerClickHandler>(handler, h => h.OnPointerClick(data));
    }

    static void Pointer(GameObject target, bool enter)
    {
        Input.mousePosition = target.transform.position;
        var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
        if (enter) ExecuteEvents.Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
        else ExecuteEvents.Execute<IPointerExitHandler>(target, h => h.OnPointerExit(data));
        // Also reaches scripts that use OnMouseEnter and OnMouseExit instead of the event
        // interfaces.
        target.SendMessage(enter ? "OnMouseEnter" : "OnMouseExit");
    }

    /// <summary>What the screen shows: each active object's text, values and states, by depth.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
        {
            var parts = new StringBuilder();
            var text = go.GetComponent<TMP_Text>();
            // Disabled or empty text prints nothing.
            if (text && text.enabled && text.text.Length > 0) parts.Append($" \"{text.text}\"");
            var button = go.GetComponent<Button>();
            if (button) parts.Append(button.interactable ? " [button]" : " [button, disabled]");
            var slider = go.GetComponent<Slider>();
            if (slider) parts.Append(FormattableString.Invariant($" = {slider.value}"));
            var toggleC = go.GetComponent<ToggleC>();
            if (toggleC) parts.Append(toggleC.isOn ? " [on]" : " [off]");
            var toggle = go.GetComponent<Toggle>();
            if (toggle) parts.Append(toggle.isOn ? " [on]" : " [off]");
            var image = go.GetComponent<Image>();
            if (image && image.enabled && image.sprite && image.color.a > 0) parts.Append($" <{image.sprite.name}>");
            if (EventSystem.current && EventSystem.current.currentSelectedGameObject == go) parts.Append(" (selected)");
            var renderer = go.GetComponent<Renderer>();
            // Particle renderers are not reported as hidden; the initializer below counts them
            // instead.
            if (renderer && !renderer.enabled && !go.GetComponent<Particle>()) parts.Append(" (hidden)");
            var line = go.GetComponent<Polyline>();
            if (line) parts.Append($" {line.Count} points");
            var initializer = go.GetComponent<ParticleInitializer>();
            if (initializer)
            {
                // Where(p => p) drops particles that are null or destroyed.
                var particles = initializer.Particles.Where(p => p).ToList();
                var shown = particles.Where(p => p.GetComponent<Renderer>().enabled).ToList();
                parts.Append($" particles: {shown.Count} shown of {particles.Count}");
                foreach (var group in shown.GroupBy(p => p.ParticleState).OrderBy(g => g.Key))
                    parts.Append($", {group.Key} {group.Count()}");
                // Particles without a current path are left out of the per-organ counts.
                var byOrgan = shown.Where(p => p._currentPath).GroupBy(p => p._currentPath.organ).OrderBy(g => g.Key);
                if (byOrgan.Any()) parts.Append("; ").AppendJoin(", ", byOrgan.Select(g => $"{g.Key} {g.Count()}"));
            }
            if (go.GetComponent<ScrollWheelOrganZoom>() || go.GetComponent<Ralridor.Controller.ModelRotator>())
            {
                Vector3 facing = go.transform.rotation * Vector3.forward;
                // Heading about the y axis: facing +z gives 0°, and facing +x gives 90°.
                double turn = Math.Atan2(facing.x, facing.z) * 180 / Math.PI;
                parts.Append(FormattableString.Invariant($" zoom {go.transform.localPosition.z:0.#}, turned {turn:0.#}°"));
            }
            var pill = go.GetComponent<GalenicFormFollowPath>();
            if (pill && renderer && renderer.enabled)
            {
                Vector3 at = go.transform.position;
                parts.Append(FormattableString.Invariant($" at ({at.x:0.##}, {at.y:0.##}, {at.z:0.##})"));
            }
            // Objects with nothing to show are left out, but their children still get the indent
            // for their full depth.
            if (parts.Length > 0)
                sb.Append(new string(' ', 2 * Depth(go.transform))).Append(go.name).Append(parts).Append('\n');
        }
        // GUI labels follow all objects, unindented.
        foreach (var label in GUI.labels) sb.Append(label).Append('\n');
        return sb.ToString();
    }

    static int Depth(Transform t) => t.parent == null ? 0 : 1 + Depth(t.parent);
}
