/*
 * Shows a title screen with a logo and a "Tap to Play" prompt inside a single tray, then waits for
 * input to leave. _onEventInput is subscribed in _buildScreen and removed in dispose; while the
 * screen is on top and OPEN, escape or a pointer release that is not consumed calls
 * _doSplashClose. That method dispatches a "flow_event" that closes the splash, flagging whether
 * the stored race type is the tutorial, and sets a global world flag. Opening bounces the tray in
 * and shows a banner ad once done; closing scales the tray to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenSplash : ScreenBase {
  
  private Element _tray;
  
  public ScreenSplash(Dictionary<string, object> pDict) : base(pDict){}
  
  protected override void _buildScreen(Dictionary<string, object> pDict) {
    _tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "tray")));
    
    _tray.addElement(new Element(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISpriteLogo", "y", -3f)));
    
    // The prompt's y is ConstantsApp.VIEW_H - 3, so it sits 3 units inside the view's height.
    _tray.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", "Tap to Play", "scale", 0.5f, "y", ConstantsApp.VIEW_H-3f)));
    
    RalnoTec.instance.input.inputEvent += _onEventInput;
  }
  
  public override void dispose () {
    _tray = null;
    
    RalnoTec.instance.input.inputEvent -= _onEventInput;
    
    base.dispose();
  }
  
  protected override void _addEventListeners() {
    base._addEventListeners();
  }
  
  protected override void _removeEventListeners() {
    base._removeEventListeners();
  }
  
  protected override void _openScreen() {
    WMTweenUtils.easeBounceIn(_tray, _tween, true, 0f).onComplete(_onOpenComplete);
  }
  
  /// <summary>
  /// Shrinks the tray to zero over 0.3 s with a quad ease and reports closed only when the tween
  /// ends.
  /// </summary>
  protected override void _closeScreen() {
    WMTweenDef tween = _tween.tween(_tray.renderable, 0.3f, WMTweener.tweenDict(
      "scaleX", 0f,
      "scaleY", 0f), true, "quad");
    
    tween.onComplete(_onCloseComplete);
  }
  
  /// <summary>
  /// The banner is requested only after the open tween finishes, and before the base class
  /// completes opening.
  /// </summary>
  protected override void _onOpenComplete(params object[] pParams) {
    NativeBridge.OpenMoPubAd(ConstantsApp.bannerTitleScreen , AdType.BANNER);
    base._onOpenComplete();
  }
  
  private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer) {
    if (!_isOnTop) {
      return;
    }
    
    switch (_state) {
      case SCREEN_STATE.OPEN:
        
        if (RalnoTec.instance.input.getInputFresh("input_escape")) {
          _doSplashClose();
          break;
        }
        
        // The pointer checks come after escape, so escape works without a pointer; a release
        // already consumed by something else does not close the splash.
        if (pPointer == null || pPointer.consumed) {
          return;
        }
        
        switch (pInput) {
          case "input_mouse":
            switch (pPhase) {
              case INPUT_PHASE.UP:
                _doSplashClose();
                break;
            }
            break;
        }
        break;
    }
  }
  
  protected void _onButtonSoundClick(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButtonPlayClick(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        _doSplashClose();
        break;
    }
  }
  
  private void _doSplashClose() {
    // The tutorial flag is read from the shared "int_race_type" value at close time and travels
    // with the flow event.
    bool flagTutorial = RalnoTec.instance.getInt("int_race_type") == (int)RACE_TYPE.TUTORIAL;
    RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_close_splash", "flagTutorial", flagTutorial));
    ConstantsApp.worldEnabled = true;
  }
}
