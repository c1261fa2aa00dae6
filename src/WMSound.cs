/*
 * Plays one looping music track and any number of effects, each on an AudioSource added to the
 * GameObject given to setGameObject, which must be set before anything plays. Clips come from
 * sound container prefabs and are keyed by clip name. fadeOutMusic and fadeInMusic set a target
 * and a rate; update steps the volume, then starts the queued track or stops. Music resumes only
 * when every activation case is on, and the mute flags are saved through DataCloud.
 */
using UnityEngine;
using System.Collections.Generic;

public class WMSound
{
    /// <summary>
    /// Past this many tracked effect sources, each new play stops the one at the front of the list,
    /// and update's cleanup then removes it unless it loops.
    /// </summary>
    private const int _MAX_SAMPLES              = 32;
    /// <summary>
    /// One flag per SoundActiveCases value, cast to an index, so the values must stay below 10.
    /// </summary>
    private const int _SOUND_ACTIVE_CASES_SIZE  = 10;
	
	
//=========================================================================================

    private GameObject _object;

    private AudioSource _music;
    private string _musicId = string.Empty;
    private Dictionary<string, AudioClip> _clips;
    private List<AudioSource> _sounds;

    private bool _mutedSfx, _mutedMusic, _fadeMusic;
    private float _fadeRate, _queuedVolumeIn, _queuedVolumeOut;
    private string _queuedMusic = string.Empty;
    private bool _isActive = true;

    private bool[] _soundActiveCases;

//=========================================================================================

public WMSound()
{
    _soundActiveCases = new bool[_SOUND_ACTIVE_CASES_SIZE];

    for (int i = 0; i < _soundActiveCases.Length; i++)
    {
        _soundActiveCases[i] = true;
    }

    _sounds = new List<AudioSource>();
    _mutedSfx = false;
    _mutedMusic = false;
    _fadeMusic = false;
    _musicId = string.Empty;

    _clips = new Dictionary<string, AudioClip>();
}

// accessors
    public bool isActive { get { return _isActive; } }

public void setGameObject(GameObject pObject)
{
    _object = pObject;
}

public void deactivate(SoundActiveCases pSoundActiveCases)
{
    if (_object == null) return;
    // Any one case makes the whole system inactive and starts a music fade to zero.
    _soundActiveCases[(int)pSoundActiveCases] = false;
    _isActive = false;
    fadeOutMusic(0);
}

public bool activate(params SoundActiveCases[] pSoundActiveCases)
{
    if (_object == null) return false;
    // Turns the given cases back on, but stays inactive while any other case is off: after
    // deactivating cases A and B, activate(A) returns false and activate(B) then returns true.
    for (int i = 0; i < pSoundActiveCases.Length; i++)
    {
        _soundActiveCases[(int)pSoundActiveCases[i]] = true;
    }

    for (int i = 0; i < _soundActiveCases.Length; i++)
    {
        if (!_soundActiveCases[i])
        {
            fadeOutMusic(0);
            return false;
        }
    }
    _isActive = true;

    ConstantsGameplay.playMusicFromQueuedWorld(false);
    return true;
}

private void _playMusic(string pId, float pVol=1.0f)
{
    _musicId = pId;
    if (_music == null) _music = _getSource();
    _music.clip = _getClip(pId);
    _music.volume = pVol;
    _music.loop = true;

    // Device music or a phone call sets the persisted music mute, so Play below is skipped and the
    // track stays loaded but silent.
    if( NativeBridge.CheckDeviceMusicPlaying() ||
        NativeBridge.CheckDevicePhoneCall() ){
        setMuteMusic(true);
        }
    
    if (!_mutedMusic) _music.Play();
}

public AudioSource playClip(string pId, float pVol=1.0f, bool pStopOtherInstances=true, bool pLoop = false, bool pForcePlay=false)
{
	if( NativeBridge.CheckDevicePhoneCall() ){
		return null;
	}
    if (_mutedSfx || pId == string.Empty)
    {
        if (!pForcePlay) return null;
    }
    AudioClip tClip = _getClip(pId);
    // Matching is by clip object, so only earlier plays of the same clip are stopped.
    if (pStopOtherInstances)
    {
        foreach (AudioSource s in _sounds)
        {
            if (s.clip == tClip)
            {
                s.Stop();
            }
        }
    }
    AudioSource tSource = _getSource();
    tSource.playOnAwake = false;
    tSource.volume = pVol;
    tSource.clip = tClip;
    tSource.loop = pLoop;
    tSource.Play();
    _sounds.Add(tSource);
    if (_sounds.Count > _MAX_SAMPLES)
    {
        _sounds[0].Stop();
    }

    return tSource;
}

public void resetSounds()
{
    foreach (AudioSource s in _sounds)
    {
        s.Stop();
    }
}

