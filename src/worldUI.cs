/*
 * Runs the garage scene: a tray carrying a platform, the chosen car and the character seated in
 * it, two sprites that follow the chosen world, and a GarageCamera aimed at the tray. The camera's
 * settings are copied into a WMData so the tweener can animate them by key, and update writes them
 * back while a camera tween runs and once after. A screen change tweens the camera to that
 * screen's pose and turns the tray to a rest angle. Pointer drags spin the tray with a decaying
 * velocity, and 3 s after release it turns back. Rotation is allowed only after a car or character
 * change or a toggle event, and every car or character swap disallows it again.
 */
using UnityEngine;

public class WorldUI : World
{
	private GarageCamera 		_camera;
	private WMData				_cameraData;
	private WMData				_timerTarget;
	private Vector3				_cameraShake;
	private Element				_displayTray;
	private Element				_carDisplay;
	private Element				_characterDisplay;
	private SpriteElement		_worldDisplay;
	private SpriteElement		_xdDisplay;
	private Transform			_playerSeat;

	/// <summary>
	/// Gates both drag input and the turn back to the rest angle; _clearRotation resets it.
	/// </summary>
	private bool				_flagAllowRotation	= false;
	private bool				_flagApplyVelocity	= false;
	private bool				_flagDrag			= false;
	private float				_dragVelocity;
	private float				_dragDt;
	/// <summary>
	/// Fraction of the spin velocity removed per second of frame time.
	/// </summary>
	private float 				_dragMultiplier = 5;
	private float				_displayRotation;
	 
	/// <summary>
	/// Seconds after a release before the tray turns back.
	/// </summary>
	private float 				_idleRotationTime = 3;
	
	public WorldUI()
	{
		GameObject cameraObj	= (GameObject)RalnoTec.instance.getObject("object_main_camera");
		_camera					= cameraObj.GetComponent<GarageCamera>();
		// The camera clears only depth, so whatever is already in the colour buffer stays behind
		// the scene.
		cameraObj.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
		ParticleSystem cameraPS = cameraObj.transform.GetComponentInChildren<ParticleSystem>();
		cameraPS.enableEmission = false;
		// The camera's current values become the start values for the first tween.
		_cameraData				 = new WMData();
		_cameraData.setFloat("cameraX", _camera.targetToCamera.x);
		_cameraData.setFloat("cameraY", _camera.targetToCamera.y);
		_cameraData.setFloat("cameraZ", _camera.targetToCamera.z);
		_cameraData.setFloat("distance", _camera.cameraDistance);
		_cameraData.setFloat("offsetX", _camera.targetOffset.x);
		_cameraData.setFloat("offsetY", _camera.targetOffset.y);
		_cameraData.setFloat("offsetZ", _camera.targetOffset.z);
				
		// Tweened with no properties, so its tween acts as a named delay.
		_timerTarget			= new WMData();
		
		_buildDisplay();
	}
	
	public override void dispose ()
	{
		// Removes the input handler that _buildDisplay added.
		RalnoTec.instance.input.inputEvent 	-= _onEventInput;
		
		_timerTarget.dispose();
		_timerTarget			= null;
		
		_cameraData.dispose();
		_cameraData				= null;
		
		_camera					= null;
		
		_displayTray			= null;
		_carDisplay				= null;
		_characterDisplay		= null;
		
		_playerSeat				= null;
		
		base.dispose ();
	}
	
	public override void update (float dt)
	{
		// While paused nothing advances: no tweens, no camera update, no spin decay.
		if (Main.isPaused)
		{
			return;
		}
		
		World.tween.update(dt);

		_elementManager.update(dt);
		_camera.timedUpdate (dt);
		
		// The condition amounts to tweening or a pending last update; the extra pass copies the
		// tween's final values once, then the flag is cleared.
		if (_flagCameraTweening || (!_flagCameraTweening && _flagDoLastUpdate))
		{
			_camera.targetToCamera.x	= _cameraData.getFloat("cameraX");
			_camera.targetToCamera.y	= _cameraData.getFloat("cameraY");
			_camera.targetToCamera.z	= _cameraData.getFloat("cameraZ");
			_camera.cameraDistance		= _cameraData.getFloat("distance");
			_camera.targetOffset.x		= _cameraData.getFloat("offsetX");
			_camera.targetOffset.y		= _cameraData.getFloat("offsetY");
			_camera.targetOffset.z		= _cameraData.getFloat("offsetZ");
		
			if (!_flagCameraTweening)
			{
				_flagDoLastUpdate		= false;
			}
		}
		
		if (_flagDrag)
		{
			// The frame time is kept while dragging so a MOVE can turn pointer distance into
			// speed.
			_dragDt				= dt;	
		}
		
		if (_flagApplyVelocity)
		{
			// Velocity is subtracted, so a positive velocity lowers rotationY.
			_displayTray.renderable.rotationY		-= _dragVelocity * dt; 
			
			if (_dragVelocity > 0)
			{
				// Each frame removes velocity × 5 × dt: 125 at dt 0.016 loses 10 and becomes 115.
				// If dt exceeds 0.2 the step would cross zero, and the clamp stops it at 0.
				_dragVelocity					-= _dragVelocity * _dragMultiplier * dt;
				if (_dragVelocity < 0)
				{
					_dragVelocity = 0;	
				}
			}
			else if (_dragVelocity < 0)
			{
				_dragVelocity					-= _dragVelocity * _dragMultiplier * dt;
				if (_dragVelocity > 0)
				{
					_dragVelocity = 0;	
				}
			}
			else if (_dragVelocity == 0 && !_flagDrag)
			{
				// Spinning stops being applied only once velocity is exactly zero and no drag is
				// held.
				_flagApplyVelocity				= false;
			}
		}
	}
	
