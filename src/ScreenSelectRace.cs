/*
 * Builds a race-selection menu: a tray holding a title, a back button, a row of three wide buttons
 * labelled 50, 100 and 150, a "CHALLENGES" header and a row of five numbered square buttons.
 * _buildScreen creates every element under the tray and then wires each button's CLICK event to
 * its own handler. The open and close overrides tween only the tray and hand control back to the
 * base class through _onOpenComplete and _onCloseComplete. Each click handler acts only while the
 * screen is in the OPEN state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenSelectRace : ScreenBase {
  
  /// <summary>
  /// Root element for everything on this screen; the open and close tweens move only this element,
  /// so anything added outside it would not animate.
  /// </summary>
  private Element _tray;
  private ButtonBase _50Button;
  private ButtonBase _100Button;
  private ButtonBase _150Button;
  private ButtonBase _challenge1Button;
  private ButtonBase _challenge2Button;
  private ButtonBase _challenge3Button;
  private ButtonBase _challenge4Button;
  private ButtonBase _challenge5Button;
  private ButtonBase _backButton;
  
  public ScreenSelectRace(Dictionary<string, object> pDict) : base(pDict){}
  
  protected override void _buildScreen(Dictionary<string, object> pDict) {
    // The tray is created first because every later element is added to it and also receives it as
    // "parentElement".
    _tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "tray")));
    
    // Title sits at y -5, at the top of the layout, drawn at 1.5 times scale.
    _tray.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "RACE", "scale", 1.5f, "y", -5f)));
    
    // The "as ButtonBase" cast depends on addElement returning the element it was given; if it
    // returned anything else the field would be null and the listener wiring below would throw.
    _backButton = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISquare", "x", -5f, "y", -5f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    // The "<" label is offset by z -1 from its button, as the challenge labels are; the 50/100/150
    // labels carry no z offset.
    _backButton.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "<", "z", -1f)));
		  
    // The three distance buttons share y -3 and are spaced at x -3, 0 and 3; the middle one passes
    // no "x" and so takes the element's default position.
    _50Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIWide", "x", -3f, "y", -3f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _50Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "50")));
    
    _100Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIWide", "y", -3f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _100Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "100")));
    
    _150Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIWide", "x", 3f, "y", -3f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _150Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "150")));
    
    // Header at y 0 sits between the distance row (y -3) and the challenge row (y 2).
    _tray.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "CHALLENGES", "y", 0f)));
		  
    // Challenge buttons share y 2 and step 1.5 along x: -3, -1.5, 0, 1.5 and 3, with the third one
    // relying on the default x.
    _challenge1Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISquare", "x", -3f, "y", 2f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _challenge1Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "1", "z", -1f)));
    
    _challenge2Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISquare", "x", -1.5f, "y", 2f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _challenge2Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "2", "z", -1f)));
    
    _challenge3Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISquare", "y", 2f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _challenge3Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "3", "z", -1f)));
    
    _challenge4Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISquare", "x", 1.5f, "y", 2f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _challenge4Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "4", "z", -1f)));
    
    _challenge5Button = _tray.addElement(new ButtonBase(_tween, 
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UISquare", "x", 3f, "y", 2f, "z", -1f, "parentElement", _tray))) as ButtonBase;
    _challenge5Button.addElement(new TextElement(
      WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", "5", "z", -1f)));
    
    // Listeners are attached only after every button exists, so the dispatchers are never null
    // here; each button gets its own handler rather than one shared handler.
    _challenge1Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonChallenge1Click);
    _challenge2Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonChallenge2Click);
    _challenge3Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonChallenge3Click);
    _challenge4Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonChallenge4Click);
    _challenge5Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonChallenge5Click);
    _50Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButton50Click);
    _100Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButton100Click);
    _150Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButton150Click);
    _backButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBackClick);
  }
  
  /// <summary>
  /// Drops this screen's references before base.dispose runs; the CLICK listeners added in
  /// _buildScreen are not removed here.
  /// </summary>
  public override void dispose () {
    _tray = null;
    _backButton = null;
    _50Button = null;
    _100Button = null;
    _150Button = null;
    _challenge1Button = null;
    _challenge2Button = null;
    _challenge3Button = null;
    _challenge4Button = null;
    _challenge5Button = null;
    
    base.dispose();
  }
  
  /// <summary>
  /// Both listener overrides only defer to the base class; this screen's click wiring is done once
  /// in _buildScreen.
  /// </summary>
  protected override void _addEventListeners() {
    base._addEventListeners();
  }
  
  protected override void _removeEventListeners() {
    base._removeEventListeners();
  }
  
  /// <summary>
  /// Bounces the tray in and reports completion through _onOpenComplete, which the base class uses
  /// to finish opening.
  /// </summary>
  protected override void _openScreen() {
    WMTweenUtils.easeBounceIn(_tray, _tween, true, 0f).onComplete(_onOpenComplete);
  }
  
  /// <summary>
  /// Mirror of _openScreen: bounces the tray out and reports through _onCloseComplete once the
  /// tween ends.
  /// </summary>
  protected override void _closeScreen() {
    WMTweenUtils.easeBounceOut(_tray, _tween, false, 0f).onComplete(_onCloseComplete);
  }
  
  /// <summary>
  /// Each click handler switches on _state with only an OPEN case, so clicks arriving while the
  /// screen is opening or closing are ignored.
  /// </summary>
  protected void _onButtonChallenge1Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButtonChallenge2Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButtonChallenge3Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButtonChallenge4Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButtonChallenge5Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButton50Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButton100Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButton150Click(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
  
  protected void _onButtonBackClick(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        break;
    }
  }
}
