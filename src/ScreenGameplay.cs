/*
 * Builds and runs the in-race HUD. It shows a pause button, a top tray whose contents depend on
 * the race type read from RalnoTec, and two bottom trays holding the jump and power virtual
 * buttons. It also shows the 3-2-1-go countdown and a progress meter with one arrow per car.
 * _buildScreen creates every element, some of them turned edge-on, and _openScreen tweens them
 * back to face the camera. Each frame, update polls raw touches in _testVirtInput and turns a drag
 * into virt_left/virt_right down and up calls on the input system. It also shows or hides the
 * power button from "string_power" and places the meter arrows from the car position array.
 * Dispatcher events drive the countdown, the elimination fade, the elimination notices and the
 * meter reset; the input event handler is subscribed in the constructor and removed in dispose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScreenGameplay : ScreenBase
{
	/// <summary>
	/// Each countdown number appears at scale 2.0 and shrinks to 0.75 in _onCountdown.
	/// </summary>
	private const float _NUMBER_SCALE_START	= 2.0f;
	private const float _NUMBER_SCALE_END	= 0.75f;
	
	private const float _BURST_SCALE_START	= 0.0f;
	private const float _BURST_SCALE_MID	= 1.2f;
	private const float _BURST_SCALE_END	= 0.75f;
	
	
	
	
	private ButtonBase		_gameplayMenu;
	
	private Element			_topTray;
	private Element			_bottomTray;
	private Element			_turnTray;
	
	
	private SpriteElement	_blackFade;
	
	
	private Element			_progressMeter;
	private Element[]		_progressArrows;
	
	/// <summary>
	/// Cast from the RalnoTec object, so this is the same array object that RalnoTec stores, not a
	/// copy; update reads it every frame to place the arrows.
	/// </summary>
	private float[]			_carPosArray;
	/// <summary>
	/// Snapshot of each car's position taken once in _buildScreen, used as the zero point of the
	/// progress formula in update.
	/// </summary>
	private float[]			_carStartArray;
	
	
	
	/// <summary>
	/// Power button bound to "virt_z". It stays disabled and turned edge-on until "string_power"
	/// names a weapon.
	/// </summary>
	private VirtualInput	_power;
	/// <summary>
	/// Jump button bound to "virt_space", inside the bottom tray.
	/// </summary>
	private VirtualInput	_jump;
	
	
	private Element			_3;
	private Element			_2;
	private Element			_1;
	private Element			_go;
	/// <summary>
	/// The countdown element currently on screen, or null; the others are parked at x -100.
	/// </summary>
	private Element			_countDown;
	
	
	//
	// VIRTUAL CONTROLS
	//
	private WMRect			_turnRect;
	/// <summary>
	/// Anchor of the turn drag. It is set when a turn touch starts and moved to the finger each
	/// time a left or right turn is triggered.
	/// </summary>
	private WMPoint			_turnPoint;
	private TextElement _carElimNotice;
	private float			_buttonScale;
	
	
	/// <summary>
	/// string.Empty means no touch is assigned; _testVirtInput compares against it.
	/// </summary>
	private string			_jumpTouchId;
	private string			_turnTouchId;
	
	
	/// <summary>
	/// Wanted states for this frame. They are compared with the input system's current virtual
	/// states so that down and up are sent only when something changes.
	/// </summary>
	private bool			_virtJump;
	private bool			_virtLeft;
	private bool			_virtRight;
	
	private float			_turnSpread;	// the amount of pixels the user must move to send a left/right command
	
	
	/// <summary>
	/// Finish position on the same axis as the car positions, read from "float_finish_z"; the
	/// divisor in the progress and finish-flag formulas.
	/// </summary>
	private float _finishZ;

	private RACE_TYPE _raceType;
	
	
	// --------------------------------------------------
	// INIT
	// --------------------------------------------------
	public ScreenGameplay ( Dictionary<string, object> pDict ) : base( pDict )
	{
		// Unsubscribed in dispose; without that, the handler would keep firing for a disposed
		// screen.
		RalnoTec.instance.input.inputEvent += _onEventInput;
		
		//
		// virtual control set-up
		//
		_setupVirtInput();
	}
	
	public override void dispose ( )
	{
		RalnoTec.instance.input.inputEvent -= _onEventInput;
				
		_power	=	null;
		
		_topTray	=	null;
		

		_3	=	null;
		_2	=	null;
		_1	=	null;
		_go	=	null;
		_countDown	=	null;
		
		
		_bottomTray	=	null;
		
		_turnRect	=	null;
		// _turnPoint is disposed before the reference is dropped; the other fields are only
		// nulled.
		_turnPoint.dispose(); _turnPoint = null;
		
		
		_progressMeter	=	null;
		_progressArrows	=	null;
		
		_carPosArray	=	null;
		_carStartArray	=	null;
		
		_blackFade = null;
		_carElimNotice = null;
		
		base.dispose();
	}
	
	/// <summary>
	/// Initializes the virt input.
	/// </summary>
	private void	_setupVirtInput	( )
	{
		_turnTouchId	=	string.Empty;
		_jumpTouchId	=	string.Empty;
		
		
		//
		// false these out
		//
		_virtJump	=	false;
		_virtLeft	=	false;
		_virtRight	=	false;
		
		
		//
		// create the virt input rect and point
		// start off with the whole screen
		//
		_turnRect	=	new WMRect(0,0, ConstantsApp.STAGE_WIDTH, ConstantsApp.STAGE_HEIGHT);
		// The drag threshold scales with button size. For example, _buttonScale 0.75 gives a 7.5
		// pixel spread.
		_turnSpread	=	10 * _buttonScale;
		
		_turnPoint	=	new WMPoint(0,0,0);
	}
	
	
	protected override void _buildScreen ( Dictionary<string, object> pDict )
	{
		// The race type picks which top tray widgets are built below, and ELIM also enables the
		// fade, the notice and the finish markers.
		_raceType = (RACE_TYPE)RalnoTec.instance.getInt("int_race_type");
		
		_buttonScale = 1f;
		// On iPad, all HUD trays and buttons are built at 0.75 scale.
		if (WMUtils.isIPad())
		{
			_buttonScale = 0.75f;
		}

		_gameplayMenu = addElement(
			new ButtonBase( _tween,
				WMUtils.dictionaryFromStringsandValues(
					"id", 		"PauseButton",
					"asset",	"Prefabs/UI/XD_buttons/UIButtonSmallWR"
				)
			)
		) as ButtonBase;
		// The pause button is 0.8 of the button scale, for example 0.6 on iPad.
		_gameplayMenu.setScale(_buttonScale * 0.8f, _buttonScale * 0.8f, _buttonScale * 0.8f);
		
		_gameplayMenu.addElement(
			new SpriteElement(WMUtils.dictionaryFromStringsandValues(
				"id",		"PauseIcon",
				"asset",	"Prefabs/UI/sprites/functions/Sprite",
				"sprite",	"PauseWhiteBorder",
				"z",		-0.25f
			))
		);
		
		_gameplayMenu.addElement(
			new SpriteElement(WMUtils.dictionaryFromStringsandValues(
				"asset",	"Prefabs/UI/sprites/misc/Sprite",
				"sprite",	"ButtonBG",
				"z",		-0.25f,
				"rotZ",		315.0f,
				"order",	-1
			))
		);
		
		

		_gameplayMenu.dispatcher.addEventListener(ButtonBase.CLICK, _onMenuButtonPress);
		
		// Track id used only to choose the challenge level suffix of the MISSILE, BOOST and
		// COIN_COLLECT icon sprites.
		string trackId = DataCloud.instance.getString("string_pref_track");
		
		
		
		// The tutorial gets no top tray, so _topTray stays null, which is why _openScreen and
		// _onViewportResize check it.
		if (_raceType != RACE_TYPE.TUTORIAL)
		{				
			//
			// top tray
			//
			// position
			// hud_topTray
			_topTray = addElement(
				new Element(WMUtils.dictionaryFromStringsandValues(
					"id",		"TopTray",
					"asset",	"Prefabs/UI/hud/UIHudTopLeftFrame",
					"scale",	_buttonScale
				))
			);
			switch(_raceType)
			{
			case RACE_TYPE.RACE:		// --> SCREEN RACE - display place
				_topTray.addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"id",		"Race",
						"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
						"sprite",	"Race",
						"scale",	0.8f,
						"x",		1.85f,
						"y",		1.4f
					))
				);
				//
				//display place
				//
				_topTray.addElement(
					new DisplayPlace(
						WMUtils.dictionaryFromStringsandValues(
							"scale", 	2.0f,
							"x",		6f,
							"y",		1.1f
						), World.tween
					)
				);
				break;
				
			// Only this case creates _blackFade and _carElimNotice, which the fade and elimination
			// handlers use.
			case RACE_TYPE.ELIM:		// --> SCREEN ELIMINATION - display place, cars remaining, cars left in lap
				//
				// black bg
				//
				_blackFade = addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"asset",	"Prefabs/UI/sprites/misc/SpriteBlack",
						"sprite",	"Black",
						"scaleX",	ConstantsApp.STAGE_WIDTH * 2f,
						"scaleY",	ConstantsApp.STAGE_HEIGHT * 2f,
						"z",		-3f
					))
				) as SpriteElement;
				// The fade starts invisible; _onEventDoFade raises alpha to 1 and _onEventEndFade
				// lowers it to 0.
				_blackFade.renderable.alpha = 0f;
				
				
				_topTray.addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"id",		"Elimination",
						"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
						"sprite",	"Elimination",
						"scale",	0.8f,
						"x",		1.85f,
						"y",		1.4f
					))
				);
				
				_topTray.addElement(
					new DisplayPlace(WMUtils.dictionaryFromStringsandValues(
						"scale",	2.0f,
						"x",		5f,
						"y",		1.1f
					), World.tween)
				);
				_topTray.addElement(
					new DisplayLaps(WMUtils.dictionaryFromStringsandValues(
						"x",		5.9f,
						"y",		1.25f,
						"scale",	0.3f,
						"anchor",	TextAnchor.MiddleLeft
					), World.tween)
				);
				_topTray.addElement(
					new DisplayCars(WMUtils.dictionaryFromStringsandValues(
						"x",		5.9f,
						"y",		0.8f,
						"scale",	0.3f,
						"anchor",	TextAnchor.MiddleLeft
					), World.tween)
				);
				
				
				
				//
				// add car elim notice
				//
				_carElimNotice = addElement(
					new TextElement(WMUtils.dictionaryFromStringsandValues(
						"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
						"text",		string.Empty,
						"x",		0f,
						"y",		ConstantsApp.VIEW_H - 3.0f,
						"scale",	0.0f
					))
				) as TextElement;
				
				break;
				
			case RACE_TYPE.MISSILE:	// --> SCREEN MISSILE RACE - display hits
				_topTray.addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"id",		"MissileIcon",
						"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
						"sprite",	("Missile" + ConstantsGameplay.getChallengeLevelWithId(trackId)),
						"scale",	0.8f,
						"x",		1.85f,
						"y",		1.4f
					))
				);
				_topTray.addElement(
					new DisplayDeaths(WMUtils.dictionaryFromStringsandValues(
						"id",		"DisplayHits",
						"scale",	0.8f,
						"x",		6f,
						"y",		1.1f
					), World.tween)
				);
				break;
				
			case RACE_TYPE.BOOST:		// --> SCREEN BOOST RACE - display boosts
				_topTray.addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"id",		"BoostIcon",
						"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
						"sprite",	("Boost" + ConstantsGameplay.getChallengeLevelWithId(trackId)),
						"scale",	0.8f,
						"x",		1.85f,
						"y",		1.4f
					))
				);
				_topTray.addElement(
					new DisplayBoosts(WMUtils.dictionaryFromStringsandValues(
						"id",		"DisplayBoost",
						"scale",	0.8f,
						"x",		6f,
						"y",		1.1f
					), World.tween)
				);
				break;
				
			case RACE_TYPE.COIN_COLLECT: // --> SCREEN COIN COLLECT - display collected coins
				_topTray.addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"id",		"CoinIcon",
						"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
						"sprite",	("Coin" + ConstantsGameplay.getChallengeLevelWithId(trackId)),
						"scale",	0.8f,
						"x",		1.85f,
						"y",		1.4f
					))
				);
				
				_topTray.addElement(
					new DisplayCoins(WMUtils.dictionaryFromStringsandValues(
						"id",		"DisplayCoins",
						"scale",	0.8f,
						"x",		6f,
						"y",		1.1f
					), World.tween)
				);
				break;
			}
			
			//
			// hud back element
			//
			_topTray.addElement(
				new SpriteElement(WMUtils.dictionaryFromStringsandValues(
					"id", 		"HudBack",
					"asset",	"Prefabs/UI/sprites/basic/Sprite",
					"sprite",	"HUDBack",
					"x",		6f,
					"y",		1f,
					"z",		0.5f
				))
			);
			
			// Turned edge-on; _openScreen tweens rotationY back to 0 to reveal it.
			_topTray.renderable.rotationY = -90f;
		}
			
		//
		// turn tray
		//
		// position
		// hud_btmLeftTray
		_turnTray = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"id",		"TurnTray",
				"asset",	"Prefabs/UI/hud/UIHudBottomLeftFrame",
				"scale",	_buttonScale
			))
		);

		//
		// bottom tray
		//
		// position
		// hud_btmRightTray
		_bottomTray = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"id",		"BottomTray",
				"asset",	"Prefabs/UI/hud/UIHudBottomRightFrame",
				"scale",	_buttonScale
			))
		);
		// Same reveal as the top tray, tweened in _openScreen.
		_bottomTray.renderable.rotationY = -90f;
		

		
		// Sets the touch area of both action buttons to a square twice this size: 5.6 at scale 1
		// and 4.2 on iPad.
		float turnTraySize = 2.8f * _buttonScale;

			
		//
		// add jump button
		//
		_jump = _bottomTray.addElement(
			new VirtualInput("virt_space",
				WMUtils.dictionaryFromStringsandValues(
					"asset",	"Prefabs/UI/hud/UIHudActionButton",
					
					
					"x",		-1.75f,
					"y",		-1.75f
					
				), World.tween
			)
		) as VirtualInput;
		_jump.setCustomRectSize(turnTraySize * 2f, turnTraySize * 2f);
		
		
		
		//
		// jump icon
		//
		_jump.addElement(
			new SpriteElement(WMUtils.dictionaryFromStringsandValues(
				"asset",	"Prefabs/UI/sprites/misc/Sprite",
				"sprite",	"JumpIcon",
				"z",		-0.25f
				
			))
		);
		
		
		
		
		//
		// add power button
		//
		_power = _turnTray.addElement(
			new VirtualInput("virt_z",
				WMUtils.dictionaryFromStringsandValues(
					"asset",	"Prefabs/UI/hud/UIHudActionButton",
					
					
					"x",		1.75f,
					"y",		1.5f
					
				), World.tween
			)
		) as VirtualInput;
		_power.setCustomRectSize(turnTraySize * 2f, turnTraySize * 2f);
		
		
		
		//
		// Power
		//
		_power.addElement(
			new DisplayPower(WMUtils.dictionaryFromStringsandValues(
				
				"z",		-0.25
			), _tween)
		);
			
		
		
		// Starts flipped on X and disabled; _enablePower flips it to 0 and slides it into view.
		_power.renderable.rotationX = 90;
		_power.enabled = false;
			
		
		// All four countdown elements start off-screen at x -100 and tilted 10 degrees on X and Y;
		// _onCountdown tweens the tilt back to 0 as each one shows.
		float turnRotation	=	0f;
		float x				=	10f; float y = 10f;
		
		
		//
		// 1
		//
		_1 = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"asset",		"Prefabs/UI/XD_countdown/UICountdown1",
				"x",			-100f,
				"rotX",			x,
				"rotY",			y,
				"rotZ",			turnRotation
			))
		);
		
		//
		// 2
		//
		_2 = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"asset",		"Prefabs/UI/XD_countdown/UICountdown2",
				"x",			-100f,
				"rotX",			x,
				"rotY",			y,
				"rotZ",			turnRotation
			))
		);
		
		//
		// 3
		//
		_3 = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"asset",		"Prefabs/UI/XD_countdown/UICountdown3",
				"x",			-100f,
				"rotX",			x,
				"rotY",			y,
				"rotZ",			turnRotation
			))
		);
		
		//
		// go!
		//
		_go = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"asset",		"Prefabs/UI/XD_countdown/UICountdownGo",
				"x",			-100f,
				"rotX",			x,
				"rotY",			y,
				"rotZ",			turnRotation
			))
		);
		
		
		//
		// progress meter
		//
		_progressMeter = addElement(
			new Element(WMUtils.dictionaryFromStringsandValues(
				"asset",		"Prefabs/UI/race_progress/UIMeterBar",
				"x",			-4.2f,
				"y",			ConstantsApp.VIEW_H
			))
		);
		
		//
		// add finish flag
		//
		_progressMeter.addElement(
			new SpriteElement(WMUtils.dictionaryFromStringsandValues(
				"asset",	"Prefabs/UI/sprites/misc/Sprite",
				"sprite",	"Flag",
				"x",		7.8f,
				"y",		-0.55f,
				"z",		-0.25f,
				"scale",	0.2f
				
			))
		);
		
		// Edge-on until _openScreen tweens rotationX to 0.
		_progressMeter.renderable.rotationX = 90;
		
		
		//
		// make the arrows
		//
		_carPosArray = (float[])RalnoTec.instance.getObject("object_car_pos_array");
		
		// One start value and one arrow per entry in the car position array, indexed the same way.
		_carStartArray	=	new float[_carPosArray.Length];
		_progressArrows	=	new Element[_carPosArray.Length];
		
		
		for (int i = 0; i < _carPosArray.Length; i++)
		{
			// Index 0 is the player, who gets the "You" arrow with their character head from
			// "string_pref_char". Every other index gets an AI arrow.
			if (i == 0)
			{
				
			
				_progressArrows[i] = addElement(
					new Element(WMUtils.dictionaryFromStringsandValues(
						"asset",		"Prefabs/UI/race_progress/UIMeterArrowYou",
						"x",			-4.2f,
						"y",			ConstantsApp.VIEW_H - 0.5f,
						"z",			-0.1f
					))
				);
				
				SpriteElement	head = _progressArrows[i].addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"asset",	"Prefabs/UI/sprites/hud/UIMeterCharIcon",
						"sprite",	"id_character_agent_p",
						"y",		-1f
						
					))
				) as SpriteElement;
				
				head.setSprite(DataCloud.instance.getString("string_pref_char"));
				
			}
			else
			{
				_progressArrows[i] = addElement(
					new Element(WMUtils.dictionaryFromStringsandValues(
						"asset",		"Prefabs/UI/race_progress/UIMeterArrowAI",
						"x",			-4.2f,
						"y",			ConstantsApp.VIEW_H - 0.5f,
						"z",			0.1f
					))
				);
			}
			
			
			_progressArrows[i].renderable.rotationX = 90;
			
			// Records the start value, so every arrow begins at x -4.2 in update.
			_carStartArray[i] = _carPosArray[i];
		}
		
		_finishZ = RalnoTec.instance.getFloat("float_finish_z");
		
		
		if (_raceType == RACE_TYPE.ELIM)
		{
			//
			// get array of elim finishes from world cloud
			//
			Element[] elimFinishes = (Element[])RalnoTec.instance.getObject("object_elim_finishes");
			float finishPos = 0f;
			
			
			for (int i = 0; i < elimFinishes.Length; i++)
			{
				// Maps a finish's z to the meter's x in the same 0 to 7.8 range as the finish
				// flag. For example, z 500 with _finishZ 1000 gives x 3.9.
				finishPos = (elimFinishes[i].pos.z / _finishZ) * 7.8f;
				
				_progressMeter.addElement(
					new SpriteElement(WMUtils.dictionaryFromStringsandValues(
						"asset",	"Prefabs/UI/sprites/misc/Sprite",
						"sprite",	"Flag",
						"x",		finishPos,
						"y",		-0.55f,
						"z",		-0.25f,
						"scale",	0.2f
					))
				);
			}
			
			// The finish list is cleared from RalnoTec once its flags are drawn.
			RalnoTec.instance.setObject("object_elim_finishes", null);
		}
		
		
		// Places the corner elements for the current view size before the screen opens.
		_onViewportResize();
	}
	
	
	protected override void _openScreen ( )
	{
		float dur = 0.6f;
		
		
		//
		// animate in components of the hud
		//
		
		if (_topTray != null)
		{
			_tween.tween(
				_topTray.renderable, dur,
				
				WMTweener.tweenDict(
					"rotationY", 		0
				),
				
				true, "bounceOut", 0.4f,
				"def"
			);
		}


		
		_tween.tween(
			_bottomTray.renderable, dur,
			
			WMTweener.tweenDict(
				"rotationY", 		0
			),
			
			true, "bounceOut", 0.5f,
			"def"
		);
		
		
		
		_tween.tween(
			_turnTray.renderable, dur,
			
			WMTweener.tweenDict(
				"rotationY", 		0
			),
			
			true, "bounceOut", 0.5f,
			"def"
		);
		
		
		_tween.tween(
			_progressMeter.renderable,	dur,
			
			WMTweener.tweenDict(
				"rotationX",	0
			),
			
			true, "bounceOut", 0.5f,
			"def"
		);
		
		
		foreach (Element	p in _progressArrows)
		{
			_tween.tween(
				p.renderable,	dur,
				
				WMTweener.tweenDict(
					"rotationX", 		0
				),
				
				true, "bounceOut", 0.5f,
				"def"
			);
		}
		
		// Calls _onOpenComplete after the same 0.6 s as the tray tweens.
		_tween.timer(dur, 0f).onComplete(_onOpenComplete);
	}
	
	protected override void _onOpenComplete( params object[] pParams )
	{
		// Asks for the gameplay tutorial before the base completes the opening.
		RalnoTec.instance.dispatcher.dispatchEvent(
			WMEvent.EventWithKeysAndObjects("event_do_game_tut")
		);
		
		base._onOpenComplete();
	}
	
	
	
	
	
	// --------------------------------------------------
	// FRAME LOOP
	// --------------------------------------------------
	
	public override void update ( float dt )
	{
		base.update(dt);
		
		//
		// gameplay buttons update
		//

		_testVirtInput();
		
		
		// The enabled flag makes the show or hide tween run once per change of "string_power", not
		// every frame.
		if (!_power.enabled)
		{
			if (RalnoTec.instance.getString("string_power") != WEAPON_TYPE.NONE.ToString())
			{
				_enablePower();
			}
		}
		else
		{
			if (RalnoTec.instance.getString("string_power") == WEAPON_TYPE.NONE.ToString())
			{
				_disablePower();			
			}
		}
		
		
		//
		// update progress meter
		// PROGRESS P = (CP - SP) / (FP - SP)
		// position
		// CP = car pos
		// SP = start pos
		// FP = finish pos
		//
		for (int i = 0; i < _progressArrows.Length; i++)
		{
			// Progress is (current - start) / (finish - start), mapped onto 7.6 units from -4.2.
			// For example, start 0, finish 1000 and current 500 give -4.2 + 0.5 × 7.6 = -0.4.
			_progressArrows[i].pos.x = -4.2f + ((_carPosArray[i] - _carStartArray[i]) / (_finishZ - _carStartArray[i])) * 7.6f;
			
			// -4.2 + 7.6 = 3.4 is the full-progress position, so cars past the finish stay there.
			if (_progressArrows[i].pos.x > 3.4f) { _progressArrows[i].pos.x = 3.4f; } // cap arrow at finish line
		}
	}
	

	
	
	private void	_enablePower	( )
	{
		// Flips the button face-on and slides it from y 1.5 to -1.75.
		_power.enabled = true;
		
		
		_tween.tween(
			_power.renderable, 0.3f,
			
			WMTweener.tweenDict(
				"rotationX",		0
			),
			
			true, "bounceOut", 0,
			"def"
		);
		
		
		_tween.tween(
			_power.pos, 0.15f,
			
			WMTweener.tweenDict(
				"y",		-1.75f
			),
			
			true, "easeIn", 0,
			"def"
		);
	}
	
	private void	_disablePower	( )
	{
		// Reverses _enablePower: it turns back to 90 degrees and returns to its build y of 1.5.
		_power.enabled = false;
		
		
		_tween.tween(
			_power.renderable, 0.15f,
			
			WMTweener.tweenDict(
				"rotationX",		90
			),
			
			true, "easeIn", 0,
			"def"
		);
		
		
		
		_tween.tween(
			_power.pos, 0.15f,
			
			WMTweener.tweenDict(
				"y",		1.5f
			),
			
			true, "easeIn", 0,
			"def"
		);
	}
	
	

	
	
	// --------------------------------------------------
	// VIRTUAL INPUT
	// --------------------------------------------------
	
	
	private void	_testVirtInput	( )
	{
		// These flags decide whether the jump state and the turn state are synced with the input
		// system at the end of this method.
		bool	virtButton		=	false;
		bool	virtRightLeft	=	false;
		
		// A new, unconsumed DOWN touch inside _turnRect becomes the turn touch, but only if no
		// turn touch is held; its position becomes the drag anchor.
		foreach( WMPointer	p in RalnoTec.instance.input.multiTouch.Values)
		{
			if (p.consumed == true) { continue; }
			
			switch(p.phase)
			{
			case INPUT_PHASE.DOWN:
				if (_turnRect.containsWMPoint(p.currentPos))
				{
					if (_turnTouchId == string.Empty)
					{
						_turnTouchId	=	p.id;
						_turnPoint.toPoint(p.currentPos);
					}
				}
				break;
			default: break;
			}
		}
		
		
		// Drag steering is skipped entirely while "bool_use_accel" is set.
		if (_turnTouchId != string.Empty && !DataCloud.instance.getBool("bool_use_accel"))
		{
			//
			// do turn rect test
			//
			if (RalnoTec.instance.input.multiTouch.ContainsKey(_turnTouchId))
			{
				WMPoint currentPos = RalnoTec.instance.input.multiTouch[_turnTouchId].currentPos;
				
				// The axis with the larger difference (anchor minus finger) decides, so a vertical
				// drag also turns. For example, anchor (100,100) and finger (115,104) give differX
				// -15, which is below -10, so right is pressed.
				float differX = _turnPoint.x - currentPos.x;
				float differY = _turnPoint.y - currentPos.y;
				float useDiff;
				
				if (Mathf.Abs(differX) > Mathf.Abs(differY))
				{
					useDiff = differX;
				}
				else
				{
					useDiff = differY;
				}
				
				if (useDiff < -_turnSpread)
				{
					if (!_virtRight)
					{
						_virtRight	= true;
						// Re-anchoring means that if the finger then stops, the next frame's
						// difference is near 0 and the turn is released. A held turn needs the
						// finger to keep moving past the spread.
						_turnPoint.toPoint(currentPos);	// so you can "slide" your finger
					}
				}
				else
				{
					if (_virtRight)
					{
						_virtRight	= false;
					}
				}
				
				if (useDiff > _turnSpread)
				{
					if (!_virtLeft)
					{
						_virtLeft	= true;
						_turnPoint.toPoint(currentPos);	// so you can "slide" your finger
					}
				}
				else
				{
					if (_virtLeft)
					{
						_virtLeft	= false;
					}
				}
			}
			else
			{
				// The turn touch has left the multi-touch set. Both directions are cleared, and
				// because virtRightLeft is still set, any held virtual keys get their up calls.
				_turnTouchId	=	string.Empty;
				
				_virtLeft = false;
				_virtRight	= false;
			}
			
			virtRightLeft = true;
		}
		
		
		if (_jumpTouchId != string.Empty)
		{
			if (RalnoTec.instance.input.multiTouch.ContainsKey(_jumpTouchId))
			{
				// The jump stays pressed for as long as the recorded touch is still in the
				// multi-touch set.
				_virtJump	=	true;
				
			}
			else
			{
				_jumpTouchId	=	string.Empty;
				
				_virtJump = false;
			}
			
			virtButton = true;
		}
		
		
		//
		// send events if we need to
		//
		if (virtButton)
		{
			// A down or up is sent only when the wanted state differs from the input system's
			// current state, so held keys are not repeated each frame.
			if (_virtJump && !RalnoTec.instance.input.getVirtual("virt_space"))
			{
				RalnoTec.instance.input.onVirtualDown("virt_space");
			}
			else if (!_virtJump && RalnoTec.instance.input.getVirtual("virt_space"))
			{
				RalnoTec.instance.input.onVirtualUp("virt_space");
			}
		}
		
		if (virtRightLeft)
		{
			if (_virtLeft && !RalnoTec.instance.input.getVirtual("virt_left"))
			{
				RalnoTec.instance.input.onVirtualDown("virt_left");
			}
			else if (!_virtLeft && RalnoTec.instance.input.getVirtual("virt_left"))
			{
				RalnoTec.instance.input.onVirtualUp("virt_left");
			}
			
			if (_virtRight && !RalnoTec.instance.input.getVirtual("virt_right"))
			{
				RalnoTec.instance.input.onVirtualDown("virt_right");
			}
			else if (!_virtRight && RalnoTec.instance.input.getVirtual("virt_right"))
			{
				RalnoTec.instance.input.onVirtualUp("virt_right");
			}
		}
	}
	
	
	
	
	// --------------------------------------------------
	// EVENTS
	// --------------------------------------------------
	
	protected override void _addEventListeners	( )
	{
		base._addEventListeners();
		
		// Added and removed in the matching base hooks below, using the same handlers.
		RalnoTec.instance.dispatcher.addEventListener("event_countdown",		_onCountdown);
		RalnoTec.instance.dispatcher.addEventListener("event_lap",			_onEventLap);
		RalnoTec.instance.dispatcher.addEventListener("event_do_fade",		_onEventDoFade);
		RalnoTec.instance.dispatcher.addEventListener("event_end_fade",		_onEventEndFade);
		RalnoTec.instance.dispatcher.addEventListener("event_eliminated",	_onElimination);
		RalnoTec.instance.dispatcher.addEventListener("event_reset_meter",	_onResetMeter);
	}
	
	protected override void _removeEventListeners	( )
	{
		base._removeEventListeners();
		
		RalnoTec.instance.dispatcher.removeEventListener("event_countdown",		_onCountdown);
		RalnoTec.instance.dispatcher.removeEventListener("event_lap",			_onEventLap);
		RalnoTec.instance.dispatcher.removeEventListener("event_do_fade",		_onEventDoFade);
		RalnoTec.instance.dispatcher.removeEventListener("event_end_fade",		_onEventEndFade);
		RalnoTec.instance.dispatcher.removeEventListener("event_eliminated",		_onElimination);
		RalnoTec.instance.dispatcher.removeEventListener("event_reset_meter",	_onResetMeter);
	}
	
	
	/// <summary>
	/// Corner positions are recomputed from VIEW_W and VIEW_H on each resize. The pause button is
	/// inset 1.5 units × _buttonScale from its corner.
	/// </summary>
	protected override void _onViewportResize	( )
	{
		//
		// by doing this here we'll make these auto-position on device orientation change
		//
		
		_gameplayMenu.pos.to(
			ConstantsApp.VIEW_W - (1.5f * _buttonScale),
			-ConstantsApp.VIEW_H + (1.5f * _buttonScale),
			0
		);
		
		if (_topTray != null)
		{
			_topTray.pos.to(-ConstantsApp.VIEW_W, -ConstantsApp.VIEW_H, 0f);
		}
		
		_bottomTray.pos.to(ConstantsApp.VIEW_W, ConstantsApp.VIEW_H, 0f);
		_turnTray.pos.to(-ConstantsApp.VIEW_W, ConstantsApp.VIEW_H, 0f);
	}
	
		
	private void		_onCountdown		( WMEvent pEvent )
	{
		//----------------------------------
		//	REMOVE PREVIOUS COUNT DOWN
		//----------------------------------
		
		string	seconds	 	=	string.Empty;
		string	soundString =	string.Empty;
		float	soundPitch	=	1f;
		
		// The previous number is hidden at once, with no tween, before the next one is shown.
		if (_countDown != null) { _hideCountDown(_countDown); }
		
		_countDown	=	null;
		
		// The time is compared as a string; only "0" to "3" pick an element. Any other value
		// leaves _countDown null, so only the beep plays, at pitch 1.
		seconds		=	Convert.ToString(pEvent.data["time"]);
		
		switch(seconds)
		{
		case "0": // go!
			_countDown 		= _go;
			soundString		= "number_go";
			soundPitch		= 1f;
			break;
		case "1":
			_countDown	=	_1;
			soundString = "number_1";
			// Pitch rises with each step: 0.4 at 3, 0.6 at 2, 0.8 at 1 and 1 at go.
			soundPitch	= 0.8f;
			break;
		case "2":
			_countDown	=	_2;
			soundString = "number_2";
			soundPitch	= 0.6f;
			break;
		case "3":
			_countDown	=	_3;
			soundString = "number_3";
			soundPitch	= 0.4f;
			break;
		}
		
		
		//
		// play count down beep
		//
		RalnoTec.instance.sound.playClip("ui_321_go", soundPitch, true, false, false);
		
		
		if (_countDown != null)
		{
			string ease = "easeOut";
			if (_countDown == _go) { ease = "bounceOut"; }
			
			float dur = 0.2f;
			
			// Brings the chosen number from its parked x -100 to the centre, in front at z -1.
			_countDown.pos.to(0, 0, -1f);
			
			// Only X and Y are set to 2.0; _hideCountDown resets all three axes to 1 later.
			_countDown.renderable.scaleX = _countDown.renderable.scaleY = _NUMBER_SCALE_START;
			
			
			WMTweenDef	scaleCount		= _tween.tween(
				_countDown.renderable, dur,
				
				WMTweener.tweenDict(
					"scaleX",			_NUMBER_SCALE_END,
					"scaleY",			_NUMBER_SCALE_END
				),
				
				true, ease, 0,
				"scale"
			);
			
			_tween.tween(
				_countDown.renderable, 0.55f,
				
				WMTweener.tweenDict(
					"rotationX",	0,
					"rotationY",	0,
					"rotationZ",	0
				),
				
				true, ease, 0,
				"rot"
			);
			
			
			
			//
			// below one?  remove
			//
			if (Convert.ToSingle(pEvent.data["time"]) < 1)
			{
				scaleCount.onComplete(_removeCountDown);
			}
			
			WMUtils.DispatchMonoTween(soundString, soundString);
		}
	}
	
	
	
	//
	// INSTANT REMOVE
	//
	private void	_hideCountDown		( params object[] pParams )
	{
		(pParams[0] as Element).pos.to(-100f, 0, 0);
		
		(pParams [0] as Element).renderable.scaleZ = (pParams [0] as Element).renderable.scaleY = (pParams [0] as Element).renderable.scaleX = 1f;
	}
	
	
	//
	// ANIMATED REMOVE
	//
	private void		_removeCountDown	( params object[] pParams )
	{
		// Tweens the field _countDown rather than a parameter, so it acts on whatever element is
		// current when the shrink completes.
		_tween.tween(
			_countDown.pos, 0.2f,
			
			WMTweener.tweenDict(
				"y", 		-ConstantsApp.VIEW_H * 2
			),
			
			true, "easeIn", 0.8f,
			"def"
		);
	}
	
	
	//
	// YOU LAPPED AN OPPONENT
	//
	private void		_onEventLap		( WMEvent pEvent )
	{
	}
	
	
	
	//
	// TOP TRAY EVENTS...
	//
	private void	_onMenuButtonPress	( WMEvent pEvent )
	{
		//--------------------------------------
		// open pause menu
		//--------------------------------------
		_dispatchFlowEvent("flow_open_gameplay_menu");
	}
	
	
	private void		_onEventDoFade		( WMEvent pEvent )
	{
		// Both checks only log and do not return, so the tween below still runs after either
		// message.
		if (_blackFade == null) { Debug.LogError("[ScreenGameplay](_onEventFade) Black sprite is null."); }
		if (!pEvent.data.ContainsKey("onComplete")) { Debug.LogError("[ScreenGameplay](_onEventFade) Event onComplete is null."); }
				
		// The caller's onComplete delegate runs after the screen has faded to black.
		_tween.tween(
			_blackFade.renderable, 0.5f,
			WMTweener.tweenDict(
				"alpha", 1f
			),
			true, "quad", 0,
			"def"
		).onComplete(pEvent.data["onComplete"] as WMTweenDef.TweenCompleteDelegate);
	}
	
	
	private void		_onEventEndFade		( WMEvent pEvent )
	{
		_tween.tween(
			_blackFade.renderable, 0.5f,
			
			WMTweener.tweenDict(
				"alpha", 0f
			),
			
			false, "quad", 0.1f,
			"def"
		);
	}
	
	private void		_onElimination	( WMEvent pEvent )
	{
		// Index 0 is the player's arrow, used when the event has no "index".
		int	index = 0;
		
		if (pEvent.data.ContainsKey("index"))
		{
			// The arrow spins 1080 degrees (three turns) while shrinking to 0.01; _onResetMeter
			// restores its rotation and scale.
			index = (int)pEvent.data["index"];
		}
		
		
		//
		// animate the elimination of the marker on the progress meter
		//
		_tween.tween(
			_progressArrows[index].renderable, 0.5f,
			
			WMTweener.tweenDict(
				"rotationY",	1080f,
				"scaleX",		0.01f,
				"scaleY",		0.01f,
				"scaleZ",		0.01f
			),
			
			true, "quad", 0,
			"arrowOut"
		);
		
		
		//
		// animate the [_carElimNotice]
		//
		if (index > 0 && RalnoTec.instance.getInt("int_cars") > 1)
		{
			string	str	=	string.Empty;
			
			if (pEvent.data.ContainsKey("character"))
			{
				str = (string)pEvent.data["character"];
			}
			
			 
			// Shows the character name, or just "Eliminated" when the event has no "character".
			_carElimNotice.setText(str + "\nEliminated");
			
			// Pops the notice to 0.5 scale; the second tween brings it back to 0, hiding it again.
			_tween.tween(
				_carElimNotice.renderable, 0.2f,
				
				WMTweener.tweenDict(
					"scaleX",	0.5f,
					"scaleY",	0.5f
				),
				
				true,	"quad", 0,
				"def"
			);
			
			_tween.tween(
				_carElimNotice.renderable, 0.2f,
				
				WMTweener.tweenDict(
					"scaleX",	0f,
					"scaleY",	0f
				),
				
				false,	"quad", 1f,
				"def"
			);
		}
	}
	
	
	private void		_onResetMeter	( WMEvent pEvent )
	{
		for (int i = 0; i < _progressArrows.Length; i++)
		{
			// Undoes _onElimination's shrink and spin on every arrow.
			_progressArrows[i].renderable.scaleZ = _progressArrows[i].renderable.scaleY = _progressArrows[i].renderable.scaleX = 1f;
			_progressArrows[i].renderable.rotationZ = _progressArrows[i].renderable.rotationY = _progressArrows[i].renderable.rotationX = 0f;
		}
	}
	
	
	
	//
	// input
	//
	
	private void		_onEventInput ( string	pInput, INPUT_PHASE	pPhase, WMPointer	pPointer )
	{
		// Escape opens the pause menu the same way the button does, but only while this screen is
		// on top; the null event is not read by the handler.
		if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
		{
			_onMenuButtonPress(null);
		}
	}
}