    // muting
    public bool mutedSfx { get { return _mutedSfx; } }
    public bool mutedMusic { get { return _mutedMusic; } }
public void setMuteSfx(bool pMute)
{
    _mutedSfx = pMute;
    DataCloud.instance.setBool("bool_sound_off", pMute);
    if (_mutedSfx) resetSounds();
}
public void setMuteMusic(bool pMute)
{
    _mutedMusic = pMute;
    DataCloud.instance.setBool("bool_music_off", pMute);
    if (_mutedMusic && _music != null) _music.Stop();
}

    // music
public void stopMusic()
{
    _fadeMusic = false;
    _musicId = string.Empty;
	if (_music != null) _music.Stop();
}

public void fadeOutMusic(float pVol = 0.0f)
{
    // The rate makes the fade last a tenth of a second: going from 0.5 to 0 gives -5 per second,
    // which reaches 0 after 0.1 s of updates.
    if (_music == null || _music.volume == 0 || _music.isPlaying == false) return;
    _fadeMusic = true;
    _fadeRate = (pVol - _music.volume) * 10.0f;
    _queuedVolumeOut = pVol;
}

public void fadeInMusic(string pId, float pVol = 0.1f)
{
    if (!_isActive || _mutedMusic) return;
    _queuedMusic = pId;
    _queuedVolumeIn = pVol;
    
    // A new track starts at once when nothing audible is playing; otherwise a different track
    // fades out first, and update starts the queued one when that fade ends. If the same id is
    // already playing, only the queue fields change.
    if (_music == null || !_music.isPlaying || _music.volume == 0)
    {
        _finishFadeInMusic();
    }
    else if (_queuedMusic != _musicId)
    {
        fadeOutMusic(0);
    }

}

private void _finishFadeInMusic()
{
    _fadeMusic = true;
    // The track restarts at 0.1 and rises at ten times the target per second; a target of 0.5
    // gives 5 per second and is reached after about 0.08 s.
    _fadeRate = _queuedVolumeIn * 10.0f;
    _playMusic(_queuedMusic, 0.1f);
}

public void setMusicVolume(float pVol)
{
    if (_music == null) return;
    _music.volume = pVol;
}

public void update(float dt)
{
    if (_fadeMusic && _music.isPlaying)
    {
        _music.volume += dt * _fadeRate;
        if (_fadeRate > 0)
        {
            if (_music.volume >= _queuedVolumeIn)
            {
                _music.volume = _queuedVolumeIn;
                _fadeMusic = false;
                _queuedMusic = string.Empty;
                _queuedVolumeIn = 0;
            }
        }
        else
        {
            // The finishing step is skipped while inactive, so the track is then neither stopped
            // nor replaced.
            if (_music.volume <= _queuedVolumeOut && _isActive)
            {
                _music.volume = _queuedVolumeOut;
                if (_queuedMusic != string.Empty && _queuedVolumeIn > 0) _finishFadeInMusic();
                else stopMusic();
            }
        }
    }

    //Clean Up SoundSources that are done Playing
    int tSourceIndex = _sounds.Count;
    // Walks backwards so RemoveAt skips nothing; finished non-looping sources are destroyed, while
    // looping ones are kept even when stopped.
    while(tSourceIndex > 0){
        tSourceIndex--;
        if( !(_sounds[tSourceIndex].isPlaying) &&
            !(_sounds[tSourceIndex].loop) ){
            GameObject.Destroy(_sounds[tSourceIndex]);
            _sounds.RemoveAt(tSourceIndex);
        }
    }
}

//=========================================================================================

public void loadSoundContainer(string pPath)
{
    GameObject tObject = RalnoTec.instance.assets.getAsset("Prefabs/Sound/" + pPath);
    if (tObject != null)
    {
        WMSoundContainer tContainer = tObject.GetComponent<WMSoundContainer>();
        if (tContainer != null)
        {
            foreach (AudioClip clip in tContainer.sounds)
            {
                // A later container with the same clip name replaces the earlier clip.
                if (!_clips.ContainsKey(clip.name)) _clips.Add(clip.name, clip);
                else _clips[clip.name] = clip;
            }
        }
        else Debug.Log("[WMSound](loadSoundContainer) No sound container at \""+pPath+"\"");
    }
    else Debug.Log("[WMSound](loadSoundContainer) Can't load \"" + pPath + "\"");
}

private AudioSource _getSource()
{
    return _object.AddComponent<AudioSource>();
}

private AudioClip _getClip(string pId)
{
    if (_clips.ContainsKey(pId)) return _clips[pId];
    Debug.Log("[WMSound](_getClip) No clip named '" + pId + "'");
    return null;
}
}