	protected override void _addEventListeners ()
	{
		RalnoTec.instance.dispatcher.addEventListener("event_character_change", _onCharacterChange);
		RalnoTec.instance.dispatcher.addEventListener("event_car_change", _onCarChange);
		RalnoTec.instance.dispatcher.addEventListener("event_world_screen_change", _onWorldChange);
		RalnoTec.instance.dispatcher.addEventListener("event_ui_screen_change", _onUIScreenChange);
		RalnoTec.instance.dispatcher.addEventListener("event_toggle_display_rot", _onToggleDisplayRot);
	}
	
	protected override void _removeEventListeners ()
	{
		RalnoTec.instance.dispatcher.removeEventListener("event_character_change", _onCharacterChange);
		RalnoTec.instance.dispatcher.removeEventListener("event_car_change", _onCarChange);
		RalnoTec.instance.dispatcher.removeEventListener("event_world_screen_change", _onWorldChange);
		RalnoTec.instance.dispatcher.removeEventListener("event_ui_screen_change", _onUIScreenChange);
		RalnoTec.instance.dispatcher.removeEventListener("event_toggle_display_rot", _onToggleDisplayRot);
	}
	
	private void _onCharacterChange(WMEvent pEvent)
	{
		// Rotation is re-enabled after the swap because _changeCharacterDisplay turns it off.
		_changeCharacterDisplay(pEvent.data["characterId"].ToString());
		_flagAllowRotation		= true;
	}
	
	private void _onCarChange(WMEvent pEvent)
	{
		_changeCarDisplay(pEvent.data["carId"].ToString());
		_flagAllowRotation		= true;
	}
	
	private void _onWorldChange(WMEvent pEvent)
	{
		_changeWorldDisplay(pEvent.data["worldId"].ToString());
	}
	
	private void _onUIScreenChange (WMEvent pEvent)
	{
		// Each screen sets a rest angle and tweens all seven camera values over 0.6 s with quad
		// easing, then turns the tray. The world screen uses 240 and places the camera high and
		// far back (offsetZ -50); the other screens use 285. Unknown ids do nothing.
		switch (pEvent.data["id"].ToString())
		{
			case "screen_edit_racer":
				_flagCameraTweening		= true;
				_displayRotation		= 285;
				World.tween.tween(_cameraData, 0.6f, WMTweener.tweenDict("distance", 4.3f,
																		 "cameraX", 0.55f, 
				                                                         "cameraY", 0.45f, 
				                                                         "cameraZ", -0.9f, 
				                                                         "offsetX", 0.6f, 
				                                                         "offsetY", 0.95f, 
				                                                         "offsetZ", -0.5f), 
				                  true, "quad", 0, "def").onComplete(_cameraTweenComplete);
				_rotateDisplay();
			break;
			case "screen_select_car":
				_flagCameraTweening		= true;
				_displayRotation		= 285;
				World.tween.tween(_cameraData, 0.6f, WMTweener.tweenDict("distance", 4f,
																		 "cameraX", 0.75f, 
				                                                         "cameraY", 0.35f, 
				                                                         "cameraZ", 0.6f, 
				                                                         "offsetX", 0.5f, 
				                                                         "offsetY", 0.8f, 
				                                                         "offsetZ", 1.1f), 
				                  true, "quad", 0, "def").onComplete(_cameraTweenComplete);
				_rotateDisplay();
			break;
			case "screen_select_character":
				_flagCameraTweening		= true;
				_displayRotation		= 285;
				World.tween.tween(_cameraData, 0.6f, WMTweener.tweenDict("distance", 2.7f,
																		 "cameraX", 1.4f, 
				                                                         "cameraY", 1f, 
				                                                         "cameraZ", -1.2f, 
				                                                         "offsetX", 0.9f, 
				                                                         "offsetY", 0.9f, 
				                                                         "offsetZ", -0.5f), 
				                  true, "quad", 0, "def").onComplete(_cameraTweenComplete);
				_rotateDisplay();
			break;
			case "screen_select_perks":
				_flagCameraTweening		= true;
				_displayRotation		= 285;
				World.tween.tween(_cameraData, 0.6f, WMTweener.tweenDict("distance", 4.6f,
																		 "cameraX", 0.9f, 
				                                                         "cameraY", 0.45f, 
				                                                         "cameraZ", -0.9f, 
				                                                         "offsetX", 1.2f, 
				                                                         "offsetY", 1.1f, 
				                                                         "offsetZ", -0.6f), 
				                  true, "quad", 0, "def").onComplete(_cameraTweenComplete);
				_rotateDisplay();
			break;
			case "screen_select_world":
				_flagCameraTweening		= true;
				_displayRotation		= 240;
				World.tween.tween(_cameraData, 0.6f, WMTweener.tweenDict("distance", 5f,
																		 "cameraX", 0f, 
				                                                         "cameraY", 12f, 
				                                                         "cameraZ", -15f, 
				                                                         "offsetX", 0f, 
				                                                         "offsetY", 1.2f, 
				                                                         "offsetZ", -50f), 
				                  true, "quad", 0, "def").onComplete(_cameraTweenComplete);
				_rotateDisplay();
			break;
		}
	}
	
