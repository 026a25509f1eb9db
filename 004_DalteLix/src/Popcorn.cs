/*
 * Drives a timeline cinematic by binding live objects to a PlayableDirector's tracks. Binding
 * walks the asset's outputs and turns each stream named "type.job" into a PopcornTrack. Camera
 * tracks are bound to the camera manager's brain; for tiny tracks a factory tiny is fetched by
 * job, placed where the track's placeholder stood, and bound by its animator. After every output
 * is handled the graph is rebuilt, and playback starts if the director plays on awake. On
 * dematerialize the director is disabled and each track holding a factory object is released.
 */
using fwp.industries.facebook;
using fwp.verbosity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Newton;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// just code sequencer
/// master class for claw tiny cinematic handling
/// 
/// popcorn is like a claw machine, binding realtime tinies to PlayableDirector timeline.TrackAssets
/// 
/// it provide:
///     - track dry bindings at setup time
///     - release of all bound critter factory objects on dematerialize
///     - bind at startup, binding of tiny, picked in tracks
///  
/// most cases just pick 'bind job' strings with tinies tag
/// </summary>

 
public class Popcorn : TiniesMiomeObject
{
    [ReadOnly]
    public PlayableDirector director;


    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.popcorn);

    public PopcornPortalReactor reacPortal => GetComponentInChildren<PopcornPortalReactor>();

    [Tooltip("will bind on startup")]
    public bool autoBinding = true;

    /// <summary>
    /// Returns false only when the asset has outputs but no track has been created yet; a director
    /// with no playable asset or no outputs counts as bound.
    /// </summary>
    public bool IsBinded
    {
        get
        {
            if (director.playableAsset != null &&
                director.playableAsset.outputs.Count() > 0)
            {
                // popcorn got director playable asset
                if (tracks.Count<=0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// An empty track list counts as all bound; otherwise a single unbound track makes this false.
    /// </summary>
    bool AllTracksBinded
    {
        get
        {
            if (tracks.Count > 0)
            {
                foreach (var track in tracks)
                {
                    if (!track.IsBind)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    #region builder methods
    /// <summary>
    /// The director starts paused and disabled, so the timeline cannot play before its bindings are
    /// set up.
    /// </summary>
    protected override void build()
    {
        base.build();
        if (director != null)
        {
            director?.Pause();
            director.enabled = false;
        }
    }

    /// <summary>
    /// Only a forced validation looks up a missing director on this object, and it marks the object
    /// dirty when one is found.
    /// </summary>
    protected override void validateSource(bool force)
    {
        base.validateSource(force);
        if (force)
        {
            if (director == null)
            {
                director = GetComponent<PlayableDirector>();
                if (director!=null)
                {
                    setDirty();
                }
            }
        }
    }
    /// <summary>
    /// With autoBinding on, binding starts as soon as the miome is linked. The popcorn is also
    /// registered with the facebook, which is where GetPopcornFromFacebook searches by name.
    /// </summary>
    protected override void onMiomeLinked()
    {
        base.onMiomeLinked();
        // automatic binding, on linked ?
        if (autoBinding)
        {
            bind();
        }
        TinyFacebook.sub(this);
    }
    public override void onMiomeUnloadEarly()
    {
        base.onMiomeUnloadEarly();
        director.enabled = false;
    }
    public void stop()
    {
        director.Stop();
        director.enabled = false;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
    }
    /// <summary>
    /// Releasing each track unbinds the fetched tinies and hands them back. Camera tracks have no
    /// factory object, so they stay bound.
    /// </summary>
    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        director.enabled = false;
        foreach (var track in tracks)
        {
            track.release(director);
        }
    }
    #endregion



    // set dat bindigs up
    List<PopcornTrack> tracks = new List<PopcornTrack>();
    /// <summary>
    /// Runs setupBindings as a coroutine. The callback fires after the graph is rebuilt, and
    /// playback only starts here when the director is set to play on awake.
    /// </summary>
    public void bind(Action onBinded = null)
    {
        StartCoroutine(setupBindings(
            onDone: () =>
            {
                if (director.playOnAwake)
                {
                    if (!director.enabled)
                    {
                        director.enabled = true;
                    }                    
                    director.Play();
                }
                onBinded?.Invoke();
            }));
    }


    /// <summary>
    /// Releases every track whose factory object is the given target and leaves the other tracks
    /// bound.
    /// </summary>
    public void unlinkFactoObject(iTiniesFactoryObject target)
    {

        foreach (var track in tracks)
        {
            if  (track.candidateFacto==target)
            {
                track.release(director);
            }
        }
    }

    /// <summary>
    /// Tracks are matched by TrackAsset, so calling bind again reuses the existing PopcornTrack
    /// entries instead of adding duplicates.
    /// </summary>
    PopcornTrack getPopTrack(TrackAsset ta)
    {
        foreach (var track in tracks)
        {
            if (track.track == ta)
            {
                return track;
            }
        }
        return null;
    }

    // set it up, dry using director, binding on track, and tinis  structure
    IEnumerator setupBindings(Action onDone = null)
    {
        PlayableAsset playableAsset = director.playableAsset;
        if (playableAsset != null && playableAsset.outputs.Count() > 0)
        {
            // get each streams.
            // filtering according to their naming pattern
            foreach (var pbind in playableAsset.outputs)
            {
                // extract track input datas
                TrackAsset ta = pbind.sourceObject as TrackAsset;
                
                // only stream names holding a separator are handled here
                if (pbind.streamName.Contains("."))
                {
                    // A reused track keeps its earlier binding, because setBinding ignores a track
                    // that is already bound.
                    PopcornTrack track = getPopTrack(ta);
                    if (track == null)
                    {
                        track = new PopcornTrack(pbind, director);
                        tracks.Add(track);
                    }

                    // A stream such as "camera.main" gives bindType "camera". Any type other than
                    // camera or tiny hits continue, which moves on to the next output.
                    switch (track.bindType)
                    {
                        // assume look of 'vcam' binding
                        case "camera":
                            // bind vcam of brain       
                            track.setBinding(director,TiniesCameraMgr.eye.Brain);
                            break;

                        // fetch tiny, place them within the world
                        case "tiny":
                            // Tiny tracks are prepared one at a time, and each one finishes before
                            // the next output is read.
                            yield return prepTrackTiny(track);
                            break;
                        default:
                            continue;
                    }
                }
            }
        }
        // The director is stopped and its graph rebuilt only after all bindings are set, so the
        // new generic bindings are picked up. One frame passes before the callback runs.
        director.Stop();
        reacPortal?.clearIso();
        director.enabled = true;
        director.RebuildGraph();
        yield return null;
        onDone?.Invoke();
    }

    IEnumerator prepTrackTiny(PopcornTrack track)
    {
        // The placeholder was passed to Destroy when the track was built. Unity destroys it at the
        // end of the frame, and this line waits until the reference reads as null.
        yield return new WaitUntil(() => !track.HasDummy);

        if (string.IsNullOrEmpty(track.job))
        {
            Debug.LogError("BINDING FAILED : track job is empty ? can't generate tiny for popcorn:"+ gameObject.name, gameObject);
            yield break;
        }

        // fetch critter, according to bind tag filter
        BrainCritterTiny tiny = fetchTiny(track.job);
        // A null tiny ends preparation and leaves the track unbound.
        if (tiny == null)
        {
            yield break;
        }

        // wait for tiny to be ready, since it's a real time generation that matters
        yield return new WaitUntil(() => tiny.IsReadyDelayed);
        // Once the tiny reports delayed readiness it is materialized if needed, then renamed to
        // bindType and job joined by a dot, such as "tiny.baker".
        if (!tiny.isMaterialized() )
        {
            tiny.materialize();
        }
        tiny.name = track.bindType + "." + track.job;

        // prepare the tiny
        relocate(tiny.gameObject);
        // The tiny is first detached and moved into this popcorn's scene. It then takes the
        // placeholder's parent and position, raised by 0.1 units.
        tiny.setUnrootedParent(track.dummyRoot);
        tiny.position = track.dummyPosition;
        tiny.position += Vector2.up * .1f;
        // After one frame the tiny's animator is bound. Setting candidateFacto afterwards marks
        // the track for release on dematerialize or unlink.
        yield return null;
        track.setBinding(director, tiny.Appearance.getAnimator());
        // flag candidate as factory candidate, for release
        track.candidateFacto = tiny;
    }

    BrainCritterTiny fetchTiny(string job)
    {
        if (string.IsNullOrEmpty(job))
        {
            Debug.LogError("can't fetch tiny of empty job");
            return null;
        }

        // The job is filtered into a factory signature; an empty result is logged and returns no
        // tiny.
        string signature = StaticSignaturesTinies.filterBindJob(job);
        if (string.IsNullOrEmpty(signature))
        {
            Debug.LogError($"can't fetch tiny of empty filtered job (pre-filtered job={job})");
            return null;
        }

        var tiny = FactoryTiny.get().browse(signature, true);
        tiny.SetPlayable(false);
        return tiny;
    }

    /// <summary>
    /// Activates the object if needed, detaches it to the scene root, and moves it into the scene
    /// that holds this popcorn.
    /// </summary>
    void relocate(GameObject candidate)
    {
        if (!candidate.activeSelf)
        {
            candidate.SetActive(true);
        }
        candidate.transform.SetParent(null);
        UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(candidate, gameObject.scene);
    }

    /// <summary>
    /// Binds the given camera to every track whose name contains "camera". With no camera it only
    /// logs a warning and the number of outputs.
    /// </summary>
    public void edPresetBindings(Camera cam)
    {
        if (cam == null)
        {
            Debug.LogWarning("no camera in context, won't bind it");
        }
        Debug.Log("(ed)preset.bindings x" + director.playableAsset.outputs.Count().ToString());
        foreach (var pbind in director.playableAsset.outputs )
        {
            // extract track input datas
            TrackAsset ta = pbind.sourceObject as TrackAsset;

            if (ta == null)
            {
                continue;
            }

            if (cam!=null)
            {
                if (ta.name.Contains("camera"))
                {
                    director.SetGenericBinding(ta, cam);
                }
            }
        }
    }

    /// <summary>
    /// Builds a debug string. When the popcorn is unbound, the string also lists which of playable,
    /// outputs or tracks is missing, plus each track's bind state.
    /// </summary>
    public override string stringify()
    {
        string result = base.stringify();
        result += stringifyFormatStatus(director != null, "director");
        result += stringifyFormatStatus(director != null && IsBinded, "binded");
        if (director != null && !IsBinded)
        {
            if (director.playableAsset == null)
            {
                result += " !playable";
            }
            if (director.playableAsset.outputs.Count() <= 0)
            {
                result += " !outputs";
            }
            if (tracks.Count <= 0)
            {
                result += " !tracks";
            }
            foreach (var track in tracks)
            {
                result += $"\n  t:{track.track.name}&{track.bindType} ? {track.IsBind}";
            }
        }
        
        if (director!=null)
        {
            result += stringifyFormatStatus( director.playableAsset,"playable");
            if (director.playableAsset!=null)
            {
                result += "\ndirector.playable:" + director.playableAsset.name;
            }
            result += stringifyFormatStatus(director.playableGraph.IsValid(), "director.playableGraph.valid");
            if (director.playableGraph.IsValid())
            {
                result += stringifyFormatStatus(director.playableGraph.IsPlaying(), "director.graph.playing");
            }
        }


        return result;
    }

    /// <summary>
    /// Returns the first registered popcorn whose object name matches exactly, or null if none
    /// matches.
    /// </summary>
    public static Popcorn GetPopcornFromFacebook(string name)
    {
        IEnumerable<Popcorn> popcorns = TinyFacebook.getGroup<Popcorn>();
        foreach (var popcorn in popcorns)
        {
            if (popcorn.name == name)
            {
                return popcorn;
            }
        }
        return null;
    }

}

/// <summary>
/// Holds one timeline output's parsed type and job, the placeholder it replaces, and the object
/// bound to it.
/// </summary>
public class PopcornTrack
{
    public const string path_separator = ".";

    // bindings

    public PlayableBinding bind;
    /// <summary>
    /// data track
    /// holds signature data, parsed from binding strings looking like type.job
    /// </summary>
    public TrackAsset track;
    public string bindType = default;
    public string job = default;
    public bool visual = default;
    public Component candidate;
    public iTiniesFactoryObject candidateFacto;
    /// <summary>
    /// dummy bound to the track in the scene
    /// destroyed at setup, its place is taken by the bound tiny
    /// </summary>
    GameObject dummy;
    public Transform dummyRoot;
    public Vector3 dummyPosition;

    public bool HasDummy { get => dummy != null; }
    /// <summary>
    /// Only a track bound to a factory object needs release; a camera-bound track has no factory
    /// object.
    /// </summary>
    public bool NeedRelease { get => candidate != null && candidateFacto != null; }
    public bool IsBind { get => candidate != null; }

    /// <summary>
    /// The stream name must contain the separator; setupBindings checks this before building a
    /// track.
    /// </summary>
    public PopcornTrack(PlayableBinding bind, PlayableDirector director)
    {
        // setup track
        this.bind = bind;
        this.track = bind.sourceObject as TrackAsset;

        // split stream name intro track type and job signature
        string streamName = bind.streamName;
        job = streamName;

        // For example, "tiny.baker.visual" gives bindType "tiny" and job "baker.visual". The
        // visual suffix is then cut, which leaves job "baker".
        bindType = streamName.Substring(0, streamName.IndexOf(path_separator));
        job = bind.streamName.Substring(bind.streamName.IndexOf(path_separator)+1);

        // some condition on job type
        visual = job.EndsWith(path_separator + "visual");
        if (visual)
        {
            job = job.Substring(0, job.LastIndexOf(path_separator));
        }

        // this track is visual ? try to fetch dummy guy
        // search through animator binding tiny root & dispose it
        if (visual)
        {
            // For visual tracks the placeholder is taken to be the bound animator's grandparent.
            // Its parent and world position are kept for the tiny, and then the placeholder is
            // destroyed.
            UnityEngine.Animator animatorBound = director.GetGenericBinding(this.track) as Animator;
            if (animatorBound != null)
            {
                dummy = animatorBound.transform.parent.parent.gameObject;
                dummyRoot = dummy.transform.parent;
                dummyPosition = dummy.transform.position;
                GameObject.Destroy(dummy);
            }
        }
    }

    /// <summary>
    /// Only the first binding takes effect; a track that is already bound ignores later targets. A
    /// BrainBase target has its physics turned off while the timeline drives it.
    /// </summary>
    public void setBinding(PlayableDirector director, Component target)
    {
        if (IsBind)
        {
            return;
        }
        candidate = target;

        BrainBase brain = candidate as BrainBase;
        if (brain!=null)
        {
            brain.SetPhysicsActive(false);
        }

        director.SetGenericBinding(this.track, candidate);
    }

    /// <summary>
    /// Does nothing unless the track is bound to a factory object. Otherwise it clears the
    /// director's binding and the reference value named after the track.
    /// </summary>
    public void release(PlayableDirector director)
    {
        if (!IsBind)
        {
            return;
        }
        if (!NeedRelease)
        {
            return;
        }
        foreach (var pbind in director.playableAsset.outputs)
        {
            if (pbind.sourceObject == track)
            {
                director.SetGenericBinding(pbind.sourceObject, null);
                director.ClearReferenceValue(new PropertyName(track.name));
            }
        }


        // used to be able to unrooted and react to popcorn event on some critters facto
        // ( pre-loaded ones / was not materialized at scene startup / specifically reset to bucket when popcorn dying
        BrainFactoryCandidate BFC = candidateFacto as BrainFactoryCandidate;
        // A factory candidate has its scale reset to one and is moved back to its bucket if it was
        // unrooted.
        if (BFC != null)
        {
            BFC.transform.localScale = Vector3.one;
            if (BFC.IsUnrooted)
            {
                BFC.moveToBucket();
            }
        }

        // The physics that setBinding switched off is turned back on before both references are
        // cleared.
        BrainBase BB = candidate as BrainBase;
        if (BB != null)
        {
            BB.SetPhysicsActive(true);
        }

        candidateFacto = null;
        candidate = null;
    }

   
}

public class PopcornReceiver : MonoBehaviour
{

}
