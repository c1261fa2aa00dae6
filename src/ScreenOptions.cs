/*
 * Builds and runs an options popup: a tray holding a sound-effects toggle, a music toggle and a
 * close button. It subscribes to global input in the constructor and releases it in dispose.
 * _buildScreen lays out the tray at a tiny scale, and _openScreen grows it. Each click handler
 * first checks that the screen is OPEN. It then changes the mute state on RalnoTec.instance.sound
 * and redraws the matching icon from that state. An "EVENT_UPDATE_UNLOCK" listener redraws the
 * icons when those flags change elsewhere, and escape on the top screen acts like the close
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
public class ScreenOptions : ScreenBase
{
    /// <summary>
    /// Root container for every element on this screen; it is created at scale .1 so the open tween
    /// can grow it.
    /// </summary>
    private Element _tray;
    private ButtonBase _closeButton;
    private ButtonBase _soundButton;
    private ButtonBase _musicButton;
    private SpriteElement _musicSprite;
    private SpriteElement _soundSprite;
    private SpriteElement _accelSprite;
    //Constructor
    public ScreenOptions(Dictionary<string, object> pDict):base(pDict)
    {
        // The input handler stays attached from construction until dispose, so dispose must run or
        // escape keeps reaching a discarded screen.
        RalnoTec.instance.input.inputEvent += _onEventInput;
    }
    public override void dispose()
    {
        // The input delegate is removed before the references are cleared and base.dispose runs.
        RalnoTec.instance.input.inputEvent -= _onEventInput;
        _tray = null;
        _closeButton = null;
        _soundButton = null;
        _musicButton = null;
        _soundSprite = null;
        _musicSprite = null;
        _accelSprite = null;
        base.dispose();
    }
    //Screen Construction
    protected override void _buildScreen(Dictionary<string, object> pDict)
    {
        // Starts at .1 on X and Y so _openScreen can grow it from almost nothing.
        _tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "id", "tray",
                "scaleX", .1f,
                "scaleY", .1f,
                "scaleZ", 1.25f
                )));
        _tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/pause/UINarrowPanel",
                "scale", .85f
                )));
        _tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/fonts/headers/Options",
                "z", -.25f
                )));
        //buttons
        _soundButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallGL",
                "x", -2.7f,
                "y", .4f,
                "z", -1f
                ))) as ButtonBase;
        // This sprite is kept in a field so _setSoundSprite can swap its frame between SoundOff
        // and SoundOn.
        _soundSprite = _soundButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/options/Sprite",
                "sprite", "SoundOff",
                "z", -.25f
                ))) as SpriteElement;
        // Background plate drawn behind the icon (order -1), rotated 45 degrees and mirrored on X;
        // the music button uses the same plate.
        _soundButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
            "asset", "Prefabs/UI/sprites/misc/Sprite",
            "sprite", "ButtonBG",
            "z", -.25f,
            "rotZ", 45f,
            "order", -1,
            "scaleX", -1
            )));
        // The two toggles sit at .8 scale, and the close button stays at 1.
        _soundButton.setScale(.8f,.8f,.8f);
        _soundButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonSoundClick);
        _musicButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallGL",
                "x", -.3f,
                "y", .4f,
                "z", -1f
                ))) as ButtonBase;
        _musicSprite = _musicButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/options/Sprite",
                "sprite", "MusicOff",
                "z", -.25f
                ))) as SpriteElement;
        _musicButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
            "asset", "Prefabs/UI/sprites/misc/Sprite",
            "sprite", "ButtonBG",
            "z", -.25f,
            "rotZ", 45f,
            "order", -1,
            "scaleX", -1
            )));
        _musicButton.setScale(.8f,.8f,.8f);
        _musicButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonMusicClick);
        _closeButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallGR",
                "x", 2.4f,
                "y", .4f,
                "z", -1f
                ))) as ButtonBase;
        _closeButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Play",
                "z", -.25f
                )));
        _closeButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
            "asset", "Prefabs/UI/sprites/misc/Sprite",
            "sprite", "ButtonBG",
            "z", -.25f,
            "rotZ", 315f,
            "order", -1
            )));
        _closeButton.setScale(1f,1f,1f);
        _closeButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCloseClick);
        // Makes both icons match the current mute flags at build time, whatever frame they were
        // created with.
        _setSoundSprite();
        _setMusicSprite();
    }

    //SCREEN MANAGEMENT
    protected override void _openScreen()
    {
        // The first tween targets 1.375 and the second 1.25, giving an overshoot; only the second
        // tween's completion calls _onOpenComplete.
        _tween.tween(_tray.renderable, .15f, WMTweener.tweenDict("scaleX", 1.375f, "scaleY", 1.375f), true, "easeOut", 0f, "def");
        _tween.tween(_tray.renderable, .15f, WMTweener.tweenDict("scaleX", 1.25f, "scaleY", 1.25f), false, "easeIn", 0f, "def")
            .onComplete(_onOpenComplete);
    }

    protected override void _closeScreen()
    {
        // _onCloseComplete is chained onto the bounce tween, so it fires only when the bounce
        // ends.
        WMTweenUtils.easeBounceOut(_tray, _tween, false, 0f)
               .onComplete(_onCloseComplete);
    }

    //BUTTON HANDLERS
    protected void _onButtonCloseClick(WMEvent pEvent)
    {
        // Clicks that arrive while the screen is still opening or closing are ignored.
        if(_state != SCREEN_STATE.OPEN) return;
        _dispatchFlowEvent("flow_close_options");
    }

    protected void _onButtonResetClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN) return;
        DataManager.reset();
    }   

    protected void _onButtonAccelClick(WMEvent pEvent)
    {
        if(_state != SCREEN_STATE.OPEN) return;
        _setAccelSprite(DataCloud.instance.toggleBool("bool_use_accel"));
    }

    private void _setAccelSprite(bool pUseAccel)
    {
        if(pUseAccel)
        {
            _accelSprite.setSprite("ButtonAccelerometer");
        }
        else
        {
            _accelSprite.setSprite("ButtonSwipe");
        }
    }

    protected void _onButtonSoundClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN) return;
        // Toggles by reading the current flag and writing its opposite, then redraws from the flag
        // rather than from a local value.
        RalnoTec.instance.sound.setMuteSfx(!RalnoTec.instance.sound.mutedSfx);
        // Only the change to muted is logged; unmuting records nothing.
        if(RalnoTec.instance.sound.mutedSfx==true)
        {
            DataLogger.logGameAction("selected SFX muted", "Options Screen", "settings changed");
        }
        _setSoundSprite();
    }
    private void _setSoundSprite()
    {
        if (RalnoTec.instance.sound.mutedSfx)
        {
            _soundSprite.setSprite("SoundOff");
        }
        else
        {
            _soundSprite.setSprite("SoundOn");
        }
    }

    protected void _onButtonMusicClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN) return;

        if (NativeBridge.CheckDeviceMusicPlaying() == true)
        {
            return; //no toggling while the device is playing music
        }
        RalnoTec.instance.sound.setMuteMusic(!RalnoTec.instance.sound.mutedMusic);
        if(RalnoTec.instance.sound.mutedMusic==true)
        {
            DataLogger.logGameAction("selected music muted", "Options Screen", "settings changed");
        }
        _setMusicSprite();
    }

    private void _setMusicSprite()
    {
        if (RalnoTec.instance.sound.mutedMusic)
        {
            _musicSprite.setSprite("MusicOff");
        }
        else
        {
            _musicSprite.setSprite("MusicOn");
        }
    }

    //INPUT HANDLER
    private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
    {
        // The pressed key is read from the input system, not from pInput, and only the topmost
        // screen reacts. The close handler ignores its event argument, so null is passed.
        if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
        {
            _onButtonCloseClick(null);
        }
    }

    //EVENT MANAGEMENT
    protected override void _addEventListeners()
    {
        // Added here and removed in _removeEventListeners with the same handler, so the two calls
        // must stay paired.
        RalnoTec.instance.dispatcher.addEventListener("EVENT_UPDATE_UNLOCK", _onEventUpdateDisplay);
        base._addEventListeners();
    }
    protected override void _removeEventListeners()
    {
        RalnoTec.instance.dispatcher.removeEventListener("EVENT_UPDATE_UNLOCK", _onEventUpdateDisplay);
        base._removeEventListeners();
    }
    protected void _onEventUpdateDisplay(WMEvent pEvent)
    {
        // The event's "value" names the flag that changed; only the two mute flags trigger a
        // redraw, and each only if its sprite still exists.
        if(_musicSprite!=null && pEvent.data["value"].ToString()=="bool_music_off")
        {
            _setMusicSprite();
        }
        else if(_soundSprite!=null && pEvent.data["value"].ToString()=="bool_sound_off")
        {
            _setSoundSprite();
        }
    }
    protected virtual void _refresh()
    {

    }
}
