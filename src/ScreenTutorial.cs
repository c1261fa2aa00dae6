/*
 * Shows tutorial prompts one at a time from the queue in ConstantsApp, reusing the same screen for
 * each entry. _refresh takes the next entry, moves the screen to its position and lays out either
 * a large panel with an optional image or a small popup that can be mirrored. Opening waits out
 * the entry's delay in update, then scales the tray in and can pause the game and sound. The
 * player closes the prompt with escape, a click, a swipe, space or z, depending on the entry's
 * goal. After the close tween and the entry's close delay, the screen either refreshes and reopens
 * with the next entry or dispatches "flow_close_tutorial" and marks itself for deletion.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScreenTutorial : ScreenBase
{
	protected Element _tray;
	protected Element _bigBG;
	protected Element _smallBG;
	protected TextElement _text;
	protected SpriteElement _sprite;
	protected TextElement _tapAnywhere;
	
	/// <summary>
	/// The entry shown now; each _refresh replaces it.
	/// </summary>
	protected TutorialQueue _tutorialQueue;
	private bool _ready;
	/// <summary>
	/// Countdowns in seconds, set from the entry; update only counts down positive values.
	/// </summary>
	private float _delay;
	private float _closeDelay;

	/// <summary>
	/// A value of -1 mirrors the tray on that axis in the popup layout; _refresh resets both to 1
	/// for every entry.
	/// </summary>
	private int _scaleMultX = 1;
	private int _scaleMultY = 1;
	private float _scale = 1.5f;

	
	
	#region setup
	public ScreenTutorial(Dictionary<string, object> pDict) : base(pDict)
	{
		// Subscribed here and removed in dispose; the handler ignores input until the screen is
		// ready and on top.
		RalnoTec.instance.input.inputEvent+=_onEventInput;
	}
	
	
	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		base._buildScreen(pDict);
		
		// Not ready until the tray is in, so input during an entry's delay does not close it
		// unseen; open completion sets it, closing clears it.
		_ready = false;
		
		// The tray starts at scale 0, so nothing shows until _tweenInTray scales it up.
		_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "Tray", "scaleX", 0f, "scaleY", 0f)));
		
		_bigBG = _tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UITutorialScreen")));
		_smallBG = _tray.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/pop_ups/Sprite", "sprite", "Popup", "order", 4)));

		_text = _tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "text", string.Empty, "order", 5))) as TextElement;
		_sprite = _tray.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/tutorial/TutorialSprite", "sprite", "CoinCollect", "order", 5))) as SpriteElement;
		_tapAnywhere = _tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "text", "Tap to Continue", "order", 5))) as TextElement;
		
		_refresh();
	}
	
	
	public override void dispose()
	{
		RalnoTec.instance.input.inputEvent-=_onEventInput;
		
		_tray = null;
		_text = null;
		_sprite = null;
		
		base.dispose();
	}


	private void _refresh(params object[] pParams)
	{
		_tutorialQueue = ConstantsApp.getNextTutorialQueue();
		pos.to(_tutorialQueue.x, _tutorialQueue.y, 0f);
		render();
		BoxCollider col = _root.GetComponent<BoxCollider>();
		if(col != null)
		{
			// Clicks on the screen's collider follow the entry's flagClick; a root without a
			// BoxCollider skips this.
			col.enabled = _tutorialQueue.flagClick;
			col = null;
		}
		
		_text.setText(_tutorialQueue.text);
		// An empty subtext falls back to the default "Tap to Continue" prompt.
		if (_tutorialQueue.subtext == string.Empty)
		{
			_tapAnywhere.setText("Tap to Continue");
		}
		else
		{
			_tapAnywhere.setText(_tutorialQueue.subtext);
		}


		switch (_tutorialQueue.type)
		{
			case TUTORIAL_TYPE.BIG:
				_scale = 1.5f;
				_scaleMultX = 1;
				_scaleMultY = 1;

				_bigBG.renderable.visible = true;
				_smallBG.renderable.visible = false;

				_text.pos.to(0f, -1.6f, -0.25f);
				_text.renderable.scaleX = _text.renderable.scaleY = 0.9f;
				_text.setLineSpacing(-0.1f);
				_text.setAnchor(TextAnchor.MiddleCenter);

				_sprite.pos.to(0f, 1f, -0.25f);

				_tapAnywhere.pos.to(0f, 2.75f, -0.25f);
				_tapAnywhere.renderable.scaleX = _tapAnywhere.renderable.scaleY = 0.7f;

				// With no image, the sprite is hidden and the text moves to y -0.5 to take its
				// place.
				if (_tutorialQueue.image == string.Empty)
				{
					_sprite.renderable.visible = false;
					_text.pos.y = -0.5f;
				}
				else
				{
					_sprite.setSprite(_tutorialQueue.image);
					_sprite.renderable.visible = true;
				}

				break;

			case TUTORIAL_TYPE.POPUP:
				_scale = 1.2f;
				_scaleMultX = 1;
				_scaleMultY = 1;
				// Mirrors horizontally when the screen is within 8 units of x -VIEW_W, or when the
				// entry has no direction, unless it forces left. For example, pos.x at -VIEW_W + 3
				// gives a distance of 3, so _scaleMultX becomes -1.
				if (Mathf.Abs(pos.x - -ConstantsApp.VIEW_W) < 8f || _tutorialQueue.dir == TUTORIAL_DIR.NONE)
				{
					if (_tutorialQueue.dir != TUTORIAL_DIR.FORCE_LEFT)
						_scaleMultX = -1;
				}

				// Within 5 units of y -VIEW_H, the popup is mirrored vertically.
				if (Mathf.Abs(pos.y - -ConstantsApp.VIEW_H) < 5f)
				{
					_scaleMultY = -1;
				}

				_bigBG.renderable.visible = false;
				_smallBG.renderable.visible = true;
				// The vertical mirror uses its own text and prompt positions.
				if (_scaleMultY == -1)
				{
					_text.pos.to(-4.4f, -2.25f, -0.25f);
					_tapAnywhere.pos.to(-4.4f, -3.35f, -1f);
				}
				else
				{
					_text.pos.to(-4.4f, -2.7f, -0.25f);
					_tapAnywhere.pos.to(-4.4f, -1.7f, -1f);
				}
				// Text and prompt scales take the same sign factors as the tray's target scale in
				// _tweenInTray.
				_text.renderable.scaleX = 0.8f * _scaleMultX;
				_text.renderable.scaleY = 0.8f * _scaleMultY;
				_text.setLineSpacing(-0.1f);
				_text.setAnchor(TextAnchor.MiddleCenter);

				_sprite.renderable.visible = false;

				_tapAnywhere.renderable.scaleX = 0.6f * _scaleMultX;
				_tapAnywhere.renderable.scaleY = 0.6f * _scaleMultY;

				break;

		}
	}
	#endregion
	
	#region event_handling
	protected override void _addEventListeners()
	{
		base._addEventListeners();
	}
	
	
	protected override void _removeEventListeners()
	{
		base._removeEventListeners();
	}
	#endregion
	
	#region open_close
	protected override void _openScreen()
	{
		_delay = _tutorialQueue.delay;
		// A zero delay tweens the tray in at once; a positive one is left to _updateDelay.
		if (_delay == 0f)
		{
			_doDelayZero();
		}
	}
	
	
	protected override void _closeScreen()
	{
		_ready = false;
		
		// Shrinks the tray to 0 over 0.2 seconds before _onCloseComplete runs.
		_tween.tween(_tray.renderable, 0.2f, WMTweener.tweenDict("scaleX", 0f, "scaleY", 0f), true, "quad").onComplete(_onCloseComplete);
	}
	
	
	private void _tweenInTray()
	{
		// The game and sound pause only when the entry asks, but _closeTutorial always unpauses
		// and reactivates them.
		if (_tutorialQueue.flagPause)
		{
			Main.pause(PauseCases.TUTORIAL_SCREEN);
			RalnoTec.instance.sound.deactivate(SoundActiveCases.TUTORIAL_SCREEN);
			RalnoTec.instance.sound.resetSounds();
		}
		// The target scale is the layout scale times the mirror signs, so a mirrored popup tweens
		// to a negative scale, such as -1.2.
		_tween.tween(_tray.renderable, 0.2f, WMTweener.tweenDict("scaleX", _scale*_scaleMultX, "scaleY", _scale*_scaleMultY), true, "quad").onComplete(_onOpenComplete);
	}
	
	
	protected override void _onOpenComplete(params object[] pParams)
	{
		_ready = true;
		base._onOpenComplete(pParams);
	}
	
	
	protected override void _onCloseComplete(params object[] pParams)
	{
		// Does not call the base; it starts the close delay that leads to the next entry or to the
		// flow event.
		_closeDelay = _tutorialQueue.closeDelay;
		if (_closeDelay == 0f)
		{
			_doCloseDelayZero();
		}
	}
	#endregion
	
	#region event_handling
	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		if (!_ready || !_isOnTop)
			return;

		// Once ready, escape closes the prompt whatever the goal.
		if (RalnoTec.instance.input.getInputFresh("input_escape"))
		{
			_closeTutorial();
		}
		else
		{
			switch (_state)
			{
				case SCREEN_STATE.OPEN:
					if ( RalnoTec.instance.input.getInputFresh("input_escape") )
					{
						_closeTutorial();
					}
					else
					{
						switch (pInput)
						{
							case "input_mouse":
								switch (pPhase)
								{
									case INPUT_PHASE.DOWN:
										if (_tutorialQueue.goal == TUTORIAL_GOAL.CLICK)
										{
											_closeTutorial();
										}
										break;

									case INPUT_PHASE.MOVE:
										if (_tutorialQueue.goal == TUTORIAL_GOAL.SWIPE)
										{
											// A swipe counts only while the pointer is held down,
											// and any of the four directions closes the prompt.
											if(!pPointer.down)
												return;

											switch (pPointer.swipe)
											{
												case POINTER_SWIPE.LEFT:
												case POINTER_SWIPE.RIGHT:
												case POINTER_SWIPE.UP:
												case POINTER_SWIPE.DOWN:
													_closeTutorial();
													break;
											}
										}
										break;
								}
								break;
						}
					}
					break;
			}
		}
	}
	#endregion
	
	#region update
	public override void update(float dt)
	{
		base.update(dt);
		
		// Both delays count down only while the screen is on top, so a covered tutorial waits.
		if (!_isOnTop)
		{
			return;
		}
		
		_updateDelay(dt);
		_updateCloseDelay(dt);
		
		if (!_ready)
		{
			return;
		}
		
		// The jump and power goals switch on their ConstantsApp flag before closing.
		switch (_tutorialQueue.goal)
		{
			case TUTORIAL_GOAL.JUMP:
				if (RalnoTec.instance.input.getInputFresh("input_space"))
				{
					ConstantsApp.jumpEnabled = true;
					_closeTutorial();
				}
				break;
			
			case TUTORIAL_GOAL.POWER:
				if (RalnoTec.instance.input.getInputFresh("input_z"))
				{
					ConstantsApp.powerEnabled = true;
					_closeTutorial();
				}
				break;
			
			default:
				break;
		}
	}
	
	
	private void _closeTutorial()
	{
		// Unpauses and reactivates sound even if this entry never paused them.
		_setState(SCREEN_STATE.CLOSE);
		Main.unpause(PauseCases.TUTORIAL_SCREEN);
		RalnoTec.instance.sound.activate(SoundActiveCases.TUTORIAL_SCREEN);
	}
	
	
	private void _updateDelay(float dt)
	{
		if (_delay > 0f)
		{
			_delay -= dt;
			// Example: a delay of 0.5 with dt 0.3 drops to 0.2, then to -0.1 on the next frame and
			// fires once. Because it stays negative, it does not fire again.
			if (_delay <= 0f)
			{
				_doDelayZero();
			}
		}
	}
	
	
	private void _updateCloseDelay(float dt)
	{
		if (_closeDelay > 0f)
		{
			_closeDelay -= dt;
			if (_closeDelay <= 0f)
			{
				_doCloseDelayZero();
			}
		}
	}
	
	
	private void _doDelayZero()
	{
		_tweenInTray();
	}
	
	
	private void _doCloseDelayZero()
	{
		// When entries remain, the same screen refreshes and _openScreen restarts the delay cycle
		// without a rebuild. Otherwise the flow event is sent and _doDelete marks the screen for
		// deletion.
		if (ConstantsApp.tutorialQueueLength() > 0)
		{
			_refresh();
			_openScreen();
		}
		else
		{
			_dispatchFlowEvent("flow_close_tutorial");
			_doDelete = true;
		}
	}
	#endregion
}
