/*
 * Shows the return-to-menu confirmation during play: a panel with a check button that quits the
 * game and an X button that closes the dialog. Both buttons act only in the OPEN state. An escape
 * press, caught through the input event hooked in the constructor and unhooked in dispose, counts
 * as the X button while this screen is on top. The panel pops in and bounces out the same way as
 * the pause menu.
 */
using System.Collections.Generic;
public class ScreenMenuConfirm : ScreenBase {
private Element _tray;
private ButtonBase _yesButton;
private ButtonBase _noButton;
public ScreenMenuConfirm(Dictionary<string,object> pDict) : base(pDict) {
RalnoTec.instance.input.inputEvent += _onEventInput;
}
public override void dispose() {
RalnoTec.instance.input.inputEvent -= _onEventInput;
_tray = null;
_yesButton = null;
_noButton = null;
base.dispose();
}
protected override void _buildScreen(Dictionary<string,object> pDict) {
_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id","tray","scaleX",0.1f,"scaleY",0.1f,"scaleZ",1.25f)));
_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/pause/UINarrowPanel","scale",0.85f)));
_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/fonts/headers/ReturnToMenu","z",-0.25f)));
// The yes and no buttons sit on either side at x -1.75 and 1.75, both at y 0.7 and full scale 1.0.
_yesButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGL","x",-1.75f,"y",0.7f,"z",-1.0f))) as ButtonBase;
_yesButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","Check","z",-0.25f)));
_yesButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",45.0f,"order",-1,"scaleX",-1)));
_yesButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonYesClick);
_yesButton.setScale(1.0f,1.0f,1.0f);
_noButton = _tray.addElement(new ButtonBase(_tween,WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/XD_buttons/UIButtonSmallGR","x",1.75f,"y",0.7f,"z",-1.0f))) as ButtonBase;
_noButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/functions/Sprite","sprite","X","z",-0.25f)));
_noButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset","Prefabs/UI/sprites/misc/Sprite","sprite","ButtonBG","z",-0.25f,"rotZ",315.0f,"order",-1)));
_noButton.dispatcher.addEventListener(ButtonBase.CLICK,_onButtonNoClick);
_noButton.setScale(1.0f,1.0f,1.0f);
}
protected override void _openScreen() {
_tween.tween(_tray.renderable,0.15f,WMTweener.tweenDict("scaleX",1.375f,"scaleY",1.375f),true,"easeOut",0.0f,"def");
_tween.tween(_tray.renderable,0.15f,WMTweener.tweenDict("scaleX",1.25f,"scaleY",1.25f),false,"easeIn",0.0f,"def").onComplete(_onOpenComplete);
}
protected override void _closeScreen() {
WMTweenUtils.easeBounceOut(_tray,_tween,false,0.0f).onComplete(_onCloseComplete);
}
protected void _onButtonNoClick(WMEvent pEvent) {
switch(_state) {
case SCREEN_STATE.OPEN:
_dispatchFlowEvent("flow_close_confirm");
break;
}
}
protected void _onButtonYesClick(WMEvent pEvent) {
string mode;
switch(_state) {
case SCREEN_STATE.OPEN:
// Before quitting, it logs which world and track was left, or Grand Prix for a cup. Pending game
// actions are flushed first, and then this entry is logged.
if (!RalnoTec.instance.getBool("bool_cup_selected")) {
mode = ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track"));
} else {
mode = "Grand Prix";
}
DataLogger.flushGameActions();
DataLogger.logGameAction("selected return to menu",mode,"gameplay quit");
_dispatchFlowEvent("flow_quit_game");
break;
}
}
private void _onEventInput(string pInput,INPUT_PHASE pPhase,WMPointer pPointer) {
// The no handler never reads its event, so passing null is enough.
if(RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop) {
_onButtonNoClick(null);
}
}
}