	private void _onToggleDisplayRot(WMEvent pEvent)
	{
		// Convert.ToBoolean accepts a boxed bool or a "true" or "false" string.
		_flagAllowRotation		= System.Convert.ToBoolean(pEvent.data["flag"]);
	}

	private void _onEventInput (string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		// Pointers already consumed elsewhere are ignored, as is all input while rotation is
		// disallowed.
		if (pPointer == null || pPointer.consumed || !_flagAllowRotation)
		{
			return;
		}
		
		switch(pInput)
		{	
			case "input_mouse":
				switch(pPhase)
				{		
					case INPUT_PHASE.DOWN:
							// A new press cancels the snap-back timer of the last release.
							World.tween.stop(_timerTarget, "rotTimer");
							_flagDrag			= true;
							_flagApplyVelocity	= true;
					break;
					case INPUT_PHASE.UP:
						_flagDrag				= false;
						// A 3 s tween with an empty property set on _timerTarget under the id
						// "rotTimer" works as a timer that turns the tray back when it ends.
						World.tween.tween(_timerTarget, _idleRotationTime, WMTweener.tweenDict(), true, string.Empty, 0, "rotTimer").onComplete(_rotateTimerComplete);
					break;
					case INPUT_PHASE.MOVE:
						if (_flagDrag && _dragDt > 0)
						{
							// Horizontal pointer movement is scaled by 0.25 and divided by the
							// frame time, so moving 8 units in a 0.016 s frame gives 125. Until a
							// frame has recorded _dragDt it is zero, and the move is skipped.
							_dragVelocity		= (RalnoTec.instance.input.pointer.deltaPos.x*0.25f)/_dragDt;
						}
					break;
				}
			break;
		}
	}
	
