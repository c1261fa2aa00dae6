/*
 * Runs the end-of-race screen: it reads the race results from the shared stores, builds a tray
 * with reward displays and three goal rows, and then plays a results sequence. When a trophy is
 * earned, the sequence is a spinning trophy, then particles, then the tray bouncing in; with no
 * trophy the tray comes up at once. Once the tray has landed, the coin reward is moved into the
 * saved total a few coins each frame. For some race types a card carousel also cycles on a timer.
 * The shared flags `_flagEndInput`, `_flagRotateTrophy`, `_flagDepostCoins` and `_flagInfoTimer`
 * gate what `update` does on each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenEndGame : ScreenBase
{
	// CONSTRUCTOR ////////////////////////////////////

	public ScreenEndGame( Dictionary<string,object> pDict ) :base( pDict )
	{
		// Subscribes to the global input event so Escape can quit; `dispose` removes this same
		// handler, so the input singleton does not keep calling a screen that is gone.
		RalnoTec.instance.input.inputEvent += _onEventInput;

		// The fanfare and coin flags start off and are switched on later by tween callbacks, while
		// the carousel timer starts armed with a full interval.
		_flagEndInput = false;
		_flagRotateTrophy = false;
		_flagDepostCoins = false;

		_flagInfoTimer = true;
		_infoTimer = _infoTime;
	}

	// PUBLIC METHODS /////////////////////////////////
	
	public override void dispose()
	{
		// Unsubscribes before anything else is cleared, so `_onEventInput` cannot run against the
		// references that are nulled below.
		RalnoTec.instance.input.inputEvent -= _onEventInput;

		_tray = null;

		_worldInfoDict = null;
		_cupInfo = null;
		_trackData = null;

		_quitButton = null;
		_leftButton = null;
		_rightButton = null;

		// Killlll
		_confetti1 = null;
		_fireworks1 = null;
		_dust1 = null;
		_end = null;
		_flakes1 = null;

		_endTrophy = null;

		_particlesTrophy = null;
		_particlesConfetti = null;

		_lightburst = null;

		_endInfoArray = null;

		// `base.dispose` runs last, after this class has dropped its own references.
		base.dispose();
	}
	
	// PRIVATE/PROTECTED METHODS //////////////////////

	protected virtual void _getEndInfo()
	{
		// `_cupInfo` is reset to null here, so for a RACE track `_buildScreen` takes the placement
		// layout unless an override of this virtual method sets it.
		_cupInfo = null;

		_trackId = RalnoTec.instance.getString( "string_que_track" );
		_worldId = RalnoTec.instance.getString( "string_que_world" );
		
		_worldInfoDict = RalnoTec.instance.getObject( "object_world_dict" ) as Dictionary<string,WorldDefData>;
		
		// The track is looked up by world id and then by track id; a missing key in either
		// dictionary throws here, before any element is built.
		_trackData = _worldInfoDict[ _worldId ].tracks[ _trackId ];
		_raceType = _trackData.type;

		_fists	= RalnoTec.instance.getInt( "int_fists" );
		_currentLapTime = RalnoTec.instance.getFloat( "float_lap_time" );
		_coinReward = RalnoTec.instance.getInt( "int_coin_reward" );
		_coinTotal = DataCloud.instance.getInt( "int_total_coins" );

		_placement = RalnoTec.instance.getInt( "int_placement" );
		_coins = RalnoTec.instance.getInt( "int_coins" );
		_boosts = RalnoTec.instance.getInt( "int_boosts_hit" );
		_deaths = RalnoTec.instance.getInt( "int_deaths" );
		_laps = RalnoTec.instance.getInt( "int_laps" );

		// Cups
		_points = RalnoTec.instance.getInt( "int_cup_points" );
	}

	protected override void _buildScreen( Dictionary<string,object> pDict )
	{
		// Must run first, because `_fists`, `_raceType`, `_trackData` and `_cupInfo` below all
		// come from this call.
		_getEndInfo();

		// The tray parents the buttons, coin displays and info rows, so scaling and bouncing the
		// tray moves all of them together.
		_tray = addElement( new Element( WMUtils.dictionaryFromStringsandValues(new object[]{"id","tray", "x",4f}) ) );

		// QUIT button
		_quitButton = _tray.addElement( new ButtonBase( _tween, WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/XD_buttons/UIButtonSmallGR", "x",3.4f, "y",_buttonY, "z",-1f}) ) )  as ButtonBase;
		_quitButton.dispatcher.addEventListener( ButtonBase.CLICK, _onButtonQuitClick );
		_quitButton.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/sprites/functions/Sprite", "sprite","X", "z",-0.5f}) ) );
		_quitButton.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/sprites/misc/Sprite", "sprite","ButtonBG", "z",-0.25f, "rotZ",315f, "order",-1}) ) );
		_quitButton.setScale( 0.8f,0.8f,0.8f );

		// Trophy Stuff
		string endTrophyStr = string.Empty;

		// Fist count picks the trophy tier; any value other than 1, 2 or 3 leaves the name empty.
		switch( _fists )
		{
		case 3:		endTrophyStr = "TrophyGold";		break;

		case 2:		endTrophyStr = "TrophySilver";		break;

		case 1:		endTrophyStr = "TrophyBronze";		break;
		}

		// RACE tracks use a separate "Place" variant of the prefab, so 3 fists on a RACE track
		// loads "TrophyGoldPlace".
		if( _fists > 0 && _raceType == RACE_TYPE.RACE ) endTrophyStr += "Place";

		// The trophy and the lightburst are created only together, which is why `update` may touch
		// `_lightburst` after checking only `_endTrophy`. Both start at scale 0 so the fanfare can
		// grow them.
		if( endTrophyStr != string.Empty )
		{
			_endTrophy = addElement( new Element( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/trophy/"+endTrophyStr, "z",-1f, "scale",0f}) ) );
			_lightburst = addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Lightburst", "asset","Prefabs/UI/sprites/end/Sprite", "sprite","Lightburst", "x",-6.25f, "y",-3f, "z",-0.5f, "scale",0f}) ) );
		}

		_tray.addElement( new DisplayCoinReward( WMUtils.dictionaryFromStringsandValues(new object[]{"x",2.7f, "y",0.077f, "z",-0.3f, "scale",0.45}), _tween ) );
		_tray.addElement( new DisplayCoinTotal( WMUtils.dictionaryFromStringsandValues(new object[]{"x",2.7f, "y",1.727f, "z",-0.3f, "scale",0.45}), _tween ) );

		// Info
		float y1 = -0.153f;	// 0
		float y2 = 1.477f;	// 1
		float y3 = 3.137f;	// 2

		string img = string.Empty;
		string type = string.Empty;
		TextElement value = null;

		switch( _raceType )
		{
		case RACE_TYPE.ELIM:
		case RACE_TYPE.BOOST:
		case RACE_TYPE.COIN_COLLECT:
		case RACE_TYPE.MISSILE:
			// The inner switch picks the label and icon for the four goal-based types. Only BOOST,
			// COIN_COLLECT and MISSILE get arrow buttons; ELIM does not.
			switch ( _raceType )
			{
			case RACE_TYPE.BOOST:
				type = "boosts";
				img = "Boost1";
				_setUpArrowButtons();
				break;

			case RACE_TYPE.COIN_COLLECT:
				type = "coins";
				img = "Coin1";
				_setUpArrowButtons();
				break;

			case RACE_TYPE.ELIM:
				type = "laps";
				img = "Elimination";
				break;

			case RACE_TYPE.MISSILE:
				type = "hits";
				img = "Missile1";
				_setUpArrowButtons();
				break;
			}

			// Each row shows a required count from `fistsReq[i]` in large text, with the unit
			// label just below it in smaller text. The top row holds index 0 and the bottom row
			// index 2, so `fistsReq` needs at least three entries.
			value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",_trackData.fistsReq[0].ToString(), "x",-1.75f, "y",-0.4f, "z",-0.35f, "scale",0.45f}) );
			_tray.addElement( value );

			value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",type, "x",-1.75f, "y", 0.097f, "z",-0.35f, "scale",0.3f}) );
			_tray.addElement( value );

			value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",_trackData.fistsReq[1].ToString(), "x",-1.75f, "y", 1.227f, "z",-0.35f, "scale",0.45f}) );
			_tray.addElement( value );

			value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",type, "x",-1.75f, "y", 1.756f, "z",-0.35f, "scale",0.3f}) );
			_tray.addElement( value );

			value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",_trackData.fistsReq[2].ToString(), "x",-1.75f, "y", 2.881f, "z",-0.35f, "scale",0.45f}) );
			_tray.addElement( value );

			value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",type, "x",-1.75f, "y", 3.406f, "z",-0.35f, "scale",0.3f}) );
			_tray.addElement( value );
			break;

		case RACE_TYPE.RACE:
			// With cup info, the rows show the bronze, silver and gold cup point goals instead of
			// track requirements, and `img` stays empty.
			if( _cupInfo != null )
			{
				type = "points";

				value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",ConstantsGameplay.getBronzeCupGoal().ToString(), "x",-1.75f, "y",-0.4f, "z",-0.35f, "scale",0.45f}) );
				_tray.addElement( value );

				value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",type, "x",-1.75f, "y", 0.097f, "z",-0.35f, "scale",0.3f}) );
				_tray.addElement( value );

				value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",ConstantsGameplay.getSilverCupGoal().ToString(), "x",-1.75f, "y", 1.227f, "z",-0.35f, "scale",0.45f}) );
				_tray.addElement( value );

				value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",type, "x",-1.75f, "y", 1.756f, "z",-0.35f, "scale",0.3f}) );
				_tray.addElement( value );

				value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",ConstantsGameplay.getGoldCupGoal().ToString(), "x",-1.75f, "y", 2.881f, "z",-0.35f, "scale",0.45f}) );
				_tray.addElement( value );

				value = new TextElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/fonts/XDBlue_BigMacca", "text",type, "x",-1.75f, "y", 3.406f, "z",-0.35f, "scale",0.3f}) );
				_tray.addElement( value );

				const float FLAG_X = -3.78f;
				const float TROPHY_X = -3.58f;

				SpriteElement sprite = null;

				sprite = new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Flag", "asset","Prefabs/UI/sprites/misc/Sprite", "sprite","Flag", "x",FLAG_X, "y",y1, "scaleX",0.25f, "scaleY",0.25f}) );
				// Flags use sorting order 1 and cups order 2, so each cup draws over its flag;
				// each cup also sits 0.15 below its row.
				sprite.setSortingOrder( 1 );
				_tray.addElement( sprite );

				sprite = new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Cup", "asset","Prefabs/UI/sprites/edit_racer/Sprite", "sprite","TrophyBronze", "x",TROPHY_X, "y",y1-0.15f}) );
				sprite.setSortingOrder( 2 );
				_tray.addElement( sprite );

				sprite = new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Flag", "asset","Prefabs/UI/sprites/misc/Sprite", "sprite","Flag", "x",FLAG_X, "y",y2, "scaleX",0.25f, "scaleY",0.25f}) );
				sprite.setSortingOrder( 1 );
				_tray.addElement( sprite );

				sprite = new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Cup", "asset","Prefabs/UI/sprites/edit_racer/Sprite", "sprite","TrophySilver", "x",TROPHY_X, "y",y2-0.15f}) );
				sprite.setSortingOrder( 2 );
				_tray.addElement( sprite );

				sprite = new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Flag", "asset","Prefabs/UI/sprites/misc/Sprite", "sprite","Flag", "x",FLAG_X, "y",y3, "scaleX",0.25f, "scaleY",0.25f}) );
				sprite.setSortingOrder( 1 );
				_tray.addElement( sprite );

				sprite = new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","Cup", "asset","Prefabs/UI/sprites/edit_racer/Sprite", "sprite","TrophyGold", "x",TROPHY_X, "y",y3-0.15f}) );
				sprite.setSortingOrder( 2 );
				_tray.addElement( sprite );
			}
			else
			{
				img = "Race";

				// Without cup info, the rows on a RACE track show 3rd, 2nd and 1st place markers
				// in the same top-to-bottom order as the other types' requirements.
				_tray.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","TrophyPlacement", "asset","Prefabs/UI/sprites/hud/SpritePlacement", "sprite","3rd", "x",-2f, "y",-0.243f, "z",-0.35f, "scale",0.56f}) ) );
				_tray.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","TrophyPlacement", "asset","Prefabs/UI/sprites/hud/SpritePlacement", "sprite","2nd", "x",-2f, "y",1.457f, "z",-0.35f, "scale",0.56f}) ) );
				_tray.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"id","TrophyPlacement", "asset","Prefabs/UI/sprites/hud/SpritePlacement", "sprite","1st", "x",-2f, "y",3.157f, "z",-0.35f, "scale",0.56f}) ) );
			}
			break;
		}

		// This adds the race-type icon beside each of the three rows; it is skipped when cup flags
		// and cups were already placed.
		if( _cupInfo == null )
		{
			_tray.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/sprites/edit_racer/Sprite", "sprite",img, "x",-3.68f, "y",y1, "z",-0.25f, "scale",0.48f, "order",1}) ) );
			_tray.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/sprites/edit_racer/Sprite", "sprite",img, "x",-3.68f, "y",y2, "z",-0.25f, "scale",0.48f, "order",1}) ) );
			_tray.addElement( new SpriteElement( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/sprites/edit_racer/Sprite", "sprite",img, "x",-3.68f, "y",y3, "z",-0.25f, "scale",0.48f, "order",1}) ) );
		}
	}

	// Construct Display Objects
	protected virtual void _constructDisplay()
	{
		// Both particle prefabs are added as screen elements, and the wanted systems are then
		// found among their children by exact name. A child named otherwise leaves its field null.
		_particlesTrophy = addElement( new Element( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/end/EndParticles"}) ) );
		_particlesConfetti = addElement( new Element( WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/Effects/ParticleConfetti"}) ) );

		ParticleSystem[] psTrophys = _particlesTrophy.root.GetComponentsInChildren<ParticleSystem>();

		foreach( ParticleSystem psT in psTrophys )
		{
			// Effects
			switch( psT.name )
			{
			case "particle_fireworks_1":		_fireworks1 = psT;		break;
			
			case "particle_dust_1":				_dust1 = psT;			break;
			
			case "particle_end":				_end = psT;				break;
			
			case "particle_flakes_1":			_flakes1 = psT;			break;
			}
		}

		ParticleSystem[] psConfettis = _particlesConfetti.root.GetComponentsInChildren<ParticleSystem>();

		foreach( ParticleSystem psC in psConfettis )
		{
			// Effects
			switch( psC.name )
			{
			case "particle_confetti_1":			_confetti1 = psC;		break;
			}
		}
	}

	// Transitions
	protected override void _openScreen()
	{
		// Turns on button raycasting while the screen is up; `_closeScreen` turns it off again.
		ConstantsApp.DO_BUTTON_RAYCAST = true;

		// Tray
		_tray.renderable.scaleX = _tray.renderable.scaleY = 0;

		_onOpenComplete();
	}
	
	protected override void _onOpenComplete( params object[] pParams )
	{
		// Starts the results sequence before the base marks the screen open.
		_doEndFanfare();

		base._onOpenComplete();
	}
	
	protected override void _closeScreen()
	{
		ConstantsApp.DO_BUTTON_RAYCAST = false;

		// Only the trophy and the tray are bounced out; when the tray tween ends, the close
		// completes.
		if( _endTrophy != null )
		{
			WMTweenUtils.easeBounceOut( _endTrophy, _tween, false, 0 );
		}

		WMTweenUtils.easeBounceOut( _tray , _tween, false, 0 ).onComplete( _onCloseComplete );
	}

	public override void update( float dt )
	{
		// While paused, this returns before `base.update`, so nothing on the screen advances.
		if( Main.isPaused == true ) return;

		_testInput();

		// Spins the trophy at 30 degrees per second and the lightburst at 10. The trophy particles
		// follow the trophy, so they stay on it while it is tweened into the corner.
		if( _flagRotateTrophy == true && _endTrophy != null )
		{
			// Trophy
			_endTrophy.renderable.rotationY += 30 * dt;
			_lightburst.renderable.rotationZ += 10 * dt;

			_particlesTrophy.pos.x = _endTrophy.pos.x;
			_particlesTrophy.pos.y = _endTrophy.pos.y;
			_particlesTrophy.pos.z = _endTrophy.pos.z;
		}

		if( _flagDepostCoins == true )
		{
			// Waits 0.5 seconds after the tray lands before any coins move. This delay is never
			// reset, so it applies only once.
			if( _coinDepositDelay > 0 )
			{
				_coinDepositDelay -= dt;
			}
			else
			{
				// At 1000 coins per second and dt = 0.016, 16 coins move per frame. For a reward
				// of 40, the frames move 16, then 16, and then the 8 that remain, which also
				// clears the flag. A reward of 0 stops on the first frame, because 0 ≥ 0.
				int deltaFrame = (int)(_coinDepositDelta * dt );

				if( deltaFrame >= _coinReward )
				{
					deltaFrame = _coinReward;

					_flagDepostCoins = false;
				}

				_coinReward = _coinReward - deltaFrame;
				DataCloud.instance.modifyInt( "int_total_coins",  deltaFrame );
			}
		}

		// Auto-advances the carousel every 1.5 seconds for types other than RACE and ELIM, which
		// are the types that got arrow buttons. Any arrow click clears `_flagInfoTimer` and stops
		// it.
		if( _flagInfoTimer == true && _raceType != RACE_TYPE.RACE && _raceType != RACE_TYPE.ELIM )
		{
			_infoTimer -= dt;

			if( _infoTimer <= 0 )
			{
				_tweenInfoToLeft();

				_infoTimer = _infoTime;
			}
		}

		base.update( dt );
	}

	protected override void _addEventListeners()
	{
		base._addEventListeners();;
	}

	protected override void _removeEventListeners()
	{
		base._removeEventListeners();;
	}

	// EVENTS ///////////////////////

	// QUIT BUTTON
	protected void _onButtonQuitClick( WMEvent pEvent )
	{
		// Clicks that arrive while the screen is opening or closing are ignored.
		if( _state != SCREEN_STATE.OPEN ) return;

		// Quitting before or during the count deposits the whole remaining reward at once, so the
		// player's total ends up the same whether or not the count finished; the count that the
		// tray's landing may still start then has nothing left to add.
		if( _coinReward > 0 )
		{
			_flagDepostCoins = false;
			DataCloud.instance.modifyInt( "int_total_coins", _coinReward );
			_coinReward = 0;
		}

		// Quitting does not close the screen here; it asks the flow to open a confirmation.
		_dispatchFlowEvent( "flow_open_confirm" );
	}

	// Scroll button -
	protected void _onButtonInfoLeftClick( WMEvent pEvent )
	{
		if( _state != SCREEN_STATE.OPEN ) return;

		_tweenInfoToRight();

		// Manual scrolling turns off the automatic carousel for the rest of this screen.
		_flagInfoTimer = false;
	}

	private void _tweenInfoToRight()
	{
		// The current card slides to the right edge and shrinks to 0.1. The previous card is then
		// placed at the left edge and slides to the centre at full size.
		_tween.tween( _endInfoArray[ _infoIndex ].pos, 0.2f, WMTweener.tweenDict(new object[]{"x",_infoXRight}), true, "quad",0,"x" );
		_tween.tween( _endInfoArray[ _infoIndex ].renderable, 0.2f, WMTweener.tweenDict(new object[]{"scaleX",0.1f, "scaleY",0.1f, "scaleZ",0.1f}), true, "quad",0,"scale" );

		// Must be followed by the limit check before indexing, or index -1 would be read.
		_infoIndex--;
		_checkLeftButtonLimit();

		_endInfoArray[ _infoIndex ].pos.x = _infoXLeft;
		_tween.tween( _endInfoArray[ _infoIndex ].pos, 0.2f, WMTweener.tweenDict(new object[]{"x",_infoXCenter}), true, "quad",0,"x" );
		_tween.tween( _endInfoArray[ _infoIndex ].renderable, 0.2f, WMTweener.tweenDict(new object[]{"scaleX",1f, "scaleY",1f, "scaleZ",1f}), true, "quad",0,"scale" );
	}

	private void _checkLeftButtonLimit()
	{
		// Wraps below 0 to the last card, so with 3 cards the index goes 0 → 2.
		if( _infoIndex < 0 ) _infoIndex = _endInfoArray.Length -1;
	}

	// Scroll button +
	protected void _onButtonInfoRightClick( WMEvent pEvent )
	{
		if( _state != SCREEN_STATE.OPEN ) return;
		
		_tweenInfoToLeft();

		_flagInfoTimer = false;
	}
	
	private void _tweenInfoToLeft()
	{
		// This mirrors `_tweenInfoToRight`: the current card leaves to the left, and the next card
		// enters from the right.
		_tween.tween( _endInfoArray[ _infoIndex ].pos, 0.2f, WMTweener.tweenDict(new object[]{"x",_infoXLeft}), true, "quad",0,"x" );
		_tween.tween( _endInfoArray[ _infoIndex ].renderable, 0.2f, WMTweener.tweenDict(new object[]{"scaleX",0.1f, "scaleY",0.1f, "scaleZ",0.1f}), true, "quad",0,"scale" );
		
		_infoIndex++;
		_checkRightButtonLimit();
		
		_endInfoArray[ _infoIndex ].pos.x = _infoXRight;
		_tween.tween( _endInfoArray[ _infoIndex ].pos, 0.2f, WMTweener.tweenDict(new object[]{"x",_infoXCenter}), true, "quad",0,"x" );
		_tween.tween( _endInfoArray[ _infoIndex ].renderable, 0.2f, WMTweener.tweenDict(new object[]{"scaleX",1f, "scaleY",1f, "scaleZ",1f}), true, "quad",0,"scale" );
	}
	
	private void _checkRightButtonLimit()
	{
		// Wraps past the end back to 0, so with 3 cards index 2 advances to 0.
		if( _infoIndex > _endInfoArray.Length -1 ) _infoIndex = 0;
	}

	// PROCEEDURE ///////////////////
	// -- Trophy
	private void _doEndFanfare()
	{
		// With a trophy, it grows to 1.5 while spinning three full turns in 0.4 seconds, and then
		// the particles start. Without one, the lose clip plays and the tray comes up straight
		// away.
		if( _endTrophy != null)
		{
			RalnoTec.instance.sound.playClip( "game_win", 1, true, false, false );
			RalnoTec.instance.sound.playClip( "ui_trophy_explosion", 0.6f, true, false, false );

			_tween.tween( _endTrophy.renderable , 0.4f, WMTweener.tweenDict(new object[]{ "scaleX",1.5f,"scaleY",1.5f,"scaleZ",1.5f, "rotationY",1080f }), true, "quad",0,"def" ).onComplete( _doEndParticles, 0f, 0f );

		}
		else
		{
			RalnoTec.instance.sound.playClip( "game_lose", 0.4f, true, false, false );
			_onBringUpEndScreen();
		}
	}

	/// <summary>
	/// The tray bounces in, and the coin deposit in `update` is enabled only once that bounce ends.
	/// </summary>
	protected void _onBringUpEndScreen( params object[] pParms )
	{
		WMTweenUtils.easeBounceIn( _tray, _tween, true, 0 ).onComplete( _readyToDepositCoins );
	}

	protected void _readyToDepositCoins( params object[] pParams )
	{
		_flagDepostCoins = true;
	}

	private void _readyForEndInput( params object[] pParams )
	{
		_flagEndInput = true;
	}

	private void _tweenOutEndFanfare( params object[] pParams )
	{
		// The flag makes this run once, although it can be reached from both the 1-second timer
		// and a pointer press in `_testInput`. Clearing it first blocks the second caller.
		if( _flagEndInput == true )
		{
			_flagEndInput = false;

			_dust1.Play();

			if( _endTrophy != null )
			{
				// Trophy
				_tween.tween( _endTrophy.renderable , 0.2f, WMTweener.tweenDict(new object[]{ "scaleX",0.8f,"scaleY",0.8f,"scaleZ",0.8f, "rotationZ",25f}), true, "quad",0,"def" );
				// The trophy shrinks to 0.8, tilts and moves to (-6.25, -3), which is where the
				// lightburst was created, while the lightburst grows from 0 to full size behind
				// it.
				_tween.tween( _endTrophy.pos , 0.2f, WMTweener.tweenDict(new object[]{ "x",-6.25f,"y",-3f,"z",-3f}), true, "quad",0,"def" );

				_tween.tween( _lightburst.renderable , 0.2f, WMTweener.tweenDict(new object[]{"scaleX",1f, "scaleY",1f, "scaleZ",1f}), true, "quad",0,"def" );

				// Confetti plays only for the top tier, 3 fists.
				if( _fists >= 3 )
				{
					_doConfettiParticles();
				}
			}

			// End
			_onBringUpEndScreen();
		}
	}

	protected void _doConfettiParticles( params object[] pParams )
	{
		_particlesConfetti.pos.x = 0;
		// The confetti emitter is placed just below the bottom of the view before it plays.
		_particlesConfetti.pos.y = -ConstantsApp.VIEW_H - 5;
		_particlesConfetti.pos.z = 2;
		_particlesConfetti.render();
		_confetti1.Play();
	}

	protected void _doEndParticles( params object[] pParams )
	{
		// Runs when the trophy's grow-and-spin tween ends; this also enables trophy rotation and
		// tap-to-skip.
		WMTweenUtils.jiggleRotation( _endTrophy, _tween, 0.5f, 0.1f, 0 );

		_particlesTrophy.pos.x = _endTrophy.pos.x;
		_particlesTrophy.pos.y = _endTrophy.pos.y;
		_particlesTrophy.pos.z = _endTrophy.pos.z;
		_particlesTrophy.render();

		_end.Play();
		_fireworks1.Play();

		_flagEndInput = true;
		_flagRotateTrophy = true;

		// Flakes are added for silver and gold, while bronze gets only the end burst and
		// fireworks.
		if( _fists >= 2 )
		{
			_flakes1.Play();
		}

		// If the player does not tap first, the fanfare moves on by itself after 1 second.
		_tween.timer( 1, 0 ).onComplete( _tweenOutEndFanfare );
	}

	// Test Input
	private void _testInput()
	{
		// While the fanfare is skippable, any pointer press moves straight to the tray.
		if( _flagEndInput == true )
		{
			WMPointer pointer = RalnoTec.instance.input.pointer;

			if( pointer.phase == INPUT_PHASE.DOWN )
			{
				_tweenOutEndFanfare();
			}
		}
	}
	
	private void _onEventInput( string pInput, INPUT_PHASE pPhase, WMPointer pPointer )
	{
		// Escape works only when this screen is the topmost one and the key press is fresh, and it
		// goes through the same path as the quit button, so the OPEN check and coin flush still
		// apply.
		if( RalnoTec.instance.input.getInputFresh( "input_escape" ) == true && _isOnTop == true ) _onButtonQuitClick( null );
	}
	
	private void _setUpArrowButtons()
	{
		// The arrows sit at the same x as `_infoXLeft` and `_infoXRight`, the edges that carousel
		// cards slide to and from.
		_leftButton = _tray.addElement( new ButtonBase( _tween, WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/end/EndButtonL", "x",-3.46f, "y",-1.9f, "z",-0.4f}) ) )  as ButtonBase;
		_rightButton = _tray.addElement( new ButtonBase( _tween, WMUtils.dictionaryFromStringsandValues(new object[]{"asset","Prefabs/UI/end/EndButtonR", "x",3.13f, "y",-1.9f, "z",-0.4f}) ) )  as ButtonBase;

		_leftButton.dispatcher.addEventListener( ButtonBase.CLICK, _onButtonInfoLeftClick );
		_rightButton.dispatcher.addEventListener( ButtonBase.CLICK, _onButtonInfoRightClick );
	}

	// VARIABLES //////////////////////////////////////

	// ELEMENTS
	protected Element _tray = null;

	// VARS
	protected int _fists = 0;
	/// <summary>
	/// These results are read in `_getEndInfo`; of this group, `_fists` and `_coinReward` drive the
	/// screen's behaviour.
	/// </summary>
	protected int _placement = 0;
	protected int _coins = 0;
	protected int _boosts = 0;	// Lap // Hit
	protected int _deaths = 0;
	protected int _laps = 0;
	protected float _currentLapTime = 0;
	/// <summary>
	/// This is the reward still to be deposited: `update` and the quit handler count it down to 0
	/// as coins move into the saved total.
	/// </summary>
	protected int _coinReward = 0;
	protected int _coinTotal = 0;
	protected int _points = 0;

	// INFO
	protected float _infoXLeft = -3.46f;
	/// <summary>
	/// These are the carousel card x positions: off to the left, the shown centre, and off to the
	/// right.
	/// </summary>
	protected float _infoXCenter = -0.16f;
	protected float _infoXRight = 3.13f;
	protected float _infoY = -1.8f;

	protected float _buttonY = 3.4f;

	protected string _trackId;
	protected string _worldId;
	/// <summary>
	/// This maps world id to world definition and is taken from the shared object store, so
	/// `_trackData` is a reference into shared data.
	/// </summary>
	protected Dictionary<string,WorldDefData> _worldInfoDict = null;

	protected CupDefData _cupInfo = null;

	protected RACE_TYPE _raceType;
	protected TrackDefData _trackData = null;

	// CONSTANTS
	private float _coinDepositDelay = 0.5f;				// NEW_COIN_DELAY
	/// <summary>
	/// This is the deposit rate in coins per second, scaled by frame time in `update`.
	/// </summary>
	private int _coinDepositDelta = 1000;			// COIN_ADD_RATE

	// PROCEEDURE ///////////////////
	// -- Trophy
	// Particles
	private Element _particlesTrophy = null;			// Oh Particles!
	private Element _particlesConfetti = null;

	private ParticleSystem _confetti1 = null;
	private ParticleSystem _fireworks1 = null;
	private ParticleSystem _dust1 = null;
	private ParticleSystem _end = null;
	private ParticleSystem _flakes1 = null;

	protected bool _flagEndInput;
	protected bool _flagRotateTrophy;
	protected bool _flagDepostCoins;

	private Element _endTrophy = null;
	private Element _lightburst = null;

	/// <summary>
	/// This is the carousel auto-advance interval in seconds, and it is also the value the timer
	/// resets to after each advance.
	/// </summary>
	private float _infoTime = 1.5f;

	// -- Scroller
	protected Element[] _endInfoArray = null;
	/// <summary>
	/// This is the index of the card now centred; the wrap checks keep it within `_endInfoArray`.
	/// </summary>
	protected int _infoIndex = 0;
	private bool _flagInfoTimer = true;

	private float _infoTimer = 0;

	// -- Buttons
	// -- Quit Button
	private ButtonBase _quitButton = null;
	// -- Scrollers
	private ButtonBase _leftButton = null;
	private ButtonBase _rightButton = null;
}
