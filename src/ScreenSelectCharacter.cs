/*
 * Builds a character picker: a title and back button on the left tray, and on the right tray a
 * paged Book holding one flip button per entry of the shared character dictionary, a name display
 * with a sliding cover, and two page arrows. While the screen is OPEN, a character click does one
 * of three things. A locked button raises a popup flow event. The current selection just jiggles.
 * Any other button becomes the new selection: its id goes into _selectedCharacterId,
 * "event_character_change" is broadcast, and the cover slides over the name, swaps it and slides
 * back. The back button and the escape key both save the preference and dispatch the flow event to
 * the racer screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenSelectCharacter : ScreenMainUI
{
	private TextElement		m_characterDisplay;
	private ButtonBase		m_backButton;
	private ButtonBase 		m_leftArrowButton;
	private ButtonBase 		m_rightArrowButton;

	private ButtonBase		m_selectedButton;

	private Element			m_backFrame;
	private Element			m_titleFrame;
	private Element			m_selectionFrame;
	private Element			m_selectionCover;

	private Book			m_book;

	public ScreenSelectCharacter(Dictionary<string , object> pDict) : base(pDict)
	{
		// Paired with the removal in dispose; until that runs, the input system's delegate keeps
		// this screen reachable and keeps routing escape presses to it.
		RalnoTec.instance.input.inputEvent += _onEventInput;
	}

	protected override void _buildScreen(Dictionary<string , object> pDict)
	{
		base._buildScreen(pDict);
		
		// Notify mechanic
		RalnoTec.instance.dispatcher.dispatchEvent(
			WMEvent.EventWithKeysAndObjects("event_ui_screen_change",
												"id",_id));

		// Create the title
		m_titleFrame = _leftTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
						"asset" , "Prefabs/UI/misc/TitleFrame",
						"x" , 3.5f, "y", -ConstantsApp.VIEW_H+1.5f
						)));
		
		m_titleFrame.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/fonts/headers/PickYourPlayer",
			"z", -0.25f
		)));

		// Create the back frame
		m_backFrame = _leftTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
													"id" , "BackFrame",
													"x" , 1.0f, "y", ConstantsApp.VIEW_H-3.75f,
													"scale" , 0.8f
													)));
		
		m_backFrame.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
													"asset" , "Prefabs/UI/XD_frames/UILongMechArm2",
													"x" , 2f
													)));
		
		m_backButton = m_backFrame.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
													"asset" , "Prefabs/UI/XD_buttons/UIButtonSmallWR",
													"x" , 2.1f, "y" , -1.6f
													)))as ButtonBase;
		m_backButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
																"asset" , "Prefabs/UI/sprites/functions/Sprite",
																"sprite", "Back",
																"z", -0.25f
																)));
														
		m_backButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
																"asset" , "Prefabs/UI/sprites/misc/Sprite",
																"sprite", "ButtonBG",
																"z", -0.25f,
																"rotZ" , 315f,
																"order" , -1
																)));
		// The back button starts collapsed to zero scale; _onLeftIn tweens it up to 1 when the
		// left tray arrives.
		m_backButton.renderable.scaleX = m_backButton.renderable.scaleY = 0f;

		// get the icons
		List<string> iconList = new List<string>();
		Dictionary<string , CharacterDefData> charDict = RalnoTec.instance.getObject("object_char_dict")as Dictionary<string , CharacterDefData>;
		// Keys are copied so index i maps to one character; the dictionary's enumeration order
		// therefore fixes the order of buttons in the book.
		foreach(string key in charDict.Keys) iconList.Add(key);

		// create the book
		m_book = new Book(_tween , WMUtils.dictionaryFromStringsandValues(
			"id" , "book",
			"numberOfItems" , charDict.Count,
			"rowsPerPage" , 3,
			"colsPerPage" , 3,
			"pageSpacing" , 2.3f,
			"pageInPosX" , -5,
			"pageOutPosX" , 5
		));
		_rightTray.addElement(m_book);

		// temporary button creation
		for(int i=0;i<iconList.Count;i++)
		{
			// The CharacterDefData is carried as dispatch data so _onButtonCharacterClick and
			// _onButtonLockClick can read it back under the "characterData" key.
			ButtonFlip button = new ButtonFlip(_tween , WMUtils.dictionaryFromStringsandValues(
													"asset" , "Prefabs/UI/XD_buttons/UIButtonSmallWR",
													"dispatchData" , WMUtils.dictionaryFromStringsandValues("characterData" , charDict[iconList[i]])
													));
			button.setScale(0.8f,0.8f,0.8f);

			_setButtonIconAndDispatch(button, charDict[iconList[i]]);
			// The button matching the current selection is shown mirrored (scaleX -1, rotationY
			// 180, children swapped) and remembered in m_selectedButton, so a later click on
			// another button can flip this one back.
			if(_selectedCharacterId == iconList[i])
			{
				button.renderable.scaleX = -1f;
				button.renderable.rotationY = 180f;
				button.swapChildren(-1f);

				m_selectedButton = button;
			}

			m_book.addItem(button);
		}

		// Create the selection frame
		m_selectionFrame = _rightTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/misc/SubTitleFrame",
			"x" , -4.9f, "y" , -ConstantsApp.VIEW_H+1.75f
		)));

		// create the character name
		m_characterDisplay = m_selectionFrame.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/fonts/XDBlue_BigMacca",
			"text" , charDict[_selectedCharacterId].name,
			"scaleX" , 0.35f,
			"scaleY" , 0.35f,
			"x" , -2.65f,
			"y" , 0.05f,
			"z" , -0.25f,
			"order" , 1
		)))as TextElement;
		// The initial text comes from charDict[_selectedCharacterId], so that id must be a key of
		// the dictionary when the screen is built.
		m_characterDisplay.setAnchor(TextAnchor.MiddleLeft);

		// create the selection cover
		m_selectionCover = _rightTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/misc/SubTitleFrame",
			"x" , _getSelectionCoverXFromPlayerType( ConstantsGameplay.xmlStringToPlayerType(_selectedCharacterId) ),
			"y" , m_selectionFrame.pos.y,
			"z" , -0.5f,
			"scaleX" , 1.1,
			"scaleY" , 1.1,
			"scaleZ" , -1.1
		)));

		// create the left arrow
		m_leftArrowButton = _rightTray.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/XD_buttons/UIButtonSmallWL",
			"x" , -4.4f, "y" , -ConstantsApp.VIEW_H+13.8f
		)))as ButtonBase;

		m_leftArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/sprites/functions/Sprite",
			"sprite" , "Next",
			"z" , -0.25f
		)));

		m_leftArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/sprites/misc/Sprite", 
			"sprite" , "ButtonBG",
			"z" , -0.25f,
			"rotZ" , 45f ,
			"order" , -1 ,
			"scaleX" , -1f 
		)));

		// Both arrows are added at 0.6 scale; _onRightIn later tweens their renderable scale to 1.
		m_leftArrowButton.setScale(0.6f,0.6f,0.6f);
		
		// right arrow 
		m_rightArrowButton = _rightTray.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/XD_buttons/UIButtonSmallWR" ,
			"x" , -2.4f, "y" , -ConstantsApp.VIEW_H+13.8f
		)))as ButtonBase;

		m_rightArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/sprites/functions/Sprite",
			"sprite" , "Next",
			"z" , -0.25f,
			"scaleX" , -1f
		)));
		
		m_rightArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
			"asset" , "Prefabs/UI/sprites/misc/Sprite", 
			"sprite" , "ButtonBG",
			"z" , -0.25f,
			"rotZ" , 315f ,
			"order" , -1
		)));

		m_rightArrowButton.setScale(0.6f,0.6f,0.6f);

		// The left arrow starts disabled; from here on the arrow handlers keep each arrow's
		// enabled state in step with isOnFirstPage and isOnLastPage.
		m_leftArrowButton.disable();

		// if we only have one page, remove the arrows
		if(m_book.numberOfPages == 1)
		{
			// With a single page, both arrows are hidden. Only the right one needs disabling here,
			// because the left was already disabled above.
			m_rightArrowButton.disable();
			m_rightArrowButton.renderable.visible = false;

			m_leftArrowButton.renderable.visible = false;
		}

		// Create the information tray
		_leftTray.addElement(new DisplayStatInfo(WMUtils.dictionaryFromStringsandValues(
			"id" , "InfoTray",
			"x" , 6.75f,
			"y" , ConstantsApp.VIEW_H-1.75f
		) , _tween));

		// event listeners
		m_backButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBackClick);
		m_leftArrowButton.dispatcher.addEventListener(ButtonBase.CLICK , _onButtonLeftClick );
		m_rightArrowButton.dispatcher.addEventListener(ButtonBase.CLICK , _onButtonRightClick );
	}
	
	public override void dispose()
	{
		// The unsubscribe comes first so that an escape press cannot call _onButtonBackClick after
		// the fields below are nulled.
		RalnoTec.instance.input.inputEvent -= _onEventInput;

		m_backButton = null;
		m_characterDisplay = null;
		m_selectedButton = null;

		m_leftArrowButton = null;
		m_rightArrowButton = null;

		m_titleFrame = null;
		m_backFrame = null;
		m_selectionFrame = null;
		m_selectionCover = null;

		m_book = null;

		base.dispose();
	}
	
	protected override void _addEventListeners()
	{
		base._addEventListeners();
	}
	
	protected override void _removeEventListeners()
	{
		base._removeEventListeners();
	}
	
	protected override void _openScreen()
	{
		base._openScreen();
		// The open transition counts as finished after a fixed 1 s timer, not when the tray tweens
		// end.
		_tween.timer(1f , 0f).onComplete(_onOpenComplete);
	}
	
	protected override void _onLeftIn(params object[] pParams)
	{
		_tween.tween(m_backButton.renderable , 0.2f , WMTweener.tweenDict(
			"scaleX" , 1f,
			"scaleY" , 1f
		));
	}
	
	protected override void _onRightIn(params object[] pParams)
	{
		_tween.tween(m_rightArrowButton.renderable , 0.2f , WMTweener.tweenDict(
			"scaleX" , 1f,
			"scaleY" , 1f
		));
		
		// The left arrow grows here even when it is disabled, so on the first page it is visible
		// but inactive.
		_tween.tween(m_leftArrowButton.renderable , 0.2f , WMTweener.tweenDict(
			"scaleX" , 1f,
			"scaleY" , 1f
		));
	}
	
	protected override void _closeScreen()
	{
		base._closeScreen();
		// The close counts as finished after a fixed 0.5 s timer.
		_tween.timer(0.5f , 0f).onComplete(_onCloseComplete);
	}

	/// <summary>
	/// Locked characters get their icon tinted to 40% grey and the button's locked flag set.
	/// Unlocked ones keep normal colour. An empty icon string adds no sprite at all. Every button,
	/// locked or not, gets the click listener, so a locked click still reaches the popup path.
	/// </summary>
	private void _setButtonIconAndDispatch(ButtonFlip pButton , CharacterDefData pData)
	{
		// icon
		string iconStr = ConstantsGameplay.xmlStringToPlayerIcon(pData.id);
		if(pData.locked)
		{
			if(iconStr != string.Empty)
			{
				Element e = pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
					"asset" , "Prefabs/UI/sprites/select_char/Sprite",
					"sprite", iconStr,
					"z", -0.25f
				)));
				((e.root.GetComponent("tk2dSprite"))as tk2dSprite).color = new Color(0.4f , 0.4f , 0.4f , 1f);
			}

			pButton.locked = true;
		}
		else
		{
			if(iconStr != string.Empty)
			{
				pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
					"asset" , "Prefabs/UI/sprites/select_char/Sprite",
					"sprite", iconStr,
					"z", -0.25f
					)));
			}
		}

		pButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCharacterClick);
	}
	
	protected void _onButtonBackClick(WMEvent pEvent)
	{
		// Acts only in the OPEN state. The preference is saved before the flow event that leaves
		// the screen. pEvent is never read, which is why _onEventInput can pass null.
		switch(_state)
		{
			case SCREEN_STATE.OPEN: 
				_savePrefCharacter();
				_dispatchFlowEvent("flow_character_to_racer"); 
				break;
		}
	}
	
	protected void _onButtonLeftClick(WMEvent pEvent)
	{
		switch(_state)
		{
			case SCREEN_STATE.OPEN: 
				if(!m_book.isOnFirstPage())
				{
					m_book.pageLeft();

					// After paging left, the left arrow is disabled only once the first page is
					// reached. The right arrow is always re-enabled, since a page now lies to the
					// right.
					if(m_book.isOnFirstPage()) m_leftArrowButton.disable();
					m_rightArrowButton.enable();
				}
				break;
		}
	}
	
	protected void _onButtonRightClick(WMEvent pEvent)
	{
		switch(_state)
		{
			case SCREEN_STATE.OPEN: 
				if(!m_book.isOnLastPage())
				{
					m_book.pageRight();

					// Mirror of the left handler: the right arrow turns off at the last page, and
					// the left arrow is re-enabled.
					if(m_book.isOnLastPage()) m_rightArrowButton.disable();
					m_leftArrowButton.enable();
				}
				break;
		}
	}

	protected void _onButtonCharacterClick(WMEvent pEvent)
	{
		switch(_state)
		{
		case SCREEN_STATE.OPEN: 
			object osender = null;
			Dictionary<string , object> dict = pEvent.data;
			// A click without event data is ignored silently.
			if(dict == null) return;
			
			osender = null; 
			if(!dict.TryGetValue("button", out osender)) Debug.LogError("[ScreenSelectCharacter](_onButtonCharacterClick) Invalid button data.");
			
			ButtonFlip sender = osender as ButtonFlip;

			// The locked check runs before the selection logic, so a locked button can never
			// become m_selectedButton.
			if( sender.locked )
			{
				// if we are locked, dispatch the flow
				_onButtonLockClick(dict , sender);
				return;
			}

			// if we're already selected, jiggle and dont do anything
			if(sender == m_selectedButton)
			{
					// do some fun jiggle
					WMTweenUtils.jiggleRotation(sender , _tween, 0.5f, 0.2f, 0f);
					return;
			}

			osender = null; 
			if(!dict.TryGetValue("characterData", out osender)) Debug.LogError("[ScreenSelectCharacter](_onButtonCharacterClick) Invalid button data.");
			
			CharacterDefData charData = osender as CharacterDefData;

			// The id is stored before _doCoverIn, because _doCoverOut reads _selectedCharacterId
			// when the cover slides back.
			_selectedCharacterId = charData.id;

			// lets do the cover in thing
			_doCoverIn(charData.name);

			// dispatch change event
			RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_character_change" , "characterId" , _selectedCharacterId));
			
			// The old selection is handled before the new one, and m_selectedButton changes last,
			// so both _checkForSelectedButton calls run while it still points at the previous
			// button.
			if(sender != null && sender != m_selectedButton)
			{
				if(m_selectedButton != null) _checkForSelectedButton(m_selectedButton , sender);
				_checkForSelectedButton(sender , sender);
				m_selectedButton = sender;
			}

			break;
		}
	}

	protected void _onButtonLockClick(Dictionary<string , object> pDict , ButtonBase pTargetButton)
	{
		switch(_state)
		{
		case SCREEN_STATE.OPEN:
			// do some fun jiggle
			WMTweenUtils.jiggleRotation(pTargetButton , _tween , 0.5f , 0.2f , 0f);
			
			// we need to pop up an icon to explain this fool button is locked
			object osender = null; 
			if(!pDict.TryGetValue("characterData", out osender)) Debug.LogError("[ScreenSelectCharacter](_onButtonLockClick) Invalid button data.");
			
			CharacterDefData charData = osender as CharacterDefData;

			// The popup request carries the character data, the button and its world position with
			// y negated.
			RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects(
				"flow_event" , 
				"id" , "flow_open_popup" ,
				"data" , charData ,
				"button" , pTargetButton,
				"x" , pTargetButton.rootTransform.position.x,
				"y" , -pTargetButton.rootTransform.position.y
			));

			break;
		}
	}

	private float _getSelectionCoverXFromPlayerType(PLAYER_TYPE pType)
	{
		// Returns 3.0 for every player type, so the cover always rests at x 3.0 whatever argument
		// it is given.
		return 3.0f;
	}

	private void _doCoverIn(string pCharacterName)
	{
		// The cover slides over 0.2 s with quad easing onto the selection frame's x, hiding the
		// name. On completion _doCharacterNameChange gets pCharacterName as pParams[0], swaps the
		// text and calls _doCoverOut.
		_tween.tween(m_selectionCover.pos , 0.2f , 
		             WMTweener.tweenDict("x" , m_selectionFrame.pos.x),
		             true , "quad").onComplete(_doCharacterNameChange , pCharacterName);
	}

	private void _doCharacterNameChange(params object[] pParams)
	{
		string newName = pParams[0].ToString();
		m_characterDisplay.setText(newName);

		// do cover out
		_doCoverOut();
	}

	private void _doCoverOut()
	{
		// The cover returns to the x from _getSelectionCoverXFromPlayerType, which is 3.0 in every
		// case.
		_tween.tween(m_selectionCover.pos , 0.2f ,
		             WMTweener.tweenDict("x" , _getSelectionCoverXFromPlayerType( ConstantsGameplay.xmlStringToPlayerType(_selectedCharacterId) )),
		             true , "quad");
	}

	private void _onEventInput(string pInput , INPUT_PHASE pPhase , WMPointer pPointer)
	{
		// Only a fresh escape press while this screen is on top counts; every other input is
		// ignored.
		if(RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
			_onButtonBackClick(null);
	}
}
