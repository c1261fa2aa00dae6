/*
 * Shows the in-race pause menu: a panel that pops open with four small buttons and one large
 * resume button, and each click becomes a named flow event only while the screen is in the OPEN
 * state. The constructor hooks the shared input event and dispose unhooks it, so an escape press
 * acts as the resume button while this screen is on top. Opening sets the global
 * ConstantsApp.DO_BUTTON_RAYCAST flag and closing clears it. The quit, retry and help buttons read
 * the current race type from RalnoTec to choose which confirm flow to request or which help card
 * to queue.
 */
using System.Collections.Generic;
public class ScreenGameplayMenu : ScreenBase {
private Element _tray;
private ButtonBase _closeButton;
private ButtonBase _quitButton;
private ButtonBase _optionsButton;
private ButtonBase _retryButton;
private ButtonBase _helpButton;
public ScreenGameplayMenu(Dictionary<string,object> pDict) : base(pDict) {
// The handler ties this screen to the RalnoTec singleton's event for as long as it stays
// subscribed, so dispose must remove it or escape presses would still reach a disposed screen.
RalnoTec.instance.input.inputEvent += _onEventInput;
}
public override void dispose() {
RalnoTec.instance.input.inputEvent -= _onEventInput;
_tray = null;
_closeButton = null;
_quitButton = null;
_optionsButton = null;
_retryButton = null;
_helpButton = null;
base.dispose();
}
protected override void _buildScreen(Dictionary<string,object> pDict) {
// The tray starts at 0.1 on x and y so _openScreen can grow it from almost nothing, while scaleZ
// is set to its final 1.25 at once.
_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id","tray","scaleX",0.1f,"scaleY",0.1f,"scaleZ",1.25f)));
_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/pause/UINarrowPanel","scale",0.85f)));
_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/fonts/headers/Paused","z",-0.25f)));
// The four small buttons form a two-by-two grid at x -3.0 or -1.2 and y -0.4 or 1.3, each scaled
// to 0.6. The GL buttons get a background rotated 45 degrees and mirrored with scaleX -1, and the
// GR ones get a background rotated 315 degrees.
_optionsButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGL","x",-3.0f,"y",-0.4f,"z",-1.0f))) as ButtonBase;
_optionsButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","Options","z",-0.25f)));
_optionsButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",45.0f,"order",-1,"scaleX",-1)));
_optionsButton.setScale(0.6f,0.6f,0.6f);
_optionsButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonOptionsClick);
_quitButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGL","x",-3.0f,"y",1.3f,"z",-1.0f))) as ButtonBase;
_quitButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","X","z",-0.25f)));
_quitButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",45.0f,"order",-1,"scaleX",-1)));
_quitButton.setScale(0.6f,0.6f,0.6f);
_quitButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonQuitClick);
_retryButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGR","x",-1.2f,"y",1.3f,"z",-1.0f))) as ButtonBase;
_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","Retry","z",-0.25f)));
_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",315.0f,"order",-1)));
_retryButton.setScale(0.6f,0.6f,0.6f);
_retryButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonRetryClick);
_helpButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGR","x",-1.2f,"y",-0.4f,"z",-1.0f))) as ButtonBase;
_helpButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","?","z",-0.25f)));
_helpButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",315.0f,"order",-1)));
_helpButton.setScale(0.6f,0.6f,0.6f);
_helpButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonHelpClick);
// The resume button sits alone at x 2.0 and is scaled to 1.2, twice the size of the small buttons.
_closeButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGR","x",2.0f,"y",0.3f,"z",-1.0f))) as ButtonBase;
_closeButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","Play","z",-0.25f)));
_closeButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",315.0f,"order",-1)));
_closeButton.setScale(1.2f,1.2f,1.2f);
_closeButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonCloseClick);
}
protected override void _openScreen() {
// Pops the tray in two 0.15 s tweens: out to 1.375 with an ease-out, then back to 1.25 with an
// ease-in. _onOpenComplete is hooked only to the second tween.
_tween.tween(_tray.renderable,0.15f,WMTweener.tweenDict("scaleX",1.375f,"scaleY",1.375f),true,"easeOut",0.0f,"def");
_tween.tween(_tray.renderable,0.15f,WMTweener.tweenDict("scaleX",1.25f,"scaleY",1.25f),false,"easeIn",0.0f,"def").onComplete(_onOpenComplete);
ConstantsApp.DO_BUTTON_RAYCAST = true;
}
protected override void _closeScreen() {
// The raycast flag is cleared before the bounce-out starts, not when it finishes.
ConstantsApp.DO_BUTTON_RAYCAST = false;
WMTweenUtils.easeBounceOut(_tray,_tween,false,0.0f).onComplete(_onCloseComplete);
}
protected void _onButtonCloseClick(WMEvent pEvent) {
// Each click handler acts only in the OPEN state; a click or escape press in any other state does
// nothing.
switch(_state) {
case SCREEN_STATE.OPEN:
_dispatchFlowEvent("flow_close_gameplay_menu");
break;
}
}
protected void _onButtonQuitClick(WMEvent pEvent) {
RACE_TYPE raceType;
switch(_state) {
case SCREEN_STATE.OPEN:
// int_race_type holds a RACE_TYPE value as an int. Elimination races and the tutorial ask for
// their own confirm flows, and every other type asks for the plain one.
raceType = (RACE_TYPE)RalnoTec.instance.getInt("int_race_type");
if (raceType == RACE_TYPE.ELIM) {
_dispatchFlowEvent("flow_open_confirm_end_elim");
} else if (raceType == RACE_TYPE.TUTORIAL) {
_dispatchFlowEvent("flow_open_confirm_skip_tut");
} else {
_dispatchFlowEvent("flow_open_confirm");
}
break;
}
}
protected void _onButtonOptionsClick(WMEvent pEvent) {
switch(_state) {
case SCREEN_STATE.OPEN:
_dispatchFlowEvent("flow_open_options");
break;
}
}
protected void _onButtonRetryClick(WMEvent pEvent) {
// In the tutorial the retry button does nothing. This check runs before the state test, so it
// holds in every state.
if (RalnoTec.instance.getInt("int_race_type") == (int)RACE_TYPE.TUTORIAL) {
return;
}
switch(_state) {
case SCREEN_STATE.OPEN:
_dispatchFlowEvent("flow_open_confirm_retry");
break;
}
}
protected void _onButtonHelpClick(WMEvent pEvent) {
string mode;
switch(_state) {
case SCREEN_STATE.OPEN:
// The log label is the saved world's name and the saved track's name joined by a space, or the
// fixed text Grand Prix when a cup is selected.
if (!RalnoTec.instance.getBool("bool_cup_selected")) {
mode = ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track"));
} else {
mode = "Grand Prix";
}
DataLogger.logGameAction("selected help",mode,"screen opend");
// Each listed race type queues one BIG help card that waits for a click and does not unpause, then
// shows the tutorial. Any other race type is logged but shows no card.
switch((RACE_TYPE)RalnoTec.instance.getInt("int_race_type")) {
case RACE_TYPE.RACE:
ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues("type",TUTORIAL_TYPE.BIG,"goal",TUTORIAL_GOAL.CLICK,"text","RACE MODE!\n\nRace to first place!","flagUnpause",false,"image","Steer")));
ConstantsApp.showTutorial(true);
break;
case RACE_TYPE.ELIM:
ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues("type",TUTORIAL_TYPE.BIG,"goal",TUTORIAL_GOAL.CLICK,"text","ELIMINATION MODE!\n\nRace until you fall behind\nand get eliminated.","flagUnpause",false,"image","Steer")));
ConstantsApp.showTutorial(true);
break;
case RACE_TYPE.COIN_COLLECT:
ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues("type",TUTORIAL_TYPE.BIG,"goal",TUTORIAL_GOAL.CLICK,"text","COIN CHALLENGE!\n\nGrab as many coins\nas you can.","flagUnpause",false,"image","CoinCollect")));
ConstantsApp.showTutorial(true);
break;
case RACE_TYPE.BOOST:
ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues("type",TUTORIAL_TYPE.BIG,"goal",TUTORIAL_GOAL.CLICK,"text","BOOST CHALLENGE!\n\nHit as many boosts\nas you can.","flagUnpause",false,"image","Boost")));
ConstantsApp.showTutorial(true);
break;
case RACE_TYPE.MISSILE:
ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues("type",TUTORIAL_TYPE.BIG,"goal",TUTORIAL_GOAL.CLICK,"text","MISSILE MANIA\nCHALLENGE!\n\nAvoid the missiles as you\nrace to the finish.","flagUnpause",false,"image","Missile")));
ConstantsApp.showTutorial(true);
break;
default:
break;
}
break;
}
}
private void _onEventInput(string pInput,INPUT_PHASE pPhase,WMPointer pPointer) {
// The event's arguments are ignored: only a fresh escape press counts, and only while this screen
// is on top. Null is passed because the close handler never reads its event.
if(RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop) {
_onButtonCloseClick(null);
}
}
}
