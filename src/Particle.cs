/*
 * Moves one particle along a chain of organ paths, turns it to face a camera, and swaps its
 * material and mesh by state. Init starts two coroutines. ShowParticleRoutine reveals the particle
 * once simulation time reaches its first life step. MainLoop calls Move at the end of each frame.
 * Movement advances along the current path using time scaled by SimuManager's timeMultiplier and
 * picks the next path toward the current life step's organ. Entering a main organ advances the
 * life step, and after the last step KillParticleAfterSeconds removes the particle from its
 * ParticleInitializer and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Particle : MonoBehaviour
{
    /// <summary>
    /// Whether this renderer is enabled also serves as the visibility flag that ShowParticleRoutine
    /// and CheckShowParticle test.
    /// </summary>
    [SerializeField] private Renderer _renderer;
    [SerializeField] private MeshFilter _meshFilter;
    
    /// <summary>
    /// Each state has a material and mesh pair; ChangeState applies the pair together with the
    /// state.
    /// </summary>
    [SerializeField] private Material _liberatedMat;
    [SerializeField] private Mesh _liberatedMesh;
    [SerializeField] private Material _absordebMat;
    [SerializeField] private Mesh _absordebMesh;
    [SerializeField] private Material _degradedMat;
    [SerializeField] private Mesh _degradedMesh;
    [SerializeField] private Material _eliminatedMat;
    [SerializeField] private Mesh _eliminatedMesh;

    /// <summary>
    /// Stored in minutes and multiplied by 60 in KillParticleAfterSeconds; the countdown is scaled
    /// by timeMultiplier like the rest of the simulation.
    /// </summary>
    [SerializeField][Tooltip("Time in minutes")][Range(0, 180)] private float _timeBeforeDestroy = 30f;

    /// <summary>
    /// LateUpdate copies this camera's rotation so the particle faces it in 3D.
    /// </summary>
    private Camera _targetToFace;
    
    /// <summary>
    /// The path being travelled now. When it is null, Movement does nothing.
    /// </summary>
    public Assets.Sandbox.OrganPath _currentPath;
    /// <summary>
    /// Set only by ShowParticleRoutine. ShowParticle will not enable the renderer before then, so
    /// outside show calls cannot reveal the particle before its first life step time.
    /// </summary>
    private bool _isLiberated = false;

    /// <summary>
    /// Seconds per full wobble cycle. InitWithNewSection picks it from 1 to 1.2 and derives
    /// _degPerSecY = 360 / period; for example, 1.2 gives 300 degrees per second.
    /// </summary>
    private float _periodY = 8f;
    private float _degPerSecY;

    private float _periodZ = 8f;
    private float _degPerSecZ;

    private float _degreesY;
    private float _degreesZ;

    /// <summary>
    /// Wobble size, from 0 to 1, re-rolled for each section.
    /// </summary>
    private float _amplitude;

    /// <summary>
    /// Used as the per-frame Lerp factor toward the path point; it equals _initSpeed times
    /// timeMultiplier.
    /// </summary>
    public float _moveSpeed;
    /// <summary>
    /// Init sets it to the start path's length divided by maxDuration in seconds. MoveToNextPath
    /// sets it to 0.05 when the particle enters a main organ.
    /// </summary>
    private float _initSpeed;
    
    /// <summary>
    /// Scaled seconds allowed on the current section. Movement replaces 0 with 1; main organs get a
    /// random 300 to 1000. Other sections keep the previous value.
    /// </summary>
    private float _timeToTravel;
    /// <summary>
    /// Scaled time accumulated on the current section. It resets when the section changes or when
    /// _timeToTravel is reached.
    /// </summary>
    private float _timeOnThisSection = 0f;

    private Vector3 _offset = Vector3.zero;

    private BLINDED_AM_ME.Path_Point _pathPoint;

    public float _distanceOnCurrentPath = 0f;

    private float _yRad;
    private float _zRad;

    private bool _is2D = false;
    
    /// <summary>
    /// Must hold steps before Init runs; Init destroys the particle when the list is empty.
    /// </summary>
    public List<LifeStep> lifeSteps = new List<LifeStep>();
    /// <summary>
    /// The step whose organ is the current target. UpdateLifeStep advances it.
    /// </summary>
    public LifeStep _curLifeStep;

    private OrganType _curOrgan = OrganType.None;

    private ParticleState _particleState = ParticleState.Liberated;
    public ParticleState ParticleState
    {
        get
        {
            return _particleState;
        }
    }
    private ParticleInitializer _initializer;

    private void LateUpdate()
    {
        if(_is2D == false)
        {
            // Matching the camera's forward and up keeps the particle parallel to the view. In 2D
            // this is skipped.
            transform.LookAt(
                transform.position + _targetToFace.transform.rotation * Vector3.forward,
                _targetToFace.transform.rotation * Vector3.up
            );
        }
    }

    //----------------------------------------------------------------------
    // Init Section
    //----------------------------------------------------------------------
    public void Init(ParticleInitializer initializer, Camera targetToFace)
    {
        _initializer = initializer;
        _targetToFace = targetToFace;

        // _currentPath must already be set, which ParticleInitializer does through
        // SetParticleStartPath before InitializeParticles. For example, a length of 10 and
        // maxDuration 480 give 10 / 28800 per second.
        _initSpeed = _currentPath.path.path.TotalDistance / (SimuManager.Instance.maxDuration * 60f);
        
        

        if(lifeSteps.Count > 0)
        {
            _curLifeStep = lifeSteps[0];
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the rest of Init still runs.
            Destroy(gameObject);
        }

        _timeToTravel = 0f;
        StartCoroutine(ShowParticleRoutine());
        StartCoroutine(MainLoop());
    }

    private void ClearEmptyStep()
    {
        for(int i = 0; i < lifeSteps.Count; i++)
        {
            if (lifeSteps[i].organ == OrganType.None)
            {
                lifeSteps.RemoveAt(i);
                // Steps back one index because RemoveAt shifts the later entries down.
                i--;
            }
        }
    }

    /// <summary>
    /// Sets the path and, if it is not null, re-rolls the wobble amplitude and rates so each
    /// section wobbles differently. The wobble phase (_degreesY, _degreesZ) carries over.
    /// </summary>
    public void InitWithNewSection(Assets.Sandbox.OrganPath path)
    {   
        _currentPath = path;
        if (_currentPath != null)
        {
            _amplitude = Random.Range(0.0f, 1f);
            _periodY = UnityEngine.Random.Range(1f, 1.2f);
            _degPerSecY = 360.0f / _periodY;

            _periodZ = UnityEngine.Random.Range(1f, 1.2f);
            _degPerSecZ = 360.0f / _periodZ;
        }
    }

    public void SetIs2D(bool is2D)
    {
        _is2D = is2D;
    }

    /// <summary>
    /// Polls at the end of each frame while the particle is hidden. Once CheckShowParticle passes,
    /// it marks the particle liberated, shows it and ends.
    /// </summary>
    IEnumerator ShowParticleRoutine()
    {
        if (_renderer != null)
        {
            while(_renderer.enabled == false)
            {
                if(CheckShowParticle())
                {   
                    _isLiberated = true;
                    ShowParticle();
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    //----------------------------------------------------------------------
    // Controller Section
    //----------------------------------------------------------------------
    public void HideParticle()
    {
        if(_renderer && _renderer.enabled == true)
        {
            _renderer.enabled = false;
        }
    }
    public void ShowParticle()
    {
        if (_renderer && _renderer.enabled == false)
        {
            if(_isLiberated == true)
            {
                _renderer.enabled = true;
            }
        }
    }
    public void ShowOnlyIfState(ParticleState state)
    {
        if(_particleState == state)
        {
            ShowParticle();
        }
        else
        {
            HideParticle();
        }
    }

    //----------------------------------------------------------------------
    // Check Section
    //----------------------------------------------------------------------
    private bool CheckShowParticle()
    {
        // True when the particle is hidden, has steps, and SimuManager's curDuration has reached
        // the first step's timeCode.
        if(_renderer.enabled == false && lifeSteps.Count > 0 && SimuManager.Instance.curDuration >= lifeSteps[0].timeCode)
        {
            return true;
        }
        return false;
    }

    //----------------------------------------------------------------------
    // Main Loop Section
    //----------------------------------------------------------------------
    IEnumerator MainLoop()
    {
        // Runs until StopAllCoroutines is called or the object is destroyed, moving the particle
        // once per frame.
        while(true)
        {
            Move();
            yield return new WaitForEndOfFrame();
        }
    }

    //----------------------------------------------------------------------
    // Move Section
    //----------------------------------------------------------------------
    private void Move()
    {
        // Recomputed every frame so a new timeMultiplier takes effect at once; for example, 0.05 ×
        // 4 gives a Lerp factor of 0.2.
        _moveSpeed = _initSpeed * SimuManager.Instance.timeMultiplier;
        Movement();
    }

    private void Movement()
    {
        // A timeMultiplier of 0 pauses movement. This check also keeps the 1 / timeMultiplier step
        // below from dividing by zero.
        if (_currentPath != null && SimuManager.Instance.timeMultiplier > 0f)
        {
            // Guards the division below: _timeToTravel starts at 0, so it is set to 1 before the
            // section's end is checked and tick is computed.
            if(_timeToTravel == 0f)
            {
                _timeToTravel = 1f;
            }
            Assets.Sandbox.OrganPath nearestPath = GetNearestPathToTarget();
            // HasReachedEndOfCurrentPath is true on any main organ, so inside one the particle
            // leaves as soon as ShouldMoveToNextStep says the target step is near.
            if (ShouldMoveToNextStep(nearestPath) && HasReachedEndOfCurrentPath())
            {
                MoveToNextPath();
                return;
            }

            // Non-main sections end after _timeToTravel. A main organ only restarts its timer and
            // runs along its path again.
            if (_timeOnThisSection >= _timeToTravel)
            {
                _timeOnThisSection = 0f;
                if (!_currentPath.isMainOrgan)
                {
                    MoveToNextPath();
                    return;
                }
            }
            _timeOnThisSection += Time.deltaTime * SimuManager.Instance.timeMultiplier;
            // Both values are converted to minutes, which cancels out, so tick is just the elapsed
            // fraction; for example, 150 / 600 = 0.25 gives a quarter of the path length.
            float tick = (float)(System.TimeSpan.FromSeconds(_timeOnThisSection).TotalMinutes / System.TimeSpan.FromSeconds(_timeToTravel).TotalMinutes);
            _distanceOnCurrentPath = tick * _currentPath.path.TotalDistance;
            // Clamped because a frame can push the elapsed time past _timeToTravel.
            if (_distanceOnCurrentPath > _currentPath.path.TotalDistance)
            {
                _distanceOnCurrentPath = _currentPath.path.TotalDistance;
            }
            _pathPoint = _currentPath.path.path.GetPathPoint(_distanceOnCurrentPath, true);
            // Calculate random offset movement

            _degreesY = Mathf.Repeat(_degreesY + (Time.deltaTime * _degPerSecY), 360.0f);
            _yRad = _degreesY * Mathf.Deg2Rad;

            _degreesZ = Mathf.Repeat(_degreesZ + (Time.deltaTime * _degPerSecZ), 360.0f);
            _zRad = _degreesZ * Mathf.Deg2Rad;

            if (_is2D == false)
            {
                // In 3D, y follows sine and z follows cosine, each with its own rate. In 2D, z
                // stays fixed at -1.
                _offset = new Vector3(0f, _amplitude * Mathf.Sin(_yRad), _amplitude * Mathf.Cos(_zRad));
            }
            else
            {
                _offset = new Vector3(0f, _amplitude * Mathf.Sin(_yRad), -1f);
            }

            // Scales the wobble by 1 - 1/m: m = 1 gives 0 (no wobble), m = 2 gives 0.5, and m = 10
            // gives 0.9. A multiplier below 1 makes the factor negative; for example, 0.5 gives
            // -1.
            _offset *= (1f - (1f / SimuManager.Instance.timeMultiplier));

            // Vector3.Lerp clamps its factor to 1, so a _moveSpeed of 1 or more snaps the particle
            // to the target point.
            transform.position = Vector3.Lerp(transform.position, _pathPoint.point + _offset, _moveSpeed);

            ChangeStateFromDistance();
        }
    }

    /// <summary>
    /// True once the section's time is used up, or at any time while on a main organ.
    /// </summary>
    private bool HasReachedEndOfCurrentPath()
    {
        if(_timeOnThisSection >= _timeToTravel)
        {   
            return true;
        }
        else if (_currentPath.isMainOrgan == true)
        {
            return true;
        }
       return false;
    }

    private bool ShouldMoveToNextStep(Assets.Sandbox.OrganPath nearestPath)
    {
        // 24 × 60 / 3 = 480. The remaining time to the step, floored at 1 and multiplied by 60,
        // must be below this; for example, 5 × 60 = 300 passes and 8 × 60 = 480 does not. Returns
        // false when no next path exists.
        float bias = 24f * 60f / 3f;
        float timeToObjective = 0f;
        if(nearestPath)
        {
            if (lifeSteps.IndexOf(_curLifeStep) <= lifeSteps.Count - 1)
            {
                timeToObjective = lifeSteps[lifeSteps.IndexOf(_curLifeStep)].timeCode - SimuManager.Instance.curDuration;
            }
            
            if (timeToObjective <= 0)
            {
                timeToObjective = 1;
            }
            timeToObjective *= 60;
            if (timeToObjective < bias)
            {
               return true;
            }
        }
        return false;
    }

    private float GetDistanceToNextObjective()
    {
        // Adds up the lengths of the paths collected while tmp is a main organ other than the
        // target organ. Returns 0 when no next path exists or the step's organ is None.
        List<Assets.Sandbox.OrganPath> path = new List<Assets.Sandbox.OrganPath>();

        Assets.Sandbox.OrganPath tmp = _currentPath;

        if(GetNearestPathToTarget() != null)
        {
            if (tmp != null && _curLifeStep.organ != OrganType.None)
            {
                while (tmp.organ != _curLifeStep.organ && tmp.isMainOrgan == true)
                {
                    tmp = GetNearestPathToTarget(_currentPath);
                    path.Add(tmp);
                }

                float dist = 0f;
                for (int i = 0; i < path.Count; i++)
                {
                    dist += path[i].path.path.TotalDistance;
                }
                return dist;
            }
        }
        return 0f;
    }

    private void MoveToNextPath()
    {
        // A null result leaves _currentPath null, which stops Movement.
        _currentPath = GetNearestPathToTarget();
        
        if (_currentPath != null)
        {
            if (_currentPath.isMainOrgan == true)
            {
                _curOrgan = _currentPath.organ;

                // Inside a main organ, the particle moves slowly and stays there for a random 300
                // to 1000 scaled seconds.
                _initSpeed = 0.05f;
                _timeToTravel = Random.Range(300f, 1000f);
            }
            // Resets the section timer, re-rolls the wobble and then advances the life step.
            // UpdateLifeStep only acts when the new path is a main organ.
            _timeOnThisSection = 0f;
            InitWithNewSection(_currentPath);
            UpdateLifeStep();
        }
    }

    public void UpdateLifeStep()
    {
        if(_currentPath.isMainOrgan == true)
        {
            // Moves to the next step in list order. At the last step it starts the removal
            // countdown instead.
            if (!_curLifeStep.Equals(lifeSteps.Last()))
            {
                _curLifeStep = lifeSteps[lifeSteps.IndexOf(_curLifeStep) + 1];
            }
            else
            {
                HasReachedLastStep();
            }
        }
    }

    private void ChangeStateFromDistance()
    {
        // Every frame, compares the distance along the path with the per-organ thresholds from
        // StateChangeDistanceDatas, which differ for 2D and 3D. In the colon, the first step
        // liberates the particle and later steps eliminate it. Other organs leave the state
        // unchanged.
        switch (_currentPath.organ)
        {
            case OrganType.Bladder:
                if (_distanceOnCurrentPath >= StateChangeDistanceDatas.Instance.GetEliminatedByBladderDistance(_is2D))
                {
                    ChangeState(ParticleState.Eliminated);
                }
                break;
            case OrganType.Circulation:
                if (_distanceOnCurrentPath >= StateChangeDistanceDatas.Instance.GetAbsorbedDistance(_is2D))
                {
                    ChangeState(ParticleState.Absorbed);
                }
                break;
            case OrganType.Colon:
                if (lifeSteps.First().Equals(_curLifeStep))
                {
                    if (_distanceOnCurrentPath >= StateChangeDistanceDatas.Instance.GetLiberatedDistance(_is2D))
                    {
                        ChangeState(ParticleState.Liberated);
                    }
                }
                else
                {
                    if (_distanceOnCurrentPath >= StateChangeDistanceDatas.Instance.GetEliminatedByColonDistance(_is2D))
                    {
                        ChangeState(ParticleState.Eliminated);
                    }
                }
                break;
            case OrganType.Liver:
                if (_distanceOnCurrentPath >= StateChangeDistanceDatas.Instance.GetDegradedDistance(_is2D))
                {
                    ChangeState(ParticleState.Degraded);
                }
                break;
        }
    }

    private void CheckStateChange()
    {
        // Maps the current organ to a state according to the galenic form. Gastro-resistant
        // tablets (or no form), suppositories and every other form each use their own table. For
        // suppositories, the colon liberates the particle before the last step and eliminates it
        // at the last step.
        if(SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Gastro_Resistant_Tablet || SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.None)
        {
            if (_currentPath.organ == OrganType.Stomach)
            {
                _renderer.material = _liberatedMat;
                _meshFilter.mesh = _liberatedMesh;
                _particleState = ParticleState.Liberated;
            }
            else if (_currentPath.organ == OrganType.Circulation)
            {
                _renderer.material = _absordebMat;
                _meshFilter.mesh = _absordebMesh;
                _particleState = ParticleState.Absorbed;
            }
            else if (_currentPath.organ == OrganType.Liver)
            {
                _renderer.material = _degradedMat;
                _meshFilter.mesh = _degradedMesh;
                _particleState = ParticleState.Degraded;
            }
            else if (_currentPath.organ == OrganType.Colon || _currentPath.organ == OrganType.Bladder)
            {
                _renderer.material = _eliminatedMat;
                _meshFilter.mesh = _eliminatedMesh;
                _particleState = ParticleState.Eliminated;
            }
        }
        else if (SimuManager.Instance.userMainBoardParams.galenicForm == GalenicForm.Suppository)
        {
            if (_currentPath.organ == OrganType.Colon && !_curLifeStep.Equals(lifeSteps.Last()))
            {
                _renderer.material = _liberatedMat;
                _meshFilter.mesh = _liberatedMesh;
                _particleState = ParticleState.Liberated;
            }
            else if (_currentPath.organ == OrganType.Circulation)
            {
                _renderer.material = _absordebMat;
                _meshFilter.mesh = _absordebMesh;
                _particleState = ParticleState.Absorbed;
            }
            else if (_currentPath.organ == OrganType.Liver)
            {
                _renderer.material = _degradedMat;
                _meshFilter.mesh = _degradedMesh;
                _particleState = ParticleState.Degraded;
            }
            else if (_currentPath.organ == OrganType.Colon || _currentPath.organ == OrganType.Bladder)
            {
                _renderer.material = _eliminatedMat;
                _meshFilter.mesh = _eliminatedMesh;
                _particleState = ParticleState.Eliminated;
            }
        }
        else
        {
            if (_currentPath.organ == OrganType.Lib)
            {
                _renderer.material = _liberatedMat;
                _meshFilter.mesh = _liberatedMesh;
                _particleState = ParticleState.Absorbed;
            }
            else if (_currentPath.organ == OrganType.Circulation)
            {
                _renderer.material = _absordebMat;
                _meshFilter.mesh = _absordebMesh;
                _particleState = ParticleState.Absorbed;
            }
            else if (_currentPath.organ == OrganType.Liver || _currentPath.organ == OrganType.Stomach)
            {
                _renderer.material = _degradedMat;
                _meshFilter.mesh = _degradedMesh;
                _particleState = ParticleState.Degraded;
            }
            else if (_currentPath.organ == OrganType.Colon || _currentPath.organ == OrganType.Bladder)
            {
                _renderer.material = _eliminatedMat;
                _meshFilter.mesh = _eliminatedMesh;
                _particleState = ParticleState.Eliminated;
            }
        }
    }

    public void ChangeState(ParticleState stateToApply)
    {
        // Sets the material, mesh and _particleState together, so what is drawn matches the state
        // that ShowOnlyIfState reads. Values outside these four cases change nothing.
        switch (stateToApply)
        {
            case ParticleState.Liberated:
                _renderer.material = _liberatedMat;
                _meshFilter.mesh = _liberatedMesh;
                _particleState = ParticleState.Liberated;
                break;
            case ParticleState.Absorbed:
                _renderer.material = _absordebMat;
                _meshFilter.mesh = _absordebMesh;
                _particleState = ParticleState.Absorbed;
                break;
            case ParticleState.Degraded:
                _renderer.material = _degradedMat;
                _meshFilter.mesh = _degradedMesh;
                _particleState = ParticleState.Degraded;
                break;
            case ParticleState.Eliminated:
                _renderer.material = _eliminatedMat;
                _meshFilter.mesh = _eliminatedMesh;
                _particleState = ParticleState.Eliminated;
                break;
        }
    }

    private Assets.Sandbox.OrganPath GetNearestPathToTarget()
    {
        // Candidates are the current path's AvailablePathsToOrgan for the current step's organ.
        // Returns null when there is no current path.
        if (!_currentPath)
        {
            return null;
        }
        return GetNearestPathToTarget(_currentPath.AvailablePathsToOrgan(_curLifeStep.organ));
    }
    private Assets.Sandbox.OrganPath GetNearestPathToTarget(Assets.Sandbox.OrganPath pathToSearch)
    {

        if (pathToSearch != null)
        {
            return GetNearestPathToTarget(pathToSearch.AvailablePathsToOrgan(_curLifeStep.organ));
        }
        return null;
    }
    private Assets.Sandbox.OrganPath GetNearestPathToTarget(List<Assets.Sandbox.OrganPath> paths)
    {
        if (paths.Count > 0)
        {
            // Sorting by distance to each path's first point does not affect the result. A single
            // candidate is returned directly, and with two or more, Random.Range(0, Count) picks
            // any index evenly; for example, 3 candidates give index 0, 1 or 2.
            paths = paths.OrderBy(
                    x => Vector3.Distance(transform.position, x.path.path.GetFirstPoint())
                ).ToList();

            if (paths.Count < 2)
            {
                return paths[0];
            }

            return paths[Random.Range(0, paths.Count)];
        }
        return null;
    }

    private float SetMoveSpeed()
    {
        Assets.Sandbox.OrganPath nearest = GetNearestPathToTarget();
        float dist = GetDistanceToNextObjective();
        float objectiveTime = 0f;

        // The straight-line gap to the next path's first point plus that path's length, divided by
        // the time left to the step. That time is floored at 1 and multiplied by 60; for example,
        // 30 / (5 × 60) = 0.1.
        float distanceToNextPath = Vector3.Distance(transform.position, nearest.path.path.GetFirstPoint()) + nearest.path.path.TotalDistance;

        objectiveTime = lifeSteps[lifeSteps.IndexOf(_curLifeStep)].timeCode - SimuManager.Instance.curDuration;
        if (objectiveTime <= 0)
        {
            objectiveTime = 1;
        }
        objectiveTime *= 60;

        return distanceToNextPath / objectiveTime;
    }

    private void HasReachedLastStep()
    {
        StartCoroutine(KillParticleAfterSeconds());
    }

    IEnumerator KillParticleAfterSeconds()
    {
        // _timeBeforeDestroy is in minutes and is counted down in scaled seconds. For example, 30
        // gives 1800; at a multiplier of 60 and 60 frames per second, about 1 is removed per
        // frame, so roughly 30 real seconds.
        float timeToKill = _timeBeforeDestroy * 60;

        while(timeToKill > 0)
        {
            timeToKill -= Time.deltaTime * SimuManager.Instance.timeMultiplier;
            yield return new WaitForEndOfFrame();
        }

        // Stops MainLoop and the other coroutines, and drops the particle from the initializer's
        // list before the object is destroyed.
        StopAllCoroutines();
        _initializer.KillParticle(this);

        Destroy(gameObject);
    }
}
