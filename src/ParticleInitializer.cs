/*
 * Builds the particle set each time it is enabled. It spawns the scenario's particleCount prefabs
 * into the container, has the scenario precompute their lives, gives each one the start path,
 * initializes them and hands the list to SimuManager as the 2D or 3D list. ForceParticleState then
 * reapplies the visibility flag every frame unless _forceHide is set. Disabling destroys the
 * particles and empties the list. The flag values captured in Awake are restored on every enable
 * and by ResetDatas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleInitializer : MonoBehaviour
{
    [SerializeField] private Particle _particlePrefab;
    [SerializeField] private Transform _particleContainer;

    [SerializeField] private GalenicFormFollowPath _galenicFormObject;

    [SerializeField] private Assets.Sandbox.OrganPath _startPaths;

    /// <summary>
    /// The desired visibility that ForceParticleState reapplies every frame. ShowOrHideParticles
    /// updates it.
    /// </summary>
    [SerializeField] private bool _shouldHideParticle = false;
    [SerializeField] private bool _is2D = false;

    [SerializeField] private Camera _particleTargetToFace = null;

    public List<Particle> Particles
    {
        get
        {
            return _particles;
        }
    }
    private List<Particle> _particles = new List<Particle>();

    /// <summary>
    /// When true, ForceParticleState stops reapplying visibility, so other calls such as
    /// ShowOnlyIfState keep their effect.
    /// </summary>
    public bool _forceHide = false;

    /// <summary>
    /// The inspector values captured once in Awake, so each enable starts from them and not from
    /// values changed at runtime.
    /// </summary>
    private bool _defaultShouldHideParticle;
    private bool _defaultForceHide;

    private SimuView _view;

    private void Awake()
    {
        GetDefaultValues();
    }

    private void OnEnable()
    {
        // Defaults are restored before InitProcess, so the new particles start with the
        // inspector's visibility flags.
        ApplyDefaultValues();
        InitProcess();
    }

    private void OnDisable()
    {
        // The coroutine is stopped first so it does not touch particles that are being destroyed.
        // Destroy is deferred, and the list is cleared right after.
        StopAllCoroutines();
        DestroyParticles();
        ClearParticles();
    }

    private void GetDefaultValues()
    {
        _defaultShouldHideParticle = _shouldHideParticle;
        _defaultForceHide = _forceHide;
    }

    private void ApplyDefaultValues()
    {
        _shouldHideParticle = _defaultShouldHideParticle;
        _forceHide = _defaultForceHide;
    }

    private void DestroyParticles()
    {
        for(int i = 0; i < _particles.Count; i++)
        {
            Destroy(_particles[i].gameObject);
        }
    }

    private void ClearParticles()
    {
        _particles.Clear();
    }

    // Init Section

    public void InitProcess()
    {
        if(_particleTargetToFace == null)
        {
            _particleTargetToFace = Camera.main;
        }
        // Order matters: particles must exist before their lives are precomputed, and the start
        // path must be set before Init, which reads _currentPath to compute the starting speed.
        SpawnParticles();
        PreComputeParticlesLife();
        SetParticleStartPath();
        InitializeParticles();
        SetParticleListOnSimuManager();
        StartCoroutine(ForceParticleState());
    }

    public void ResetDatas()
    {
        ApplyDefaultValues();
        ClearParticles();
    }

    IEnumerator ForceParticleState()
    {
        while(true)
        {
            if (_forceHide == false)
            {
                // Calls ShowOrHideParticles once per particle. With an empty list, nothing is
                // applied, including to the galenic object.
                for (int i = 0; i < _particles.Count; i++)
                {
                    if (_shouldHideParticle == true)
                    {
                        ShowOrHideParticles(false);
                    }
                    else
                    {
                        ShowOrHideParticles(true);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void SpawnParticles()
    {
        for (int i = 0; i < SimuManager.Instance.currentScenario.particleCount; i++)
        {
            Particle part = GameObject.Instantiate(_particlePrefab, _particleContainer);
            // Particles are named Particle0, Particle1 and so on. Each is hidden and given the 2D
            // flag before Init runs.
            part.name = "Particle" + i;

            _particles.Add(part);

            HideParticle(part);
            SetIs2D(part);
        }
    }

    private void InitializeParticles()
    {
        
        for (int i = 0; i < _particles.Count; i++)
        {
            _particles[i].Init(this, _particleTargetToFace);
        }
    }

    private void SetParticleListOnSimuManager()
    {
        // Registers the list under SimuManager's 2D or 3D slot, depending on _is2D.
        if (_is2D == true)
        {
            SimuManager.Instance.TwoDParticleList = _particles;
        }
        else
        {
            SimuManager.Instance.ThreeDParticleList = _particles;
        }
    }

    private void SetParticleStartPath()
    {
        for (int i = 0; i < _particles.Count; i++)
        {
            _particles[i].InitWithNewSection(_startPaths);
        }
    }

    // Controller Section

    private void HideParticle(Particle p)
    {
        p.HideParticle();
    }

    private void HideGalenicObject()
    {
        if(_galenicFormObject)
        {
            _galenicFormObject.Hide();
        }
    }

    private void ShowGalenicObject()
    {
        if (_galenicFormObject)
        {
            _galenicFormObject.Show();
        }
    }

    private void SetIs2D(Particle p)
    {
        p.SetIs2D(_is2D);
    }

    private void PreComputeParticlesLife()
    {
        SimuManager.Instance.currentScenario.PrecomputeParticlesLife(_particles, (int)SimuManager.Instance.maxDuration);
    }

    public void ShowOrHideParticles(bool show)
    {
        for (int i = 0; i < _particles.Count; i++)
        {
            if (show)
            {
                // ShowParticle only reveals particles already liberated by their own show routine.
                // The flag is stored so ForceParticleState keeps reapplying the same choice.
                _particles[i].ShowParticle();
                _shouldHideParticle = false;
            }
            else
            {
                _particles[i].HideParticle();
                _shouldHideParticle = true;
            }
        }

        if (show == true)
        {
            ShowGalenicObject();
        }
        else
        {
            HideGalenicObject();
        }
    }

    public void KillParticle(Particle p)
    {
        // Called by a particle just before it destroys itself.
        _particles.Remove(p);
    }
}
