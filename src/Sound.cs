/*
 * Wraps the Fabric audio middleware behind static calls. EnsureInitialized lazily builds a root
 * listener object, instantiates the audio prefab under it, caches the Fabric managers and applies
 * the saved device settings, and most public calls either run it first or check what it set. Music
 * goes through a single "Music" event whose switch is set to the requested track; tracks missing
 * from MusicPrefabs are loaded asynchronously from config and start only if they are still the
 * latest request. Effects and voice lines are posted as named events gated by sfxEnabled, and
 * runtime prefabs are registered with Fabric and tracked in dictionaries so they can be unloaded
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class Sound
{
    /// <summary>
    /// Name of the root object that InitListener looks for and, if it is absent, creates.
    /// </summary>
    const string SoundListenerName = "AudioListener";

    #region Event Definitions

    /// <summary>
    /// Fabric event whose switch selects the music track; it is posted for set-switch, play and
    /// stop.
    /// </summary>
    const string MusicEvent = "Music";
    /// <summary>
    /// Names of the engine children whose Fabric components SetMusicVolume and SetSfxVolume adjust;
    /// MusicGroup also names the switch component whose identifier music prefabs are loaded under.
    /// </summary>
    const string MusicGroup = "Music";
    const string SfxGroup = "Sfx";
    const string DynamicMixer = "DynamicMixer";
    const string VoiceSwitch = "VOSwitch";
    const string Dynamic = "Dynamic";

    /// <summary>
    /// SwitchMusic uses the member name both as the config key for the asset and as the switch
    /// value, so renaming a member changes both.
    /// </summary>
    public enum Music
    {
        Canvas,
        Battle,
        Spaceship,
        BattleSelect,
        Visit,
    }
    #endregion


    /// <summary>
    /// Instance of the audio prefab; null means the engine is not initialised, which
    /// EnsureInitialized and several guards test.
    /// </summary>
    static GameObject soundEngineGO;
    static Fabric.EventManager eventManager = null;
    /// <summary>
    /// Headless sessions start with music and effects off; RestoreDeviceSettings later replaces
    /// both flags with the saved device settings.
    /// </summary>
    static bool musicEnabled = !Session.IsHeadless;
    static bool sfxEnabled = !Session.IsHeadless;

    /// <summary>
    /// Fabric identifiers under which runtime prefabs are loaded, built once during initialisation;
    /// AddAudioPrefab refuses a prefab when its identifier is empty.
    /// </summary>
    static string DynamicIdent;
    static string VoiceSwitchIdent;
    static string MusicIdent;

    /// <summary>
    /// Runtime-loaded objects keyed by id, one dictionary per kind; they stop the same id from
    /// loading twice and let RemoveAllDynamicAudio unload effects and voice, while music entries
    /// are kept.
    /// </summary>
    static Dictionary<string, GameObject> MusicPrefabs = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> AudioPrefabs = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> VOPrefabs = new Dictionary<string, GameObject>();

    public static GameObject SoundListener { get; private set; }
    public static Fabric.FabricManager FabricRoot { get; private set; }

    // Initialise a monobehaviour property to serve as the sound engine entry point
    private static void InitListener()
    {
        // Find with a leading slash matches only a root object, so an existing listener is reused
        // rather than duplicated; otherwise one is created with an AudioListener and kept across
        // scene loads.
        if (SoundListener == null)
        {
            SoundListener = GameObject.Find("/" + Sound.SoundListenerName);
            if (SoundListener == null)
            {
                SoundListener = new GameObject(Sound.SoundListenerName);
                SoundListener.transform.position = new Vector3(10000f, 10000f, 10000f);
                SoundListener.AddComponent<AudioListener>();
                GameObject.DontDestroyOnLoad(SoundListener);
            }
        }
    }

    /// <summary>
    /// Loads the engine prefab from Resources; the cast yields null if the asset is missing or is
    /// not a GameObject.
    /// </summary>
    public static GameObject GetAudioPrefab()
    {
        return Resources.Load("audio/Audio") as GameObject;
    }

    /// <summary>
    /// The work runs only while soundEngineGO is null, so repeat calls cost nothing. Any exception
    /// is logged and swallowed, and callers go on with whatever fields were set; if soundEngineGO
    /// is still null, the next call tries again.
    /// </summary>
    public static void EnsureInitialized()
    {
        try
        {
            if (soundEngineGO == null)
            {
                InitListener();
                GameObject prefab = GetAudioPrefab();
                soundEngineGO = ResourceLoader.Instantiate(prefab) as GameObject;
                // Parenting under the persistent listener keeps the engine across scene loads and
                // places it at the listener's position.
                soundEngineGO.transform.parent = SoundListener.transform;
                soundEngineGO.transform.localPosition = Vector3.zero;
                FabricRoot = Fabric.FabricManager.Instance;
                // eventManager stays null when no FabricManager instance exists, and the posting
                // calls then do nothing.
                if (FabricRoot)
                {
                    // Set the event manager now that the prefab game object is loaded
                    eventManager = Fabric.EventManager.Instance;
                }

                // The nested EnsureInitialized inside RestoreDeviceSettings returns at once
                // because soundEngineGO is already assigned.
                RestoreDeviceSettings();

                DynamicIdent = BuildComponentIdent<Fabric.GroupComponent>(Dynamic);
                VoiceSwitchIdent = BuildComponentIdent<Fabric.SwitchComponent>(VoiceSwitch);
                MusicIdent = BuildComponentIdent<Fabric.SwitchComponent>(MusicGroup);
                Logger.InfoCh("load", "Sound Loaded");
            }
        }
        catch (Exception e)
        {
            Logger.ErrorCh("resource", 22, "Error initialising sound engine: " + e);
        }
    }

    /// <summary>
    /// lastMusic is the switch value last posted, requestedMusic is the most recent track asked for
    /// and lets stale async loads be dropped, and musicPlaying tells whether a play event is
    /// outstanding.
    /// </summary>
    static string lastMusic;
    static string requestedMusic;
    static bool musicPlaying;
    /// <summary>
    /// True once any track switch has been posted; StopMusic and PauseMusic do not reset it.
    /// </summary>
    public static bool IsMusicActive()
    {
        return !string.IsNullOrEmpty(lastMusic);
    }

    public static bool SwitchMusic(Music musicEnum)
    {
        string music = musicEnum.ToString();
        return SwitchMusicInternal(music);
    }

    /// <summary>
    /// Returns true only when the track was already loaded and playback started. When an async load
    /// begins it returns false, even though the track may start later. An unknown key or a missing
    /// audio config gives false, and nothing plays.
    /// </summary>
    private static bool SwitchMusicInternal(string music)
    {
        bool success = false;
        EnsureInitialized();
        Logger.InfoCh("audio", "SwitchMusic: " + music);
        // Recorded before loading, so that a callback for an older request can tell it has been
        // superseded.
        requestedMusic = music;

        if (!MusicPrefabs.ContainsKey(music))
        {
            // Try loading it
            com.torvinex.wolf.config.UnityAsset asset = EntityTemplateCommonUtils.GetUnityAssetWithFallback((config) => 
            {
                // first, use music config to fetch asset
                if (config.audioConfig != null)
                {
                    // Example: SwitchMusic(Music.Battle) looks for the entry with key "Battle" in
                    // the Music list of the audio config.
                    com.torvinex.wolf.config.StringKeyUnityAssetValuePair setting = ArrayUtils.Find(config.audioConfig.Music, (t) => { return t.key == music; });
                    if (setting != null) 
                    { 
                        return setting.value;
                    }
                }

                return null;
            });

            if (asset != null)
            {
                ResourceLoader.Instance.LoadAsync(asset.id, delegate(UnityEngine.Object prefab)
                    {
                        // The prefab is registered as music even when it arrives late, but it
                        // plays only if requestedMusic still matches. For example, if Battle is
                        // requested and then Canvas before Battle loads, Battle is stored but does
                        // not play.
                        if (AddAudioPrefab(music, prefab as GameObject, false, true) && requestedMusic == music)
                        {
                            PlayMusicInternal(music);
                        }
                    });
            }
        }
        else
        {
            success = PlayMusicInternal(music);
        }

        return success;
    }

    /// <summary>
    /// The switch is posted only when the track changed, so asking again for the current track just
    /// resumes it. Playback resumes only while music is enabled; when music is disabled, a
    /// successful switch still returns true but nothing plays.
    /// </summary>
    private static bool PlayMusicInternal(string music)
    {
        bool success = false;
        if (eventManager != null)
        {
            if (lastMusic != music)
            {
                success = eventManager.PostEvent(MusicEvent, Fabric.EventAction.SetSwitch, music);
                lastMusic = music;
            }
            else
            {
                success = true;
            }

            if (success && musicEnabled)
            {
                success = ResumeMusic();
            }
        }

        return success;
    }

    /// <summary>
    /// A stop is posted only while a play is outstanding, so repeated calls post nothing.
    /// </summary>
    public static void StopMusic()
    {
        if (musicPlaying)
        {
            if (eventManager)
            {
                eventManager.PostEvent(MusicEvent, Fabric.EventAction.StopEvent);
            }
            musicPlaying = false;
        }
    }

    /// <summary>
    /// Returns the resulting playing state: true if music was already playing, and false when no
    /// event manager exists.
    /// </summary>
    public static bool ResumeMusic()
    {
        if (!musicPlaying && eventManager)
        {
            eventManager.PostEvent(MusicEvent, Fabric.EventAction.PlayEvent);
            musicPlaying = true;
        }
        return musicPlaying;
    }

    public static void PauseMusic()
    {
        if (musicPlaying)
        {
            if (eventManager)
            {
                eventManager.PostEvent(MusicEvent, Fabric.EventAction.StopEvent);
            }
            musicPlaying = false;
        }
    }

    /// <summary>
    /// Stops the music track before posting the sting and does not resume it afterwards; the call
    /// does nothing while music is disabled.
    /// </summary>
    public static void PlaySting(string eventName)
    {
        if (musicEnabled)
        {
            StopMusic();
            if (eventManager)
            {
                eventManager.PostEvent(eventName);
            }
        }
    }

    public static void SetMusicVolume(float volume)
    {
        Fabric.Component component = GetAudioComponent(MusicGroup);
        if (component != null)
        {
            component.Volume = volume;
        }
    }

    public static void SetSfxVolume(float volume)
    {
        Fabric.Component component = GetAudioComponent(SfxGroup);
        if (component != null)
        {
            component.Volume = volume;
        }
    }

    /// <summary>
    /// Transform.Find treats the name as a path below the engine root, so a plain name matches only
    /// a direct child, unlike the depth-limited search in FindRecursive.
    /// </summary>
    static Fabric.Component GetAudioComponent(string name)
    {
        Transform tf = soundEngineGO.transform.Find(name);
        return tf != null ? tf.GetComponent<Fabric.Component>() : null;
    }

    /// <summary>
    /// Both parts must be non-empty, or nothing is posted and the result is false. Example: prefix
    /// "UI_" and name "Click" post "UI_Click".
    /// </summary>
    public static bool PostPrefixed(string prefix, string eventName)
    {
        return !String.IsNullOrEmpty(prefix)
            && !String.IsNullOrEmpty(eventName)
            && PostEvent(prefix + eventName);
    }

    /// <summary>
    /// Adds a named preset on the DynamicMixer event; this and RemovePreset do nothing without an
    /// event manager.
    /// </summary>
    public static void AddPreset(string preset)
    {
        if (eventManager)
        {
            eventManager.PostEvent(DynamicMixer, Fabric.EventAction.AddPreset, preset);
        }
    }

    public static void RemovePreset(string preset)
    {
        if (eventManager)
        {
            eventManager.PostEvent(DynamicMixer, Fabric.EventAction.RemovePreset, preset);
        }
    }


    /// <summary>
    /// Unlike SetMusicVolume, this searches the engine hierarchy recursively for a GroupComponent,
    /// and it only logs when the group is missing.
    /// </summary>
    public static void SetGroupVolume(string group, float volume)
    {
        if (soundEngineGO == null)
            return;
        Fabric.GroupComponent comp = FindGroup(group);
        if (comp != null)
        {
            comp.Volume = volume;
        }
        else
        {
            Logger.Debug("Group not found in " + soundEngineGO, group);
        }
    }

    static Fabric.GroupComponent FindGroup(string name)
    {
        if (soundEngineGO == null)
            return null;
        return FindRecursive<Fabric.GroupComponent>(soundEngineGO.transform, name);
    }

    private static T FindGeneric<T>(string name)
        where T : Fabric.Component
    {
        if (soundEngineGO == null)
            return null;
        return FindRecursive<T>(soundEngineGO.transform, name);
    }

    /// <summary>
    /// Depth-first search in child order that returns the first object with this name carrying a T;
    /// a same-named object without T does not stop the search. maxDepth counts the further levels
    /// to descend: the default of 4 checks down to five levels below parent, and 0 checks direct
    /// children only.
    /// </summary>
    private static T FindRecursive<T>(Transform parent, string name, int maxDepth = 4)
        where T : Fabric.Component
    {
        int numChildren = parent.childCount;
        for (int i = 0; i < numChildren; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                T c = child.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            if (maxDepth > 0)
            {
                T c = FindRecursive<T>(child, name, maxDepth - 1);
                if (c != null)
                {
                    return c;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Effects and voice are blocked while sfxEnabled is false, and every path returns false
    /// without an event manager. A voice event posts only when its id was registered as voice
    /// through AddAudioPrefab; other events go to Fabric directly, attached to parent when one is
    /// given.
    /// </summary>
    public static bool PostEvent(string eventName, GameObject parent = null, bool isVoice = false)
    {
        EnsureInitialized();
        if (!sfxEnabled)
        {
            return false;
        }
        if (eventManager == null)
        {
            return false;
        }
        bool success = false;
        if (isVoice)
        {
            if (VOPrefabs.ContainsKey(eventName))
            {
                success = PostVOEvent(eventName);
            }
        }
        else if (parent != null)
        {
            success = eventManager.PostEvent(eventName, parent);
        }
        else
        {
            success = eventManager.PostEvent(eventName);
        }
        return success;
    }

    /// <summary>
    /// All voice lines share one switch, which is pointed at the event name and then played, so a
    /// new line replaces the current selection. Play is posted only if setting the switch
    /// succeeded.
    /// </summary>
    private static bool PostVOEvent(string eventName)
    {
        bool success = eventManager.PostEvent(VoiceSwitch, Fabric.EventAction.SetSwitch, eventName);
        if (success)
        {
            eventManager.PostEvent(VoiceSwitch, Fabric.EventAction.PlayEvent);
        }
        return success;
    }

    public static void PostStopEvent(string eventName)
    {
        PostStopEvent(eventName, null);
    }

    /// <summary>
    /// Does nothing if the engine was never initialised, so stopping a sound never triggers
    /// loading; null or empty names are ignored.
    /// </summary>
    public static void PostStopEvent(string eventName, GameObject parent)
    {
        if (soundEngineGO == null)
        {
            return;
        }
        EnsureInitialized();
        if (string.IsNullOrEmpty(eventName))
        {
            return;
        }
        if (eventManager != null)
        {
            eventManager.PostEvent(eventName, Fabric.EventAction.StopEvent, parent);
        }
    }

    /// <summary>
    /// Copies the saved enable flags and volumes into the engine; it is called from initialisation.
    /// </summary>
    static void RestoreDeviceSettings()
    {
        EnsureInitialized();
        musicEnabled = DeviceSettings.MusicEnabled;
        sfxEnabled = DeviceSettings.SfxEnabled;

        SetMusicVolume(DeviceSettings.MusicVolume);
        SetSfxVolume(DeviceSettings.SfxVolume);
    }

    /// <summary>
    /// The getter makes sure the listener object exists but does not load the engine. The setter
    /// always saves to DeviceSettings, and it pauses or resumes only when the value actually
    /// changes.
    /// </summary>
    public static bool MusicEnabled
    {
        get
        {
            InitListener();
            return musicEnabled;
        }

        set
        {
            DeviceSettings.MusicEnabled = value;
            if (musicEnabled != value)
            {
                musicEnabled = value;
                if (value)
                {
                    ResumeMusic();
                }
                else
                {
                    PauseMusic();
                }
            }
        }
    }

    /// <summary>
    /// Setting this saves the flag but does not notify sounds that are playing;
    /// SetAndBroadcastSfxSetting does both.
    /// </summary>
    public static bool SfxEnabled
    {
        get
        {
            InitListener();
            return sfxEnabled;
        }

        set
        {
            sfxEnabled = value;
            DeviceSettings.SfxEnabled = value;
        }
    }

    /// <summary>
    /// Always saves the flag. Only when the value changes does it update the field and tell every
    /// active Wolf3DSound, which then starts or stops its own sound.
    /// </summary>
    public static void SetAndBroadcastSfxSetting(bool enable)
    {
        DeviceSettings.SfxEnabled = enable;

        if (sfxEnabled != enable)
        {
            sfxEnabled = enable;

            //let all the enabled or disabled SFX Components know that the sfx setting was modified
            Wolf3DSound[] allSounds = GameObject.FindObjectsOfType<Wolf3DSound>();

            foreach (Wolf3DSound sound in allSounds)
            {
                sound.SfxSettingChanged(enable);
            }
        }
    }

    /// <summary>
    /// False when the engine has no event manager.
    /// </summary>
    public static bool IsEventActive(string eventName, GameObject parentObject)
    {
        return eventManager != null && eventManager.IsEventActive(eventName, parentObject);
    }

    /// <summary>
    /// Adds an Audio Prefab to be used with events posted with <see cref="PostEvent(string, GameObject, bool)"/>
    /// </summary>
    /// <param name="audioId">ID of the resource being loaded</param>
    /// <param name="audioPrefab">Actual prefab</param>
    /// <param name="intendedVO">Whether or not the audio prefab is intended for playing voice over</param>
    /// <returns>True if successfully added, false if a problem occurred</returns>
    public static bool AddAudioPrefab(string audioId, UnityEngine.Object audioPrefab, bool intendedVO)
    {
        // A raw AudioClip is always registered as voice, whatever intendedVO says.
        intendedVO = audioPrefab is AudioClip ? true : intendedVO;
        return AddAudioPrefab(audioId, audioPrefab, intendedVO, false);
    }

    /// <summary>
    /// Returns false for a null prefab, an empty id, an id already in the target dictionary, or an
    /// empty target identifier. An AudioClip is wrapped in a new object named after the id with a
    /// Fabric AudioComponent; any other asset is instantiated. The object is then loaded into
    /// Fabric under the identifier and recorded by id.
    /// </summary>
    public static bool AddAudioPrefab(string audioId, UnityEngine.Object audioPrefab, bool isVO, bool isMusic)
    {
        if (audioPrefab == null || String.IsNullOrEmpty(audioId))
        {
            return false;
        }

        string identifier = string.Empty;
        GameObject audioGO = null;
        Dictionary<string, GameObject> dictRef = AudioPrefabs;

        if (isVO)
        {
            if (VOPrefabs.ContainsKey(audioId))
            {
                return false;
            }

            if (VoiceSwitchIdent == string.Empty)
            {
                return false;
            }

            identifier = VoiceSwitchIdent;
            dictRef = VOPrefabs;
        }
        else
        {
            // There is already an audio prefab for this StreamingAsset, as the code which instantiated it is asynchronous
            if ((isMusic ? MusicPrefabs : AudioPrefabs).ContainsKey(audioId))
            {
                return false;
            }

            if (isMusic)
            {
                if (MusicIdent == string.Empty)
                {
                    return false;
                }

                identifier = MusicIdent;
                dictRef = MusicPrefabs;
            }
            else // AudioPrefab
            {
                if (DynamicIdent == string.Empty)
                {
                    return false;
                }

                identifier = DynamicIdent;
            }
        }

        if (audioPrefab is AudioClip)
        {
            audioGO = new GameObject(audioId);
            Fabric.AudioComponent audioComponent = audioGO.AddComponent<Fabric.AudioComponent>();
            audioComponent.AudioClip = audioPrefab as AudioClip;
        }
        else
        {
            audioGO = ResourceLoader.Instantiate(audioPrefab) as GameObject;
        }

        if (audioGO != null)
        {
            FabricRoot.LoadAsset(audioGO, identifier);
            dictRef.Add(audioId, audioGO);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears all current audio Components that were loaded throupgh the AudioPrefab(s)
    /// </summary>
    public static void RemoveAllDynamicAudio()
    {
        // Music prefabs are not cleared here, so loaded tracks stay registered.
        if (FabricRoot != null)
        {
            ClearDictionary(ref AudioPrefabs, DynamicIdent);
            ClearDictionary(ref VOPrefabs, VoiceSwitchIdent);
        }
    }

    /// <summary>
    /// Each object is unloaded from Fabric by identifier, underscore and object name (for example
    /// "X_Hit" for ident "X" and object "Hit"), then destroyed. The dictionary is emptied after the
    /// loop because changing it during enumeration would throw.
    /// </summary>
    private static void ClearDictionary(ref Dictionary<string, GameObject> dict, string ident)
    {
        foreach (KeyValuePair<string, GameObject> kvp in dict)
        {
            string uniqueID = ident + "_" + kvp.Value.name; // Mirrors how Fabric names the loaded objects
            FabricRoot.UnloadAsset(uniqueID, false);
            GameObject.Destroy(kvp.Value);
        }

        dict.Clear();
    }
}