	private void _buildDisplay()
	{
		// The starting angle matches the rest angle of most screens.
		_displayRotation			= 285;
		_displayTray				= _elementManager.addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "displayTray")));
		_displayTray.renderable.rotationY = _displayRotation;
		_displayTray.pos.to(0, 0, 0);
		
		// Both sprites start with a fixed default property and are replaced below by the saved
		// world.
		_worldDisplay				= _elementManager.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/environment/outside/Window",
																						 					 "sprite", ConstantsGameplay.getOutsideSpriteFromProperty(PROPERTY.PHINEAS_AND_FERB)))) as SpriteElement;
																						 
		_xdDisplay					= _elementManager.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/environment/xd/Sprite",
																							 			   "sprite", ConstantsGameplay.getXDSpriteFromProperty(PROPERTY.PHINEAS_AND_FERB),
																							               "x",	-0.09f,
																							               "y", 	-1.5f,
																							               "z",	10.667f,
																							               "scale",0.25f))) as SpriteElement;
		
		
		_displayTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/environment/Platform")));
		
		// The car must come first: _changeCharacterDisplay returns early without a car, and the
		// seat position comes from the car.
		_changeCarDisplay(DataCloud.instance.getString("string_pref_car"));
		_changeCharacterDisplay(DataCloud.instance.getString("string_pref_char"));
		_changeWorldDisplay(DataCloud.instance.getString("string_pref_world"));
		
		// The camera follows the tray root, so the scene revolves around the tray.
		_camera.setTarget(_displayTray.root);
		RalnoTec.instance.input.inputEvent 	+= _onEventInput;
	}
	
	private void _changeCharacterDisplay (string pId)
	{
		// Runs before the early return, so rotation is disallowed even when no car exists yet.
		_clearRotation();
		
		if (_carDisplay == null)
		{
			return;
		}
		PLAYER_TYPE 				playerType		= ConstantsGameplay.xmlStringToPlayerType(pId);
		// The character asset depends on both the player type and the saved car type.
		CAR_TYPE					carType			= ConstantsGameplay.xmlStringToCarType(DataCloud.instance.getString("string_pref_car"));
	
		if (_characterDisplay != null)
		{
			// Passes true here, whereas _changeCarDisplay passes false when it keeps the same
			// character to reattach.
			_carDisplay.removeElement(_characterDisplay, true);		
		}
		_characterDisplay				= _carDisplay.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", ConstantsGameplay.getAssetForPlayer(playerType, carType))));

		if (_playerSeat != null)
		{
			// The seat's local y is applied negated.
			_characterDisplay.pos.to(_playerSeat.localPosition.x, -_playerSeat.localPosition.y, _playerSeat.localPosition.z);
		}
	}
	
	private void _changeCarDisplay (string pId)
	{
		_clearRotation();
	
		CAR_TYPE				carType			= ConstantsGameplay.xmlStringToCarType(pId);
	
		if (_carDisplay != null)
		{
			// The character is detached before the old car is removed, so it can be moved onto the
			// new car.
			if (_characterDisplay != null)
			{
				_carDisplay.removeElement(_characterDisplay, false);
			}
			_displayTray.removeElement(_carDisplay, true);		
		}
		_carDisplay						= _displayTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", ConstantsGameplay.getAssetForCar(carType),
																			                        "x", 0.1f,
																			                        "z", 0.05f)));
		// Find returns null when the car asset has no child named player_seat; the character then
		// keeps its previous position.
		_playerSeat						= _carDisplay.rootTransform.Find("player_seat");							

		if (_characterDisplay != null)
		{
			_carDisplay.addElement(_characterDisplay);
			
			if (_playerSeat != null)
			{
				_characterDisplay.pos.to(_playerSeat.localPosition.x, -_playerSeat.localPosition.y, _playerSeat.localPosition.z);
			}
		}
		
		PLAYER_TYPE 				playerType		= ConstantsGameplay.xmlStringToPlayerType(DataCloud.instance.getString("string_pref_char"));
		
		// Only for these two player types is the character rebuilt for the new car type; for any
		// other type the existing element is carried over unchanged.
		if (playerType == PLAYER_TYPE.PLAYER_EZRA || playerType == PLAYER_TYPE.PLAYER_STORM_TROOPER)
		{
			if (_characterDisplay != null)
			{
				_carDisplay.removeElement(_characterDisplay, true);		
			}
			_characterDisplay				= _carDisplay.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", ConstantsGameplay.getAssetForPlayer(playerType, carType))));
			if (_playerSeat != null)
			{
				_characterDisplay.pos.to(_playerSeat.localPosition.x, -_playerSeat.localPosition.y, _playerSeat.localPosition.z);
			}
		}
	}
	
	private void _changeWorldDisplay (string pId)
	{
		PROPERTY	worldProperty	= ConstantsGameplay.xmlStringToProperty(pId);
		
		// Both sprites are swapped in place, and the tray and camera are left untouched.
		_worldDisplay.setSprite(ConstantsGameplay.getOutsideSpriteFromProperty(worldProperty));
		_xdDisplay.setSprite(ConstantsGameplay.getXDSpriteFromProperty(worldProperty));
	}
	
	private void _rotateTimerComplete (params object[] pParams)
	{
		_rotateDisplay();
	}
	
	private void _rotateDisplay ()
	{
		if (_flagAllowRotation)
		{
			// C#'s % keeps the sign, so -400 becomes -40 and then 320; the tween to 285 then turns
			// 35 degrees and never unwinds extra full turns.
			_displayTray.renderable.rotationY = _displayTray.renderable.rotationY%360;
			if (_displayTray.renderable.rotationY < 0)
			{
				_displayTray.renderable.rotationY += 360;
			}
			World.tween.tween(_displayTray.renderable, 0.4f, WMTweener.tweenDict("rotationY", _displayRotation), true, "quad", 0, "def");
		}
	}
	
	private void _clearRotation ()
	{
		// Stops any running turn of the tray so it can't move during a swap.
		World.tween.stop(_displayTray.renderable, "def");
		_flagAllowRotation				= false;
		// With velocity at zero, update clears _flagApplyVelocity on the next frame unless a drag
		// is held.
		_dragVelocity					= 0;
	}
}
