/*
 * Shared base for menu screens that pick a character, car, perks, world and track. Building the
 * screen first loads those six choices from DataCloud and recomputes the stats kept in RalnoTec
 * under object_stats. It then creates a tray with a left and a right sub-tray turned 90 degrees
 * away about Y. Opening swings both sub-trays to face front and calls the empty _onLeftIn and
 * _onRightIn hooks for subclasses to fill, and closing swings them back. Subclasses change the
 * selected ids, store them with the save helpers and flip their buttons with
 * _checkForSelectedButton.
 */
using System.Collections.Generic;
public class ScreenMainUI : ScreenBase {
protected Element _tray;
protected Element _leftTray;
protected Element _rightTray;
protected string _selectedCharacterId;
protected string _selectedCarId;
protected string _selectedPerk1Id;
protected string _selectedPerk2Id;
protected string _selectedWorldId;
protected string _selectedTrackId;
public ScreenMainUI(Dictionary<string,object> pDict) : base(pDict) {}
protected override void _buildScreen(Dictionary<string,object> pDict) {
// Prefs load before any element is built, so the selected ids and object_stats are already set.
_loadPlayerPrefs();
_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id","Tray")));
// The side trays sit one unit past the view width on each side and start edge-on, at plus and
// minus 90 degrees about Y.
_leftTray = _tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("id","LeftTray","x",-ConstantsApp.VIEW_W - 1.0f,"rotY",90.0f)));
_rightTray = _tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("id","RightTray","x",ConstantsApp.VIEW_W + 1.0f,"rotY",-90.0f)));
}
protected override void _addEventListeners() {
base._addEventListeners();
}
protected override void _removeEventListeners() {
base._removeEventListeners();
}
public override void dispose() {
_tray = null;
_leftTray = null;
_rightTray = null;
base.dispose();
}
protected override void _openScreen() {
_tween.tween(_leftTray.renderable,0.5f,WMTweener.tweenDict("rotationY",0.0f),true,"bounceOut",0.0f,"def").onComplete(_onLeftIn);
_tween.tween(_rightTray.renderable,0.5f,WMTweener.tweenDict("rotationY",0.0f),true,"bounceOut",0.0f,"def").onComplete(_onRightIn);
}
protected override void _closeScreen() {
_tween.tween(_leftTray.renderable,0.2f,WMTweener.tweenDict("rotationY",90.0f),true,"quad",0.0f,"def");
_tween.tween(_rightTray.renderable,0.2f,WMTweener.tweenDict("rotationY",-90.0f),true,"quad",0.0f,"def");
}
protected virtual void _onLeftIn(params object[] pParams) {}
protected virtual void _onRightIn(params object[] pParams) {}
private void _loadPlayerPrefs() {
_selectedCharacterId = DataCloud.instance.getString("string_pref_char");
_selectedCarId = DataCloud.instance.getString("string_pref_car");
_selectedPerk1Id = DataCloud.instance.getString("string_pref_perk_1");
_selectedPerk2Id = DataCloud.instance.getString("string_pref_perk_2");
_selectedWorldId = DataCloud.instance.getString("string_pref_world");
_selectedTrackId = DataCloud.instance.getString("string_pref_track");
_calculateStats();
}
/// <summary>
/// Only this method calls DataManager.save(); the single-field savers below just set DataCloud
/// values.
/// </summary>
protected void _savePlayerPrefs() {
DataCloud.instance.setString("string_pref_char",_selectedCharacterId);
DataCloud.instance.setString("string_pref_car",_selectedCarId);
DataCloud.instance.setString("string_pref_perk_1",_selectedPerk1Id);
DataCloud.instance.setString("string_pref_perk_2",_selectedPerk2Id);
DataCloud.instance.setString("string_pref_world",_selectedWorldId);
DataCloud.instance.setString("string_pref_track",_selectedTrackId);
DataManager.save();
}
protected void _savePrefCharacter() {
DataCloud.instance.setString("string_pref_char",_selectedCharacterId);
}
protected void _savePrefCar() {
DataCloud.instance.setString("string_pref_car",_selectedCarId);
}
protected void _savePrefPerks() {
DataCloud.instance.setString("string_pref_perk_1",_selectedPerk1Id);
DataCloud.instance.setString("string_pref_perk_2",_selectedPerk2Id);
}
protected void _savePrefWorld() {
DataCloud.instance.setString("string_pref_world",_selectedWorldId);
}
protected void _savePrefTrack() {
DataCloud.instance.setString("string_pref_track",_selectedTrackId);
}
protected void _checkForSelectedButton(ButtonBase pButton,ButtonBase pTargetButton) {
// Stopping the tweens named flip first lets a new selection replace a flip still running on the
// same button.
_tween.stop(pButton.renderable,"flip");
// Both branches turn the button edge-on to 90 degrees after a 0.15 s delay, and _onFlipComplete is
// hooked to that tween. The chosen button then goes on to 180 degrees with scaleX -1, and any
// other button goes back to 0 with scaleX 1.
if ((object)pButton == (object)pTargetButton) {
_tween.tween(pButton.renderable,0.125f,WMTweener.tweenDict("rotationY",90.0f),true,"quad",0.15f,"flip").onComplete(_onFlipComplete,pButton,-1.0f);
_tween.tween(pButton.renderable,0.125f,WMTweener.tweenDict("rotationY",180.0f),false,"quad",0.0f,"flip");
} else {
_tween.tween(pButton.renderable,0.125f,WMTweener.tweenDict("rotationY",90.0f),true,"quad",0.15f,"flip").onComplete(_onFlipComplete,pButton,1.0f);
_tween.tween(pButton.renderable,0.125f,WMTweener.tweenDict("rotationY",0.0f),false,"quad",0.0f,"flip");
}
}
private void _onFlipComplete(params object[] pParams) {
// pParams holds the button and the scaleX passed to onComplete; the cast throws unless the button
// is a ButtonFlip.
ButtonFlip button = (ButtonFlip)pParams[0];
float scaleX = (float)pParams[1];
button.renderable.scaleX = scaleX;
button.swapChildren(scaleX);
RalnoTec.instance.sound.playClip("ui_woosh",1.0f,true,false,false);
}
protected void _calculateStats() {
// The new stats are built before the old object is disposed and replaced. On the first call there
// is no old object, so the dispose is skipped.
StatsData lStatsData = DataManager.calculateStats(_selectedCarId,_selectedPerk1Id,_selectedPerk2Id);
StatsData oldStatsData = RalnoTec.instance.getObject("object_stats") as StatsData;
if (oldStatsData != null) {
oldStatsData.dispose();
}
RalnoTec.instance.setObject("object_stats",lStatsData);
}
}
