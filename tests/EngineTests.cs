// The stand-in's life cycle as the game relies on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineTests : IDisposable
{
    readonly GameObject _screen = new GameObject("screen");

    public void Dispose()
    {
        UnityEngine.Object.Destroy(_screen);
        Engine.RunFrame();
    }

    /// <summary>Logs its calls and, as SimuController does with its particle initializers, shows its part on enable and hides it on disable.</summary>
    class Screen : MonoBehaviour
    {
        public List<string> log;
        public GameObject part;
        public int frames;

        void OnEnable()
        {
            log.Add(name + " on");
            if (part) part.SetActive(true);
        }

        void OnDisable()
        {
            log.Add(name + " off");
            if (part) part.SetActive(false);
        }

        public IEnumerator Count()
        {
            while (true) { frames++; yield return null; }
        }
    }

    static Screen Add(GameObject go, List<string> log, GameObject part = null)
    {
        var s = go.AddComponent<Screen>();
        s.log = log;
        s.part = part;
        return s;
    }

    [Fact]
    public void APartHiddenByItsScreensOnDisableIsDisabledAndStoppedAndComesBackWithIt()
    {
        var log = new List<string>();
        _screen.SetActive(false);
        var part = new GameObject("part");
        part.transform.SetParent(_screen.transform);
        part.SetActive(false);
        var partScript = Add(part, log);
        Add(_screen, log, part);
        _screen.SetActive(true);
        partScript.StartCoroutine(partScript.Count());
        Assert.Equal(new[] { "screen on", "part on" }, log);

        log.Clear();
        _screen.SetActive(false);
        Assert.Equal(new[] { "part off", "screen off" }, log.OrderBy(l => l));
        int frames = partScript.frames;
        Engine.RunFrame();
        Assert.Equal(frames, partScript.frames);

        log.Clear();
        _screen.SetActive(true);
        Assert.Equal(new[] { "screen on", "part on" }, log);
    }
}
