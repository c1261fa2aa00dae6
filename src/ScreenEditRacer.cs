/*
 * Builds and runs the screen where the player sets up a race: a left tray with back, racer, kart,
 * perk and go buttons, and a right tray holding a paged Book of flip buttons. The Book holds one
 * button per cup when the cup flag is set, or one per eligible track of the selected world
 * otherwise. _buildScreen creates the animated parts at zero scale, _onLeftIn and _onRightIn grow
 * them into view, and the first usable entry starts out selected and flipped. Clicking a track
 * moves the flip to that button, slides a cover over the title while the name changes, and
 * restarts the go button's repeating jump. The go button saves and logs the choice, queues
 * world/track pairs and dispatches the race flow event; the other buttons dispatch navigation flow
 * events, gated on the screen being open and on top.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenEditRacer : ScreenMainUI
{
	const float	_CHALLENGE_RACE_SWITCH_TIME	= 0.55f;
	
	private ButtonBase _backButton;
	
	private ButtonBase _carButton;
	
	private ButtonBase _characterButton;
	
	private ButtonBase _perksButton;
	
	private ButtonBase _playButton;
	
	/// <summary>
	/// Parent of the selection frame and its cover; sits in the right tray at the x chosen by cup
	/// mode and at trayPos.
	/// </summary>
	private Element _raceTray;
	
	/// <summary>
	/// Every flip button added to the Book, in insertion order; _onRightIn uses that order to
	/// stagger the pop-in in pairs, and the tutorial addresses entries by index.
	/// </summary>
	private List<ButtonBase> _raceButtons;
	
	/// <summary>
	/// The button currently shown flipped; null when nothing could be selected, which disables the
	/// go jump and makes play only jiggle.
	/// </summary>
	private ButtonBase _selectedButton;
	
	/// <summary>
	/// Read once from the bool_cup_selected key during build; picks between the cup layout and the
	/// per-world track layout for the whole life of the screen.
	/// </summary>
	private bool _cupSelected;
	
	private TextElement _trackDisplay;

	private Element _backFrame;
	
	private Element _optionFrame;
	
	private Element _selectionFrame;
	
	/// <summary>
	/// A second subtitle frame drawn in front of the title frame (z -0.5); it slides over the title
	/// while the text changes and then slides away again.
	/// </summary>
	private Element _selectionCover;

	/// <summary>
	/// X at which the race tray and the Book's pages rest: -4.6 for tracks and -1.75 for cups.
	/// </summary>
	private float _traySlideInPosX;
	
	/// <summary>
	/// Resting y of the go button; the jump dips 0.5 below it and bounces back to it.
	/// </summary>
	private float _playPosY;
	
	/// <summary>
	/// Pages the race buttons; the arrow handlers consult its first and last page state to enable
	/// or disable the arrows.
	/// </summary>
	private Book _book;
	
	private ButtonBase _leftArrowButton;
	
	private ButtonBase _rightArrowButton;
	
	// INIT ===============================================================================

	public ScreenEditRacer(Dictionary<string, object> pDict) : base(pDict)
	{
		// Subscribed here and removed in dispose, so the escape key can go back for as long as the
		// screen exists.
		RalnoTec.instance.input.inputEvent += _onEventInput;
	}
	
	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		base._buildScreen(pDict);
		
		// announce
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_ui_screen_change", new object[] {"id", _id}));
		
		// display
		_cupSelected = RalnoTec.instance.getBool("bool_cup_selected");
		
		// The parts below read _cupSelected, the world id and the cup and world data from shared
		// state, so those must be set before the screen is built.
		_backFrame =  _leftTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"id", "BackFrame", "x", 1f, "y", ConstantsApp.VIEW_H-2.75f, "scale", 0.8f})));
		
		// back frame
		_backFrame.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[]{"asset", "Prefabs/UI/XD_frames/UILongMechArm2", "x", 2f})));
		
		// back button
		_backButton = _backFrame.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR", "x", 2.1f, "y", -1.6f}))) as ButtonBase;
		_backButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/select_world/Sprite", "sprite", "World", "z", -0.25f})));
		_backButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 315f, "order", -1})));
		// Zero scale hides the back button until _onLeftIn tweens it back to 1; the racer, kart
		// and perk buttons below follow the same pattern.
		_backButton.renderable.scaleY = _backButton.renderable.scaleX = 0;
		
		// logo
		ButtonBase logo = _leftTray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"id", "LogoFrame", "asset", "Prefabs/UI/misc/TitleFrame", "x", 1.2f, "y", ConstantsApp.VIEW_H-1.25f}))) as ButtonBase;
		logo.setScale(1f, 1f, -1f);
		
		// icon
		if(_cupSelected)
		{
			// In cup mode the logo shifts left and shows a large gold trophy instead of a world
			// logo.
			logo.pos.x = 0.2f;
			logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "TrophyGoldLarge", "x", 2.3f, "y", 0f, "z", 0.25f, "scale", 0.9f})));
		}
		else
		{
			// Each world property gets its own logo sprite with small per-logo offsets and scales;
			// a property with no case leaves the frame without a logo.
			switch(ConstantsGameplay.xmlStringToProperty(_selectedWorldId))
			{
			case PROPERTY.GRAVITY_FALLS:
				logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/SpriteLogo", "sprite", "GravityFalls", "x", 1.7f, "y", 0f, "z", 0.25f})));
				break;
			case PROPERTY.KICKIN_IT:
				logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/SpriteLogo", "sprite", "KickinIt", "x", 1.7f, "y", 0f, "z", 0.25f, "scale", 1.2f})));
				break;
			case PROPERTY.LAB_RATS:
				logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/SpriteLogo", "sprite", "LabRats", "x", 1.7f, "y", 0f, "z", 0.25f})));
				break;
			case PROPERTY.MIGHTY_MED:
				logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/SpriteLogo", "sprite", "MightyMed", "x", 1.7f, "y", -0.13f, "z", 0.25f, "scale", 0.8f})));
				break;
			case PROPERTY.PHINEAS_AND_FERB:
				logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/SpriteLogo", "sprite", "PhineasAndFerb", "x", 1.7f, "y", 0f, "z", 0.25f})));
				break;
			case PROPERTY.SW_LOTHAL:
				logo.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/SpriteLogo", "sprite", "StarWars", "x", 1.7f, "y", 0f, "z", 0.25f})));
				break;
			}
		}
		
		// option frame
		_optionFrame = _leftTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"id", "OptionFrame", "x", 0f, "y", -ConstantsApp.VIEW_H+2.9f})));
		
		// option frame SUBFRAME
		_optionFrame.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_frames/UILongMechArm1", "x", 5.1f, "scale", 0.9f})));
		
		// character
		_characterButton = _optionFrame.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR", "x", 2.5f, "y", -1.3f}))) as ButtonBase;
		_characterButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/select_char/Sprite", "sprite", ConstantsGameplay.xmlStringToPlayerIcon(_selectedCharacterId), "z", -0.25f})));
		_characterButton.setScale(0.8f, 0.8f, 0.8f);
		_characterButton.renderable.scaleY = _characterButton.renderable.scaleX = 0;
		
		// car
		_carButton = _optionFrame.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR", "x", 5f, "y", -1.3f}))) as ButtonBase;
		_carButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/select_car/Sprite", "sprite", ConstantsGameplay.xmlStringToCarIcon(_selectedCarId), "z", -0.25f})));
		_carButton.setScale(0.8f, 0.8f, 0.8f);
		_carButton.renderable.scaleY = _carButton.renderable.scaleX = 0;
		
		// perks button
		_perksButton = _optionFrame.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR", "x", 7.5f, "y", -1.3f}))) as ButtonBase;
		_perksButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/select_perk/Sprite", "sprite", "PerksIcon", "z", -0.25f})));
		_perksButton.setScale(0.8f, 0.8f, 0.8f);
		_perksButton.renderable.scaleY = _perksButton.renderable.scaleX = 0;
		
		// filter
		Dictionary<string, WorldDefData> worldDataDict = RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
		Dictionary<string, TrackDefData> trackDataDict = worldDataDict[_selectedWorldId].races;
		Dictionary<string, TrackDefData> priTrackDataDict = worldDataDict[_selectedWorldId].tracks;
		// An explicit cast, so a stored object of another type throws here even in track mode,
		// where cupDef is not used; a null value passes through.
		CupDefData cupDef = (CupDefData) RalnoTec.instance.getObject("object_cup");
		
		// car frame
		_traySlideInPosX			= -4.6f;
		int rowsPerPage				= 4;
		int colsPerPage				= 2;
		float pageSpacing			= 2.75f;
		float itemSpacingDim		= 2.75f;
		// Vertically centres the rows: with 4 rows and 2.75 spacing, -(3 * 2.75 / 2) + 0.625 =
		// -4.125 + 0.625 = -3.5.
		float trayPos				= -((rowsPerPage-1) * itemSpacingDim/2) + 0.625f;
		
		if(_cupSelected)
		{
			rowsPerPage				= 1;
			_traySlideInPosX		= -1.75f;
			// With one row the centring term is 0, so the tray sits at -VIEW_H + 4.25, near the
			// bottom of the view.
			trayPos					= (-ConstantsApp.VIEW_H + ((rowsPerPage-1) * itemSpacingDim/2)) + 4.25f;
		}
		
		// fist buttons
		_raceButtons = new List<ButtonBase>();
		_raceTray = _rightTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"id", "race_tray", "x", _traySlideInPosX, "y", trayPos})));
		
		// attach subtitle element
		_selectionFrame = _raceTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/misc/SubTitleFrame", "x", _cupSelected ? -0.8f : 1f, "y", -2.25f})));
		
		// cover
		_selectionCover = _raceTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/misc/SubTitleFrame", "x", _cupSelected ? 7.1f : 8.9f, "y", _selectionFrame.pos.y, "z", -0.5f, "scaleX", 1.1, "scaleY", 1.1, "scaleZ", -1.1})));
		
		ButtonFlip	button	= null;
		
		// cups
		if(_cupSelected)
		{
			// Cup mode pages one row of two cups; the number of Book items is the number of cups
			// defined.
			_book = new Book(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"id", "book", "numberOfItems", cupDef.cups.Count, "rowsPerPage", 1, "colsPerPage", 2, "pageSpacing", 2.75f, "pageInPosX", _traySlideInPosX, "pageOutPosX", 5.6, "frameOffsetX", 0.7f}));
			_rightTray.addElement(_book);
			
			foreach(TrackDefData trackData in cupDef.cups.Values)
			{
				// The dispatchData dictionary carries the track definition, which
				// _onButtonTrackClick and _onButtonLockClick read back from the click event under
				// "trackData".
				button = new ButtonFlip(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallDiamond", "dispatchData", WMUtils.dictionaryFromStringsandValues(new object[] { "trackData", trackData})}));
				button.setScale(0.8f, 0.8f, 0.8f);
				// Race buttons start at zero scale and are grown in pairs by _onRightIn.
				button.renderable.scaleY = button.renderable.scaleX = 0;
				_raceButtons.Add(button);
				_setButtonIconAndDispatch(button, trackData);
				
				_book.addItem(button);
				
				// Only the first unlocked cup becomes selected. If every cup is locked, nothing is
				// selected and the title is left showing the last cup's name.
				if(_selectedButton == null)
				{
					if(trackData.locked == false)
					{
						// select
						_selectedTrackId = trackData.id;
						_selectedButton = button;
					}
					
					// add title and final platform display once; a locked cup before the first
					// unlocked one only has its name replaced by the next
					if(_trackDisplay == null)
					{
						_trackDisplay = _selectionFrame.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", trackData.name, "scaleX", 0.35f, "scaleY", 0.35f, "x", -2.65f, "y", 0.05f, "z", -0.25f, "order", 1, "anchor", TextAnchor.MiddleLeft, "wordWrap", 1500}))) as TextElement;
					}
					else
					{
						_trackDisplay.setText(trackData.name);
					}
				}
			}
			
			// Clears the loop variable so it cannot be taken for the selected button after the
			// loop.
			button = null;
		}
		// sub worlds
		else
		{
			// Track mode pages four rows of two columns.
			int totalButtons = 4;
			int numberOfItems = priTrackDataDict.Count;
			PROPERTY prop = ConstantsGameplay.xmlStringToProperty(worldDataDict[_selectedWorldId].id);
			
			switch(prop)
			{
				case PROPERTY.PHINEAS_AND_FERB:
					// For this one property the Book is told there are 8 items, whatever the size
					// of the track dictionary.
					numberOfItems = 8;
					break;
			}
			
			_book = new Book(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"id", "book", "numberOfItems", numberOfItems, "rowsPerPage", totalButtons, "colsPerPage", 2, "pageSpacing", 2.75f, "pageInPosX", _traySlideInPosX, "pageOutPosX", 5.6, "frameOffsetX", 0.7f}));
			_rightTray.addElement(_book);
			
			foreach(TrackDefData trackData in priTrackDataDict.Values)
			{
				// Exhibition splash and tutorial entries never get a button. The first remaining
				// track becomes selected whether or not it is locked.
				if(trackData.type != RACE_TYPE.EXHIBITION_SPLASH && trackData.type != RACE_TYPE.TUTORIAL)
				{
					button = new ButtonFlip(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallDiamond", "dispatchData", WMUtils.dictionaryFromStringsandValues(new object[] { "trackData", trackData})}));
					button.setScale(0.8f, 0.8f, 0.8f);
					button.renderable.scaleY = button.renderable.scaleX = 0;
					_raceButtons.Add(button);
					_setButtonIconAndDispatch(button, trackData);
					
					_book.addItem(button);
					
					if(_selectedButton == null)
					{
						// select
						_selectedTrackId = trackData.id;
						_selectedButton = button;
						
						// add title and final platform display
						_trackDisplay = _selectionFrame.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", trackData.name, "scaleX", 0.35f, "scaleY", 0.35f, "x", -2.65f, "y", 0.05f, "z", -0.25f, "order", 1, "anchor", TextAnchor.MiddleLeft, "wordWrap", 1500}))) as TextElement;
					}
				}
			}
			
			button = null;
		}
		
		// add go button
		_playPosY = ConstantsApp.VIEW_H - 1.25f;
		// The go button's x depends on cup mode: 6.4 for cups, 7.4 for tracks.
		_playButton = _leftTray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIGoButton", "x", _cupSelected ? 6.4f : 7.4f, "y", _playPosY}))) as ButtonBase;
		_playButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/fonts/headers/GO", "z", -0.5f})));
		_playButton.setScale(0.8f, 0.8f, 0.8f);
		
		// add listeners
		logo.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBackClick);
		_backButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBackClick);
		_carButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCarClick);
		_characterButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCharacterClick);
		_perksButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonPerksClick);
		_playButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonPlayClick);
		
		// select selected button
		if(_selectedButton != null)
		{
			// Stores the initial selection under the preference key that _onButtonPlayClick later
			// reads when it queues a single track.
			DataCloud.instance.setString("string_pref_track", _selectedTrackId);
			// A negative x scale plus a 180° Y rotation shows the button's flipped face;
			// _onRightIn keeps this by tweening the selected button to scaleX -1 instead of 1.
			_selectedButton.renderable.scaleX			= -1f;
			_selectedButton.renderable.rotationY		= 180f;
			(_selectedButton as ButtonFlip).swapChildren(-1);
		}
		
		_leftArrowButton = _rightTray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallWL", "x", -4.4f, "y", -ConstantsApp.VIEW_H+13.8f}))) as ButtonBase;
		_leftArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Next", "z", -0.25f})));
		_leftArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 45f, "order", -1, "scaleX", -1f})));
		_leftArrowButton.setScale(0.6f, 0.6f, 0.6f);
		
		_rightArrowButton = _rightTray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR", "x", -2.4f, "y", -ConstantsApp.VIEW_H+13.8f}))) as ButtonBase;
		_rightArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Next", "z", -0.25f, "scaleX", -1f})));
		_rightArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 315f, "order", -1})));
		_rightArrowButton.setScale(0.6f, 0.6f, 0.6f);
		
		// The Book starts on its first page, so the left arrow begins disabled.
		_leftArrowButton.disable();
		
		// check if multiple pages
		if(_book.numberOfPages == 1)
		{
			_rightArrowButton.disable();
			_rightArrowButton.renderable.visible = false;
			_leftArrowButton.renderable.visible = false;
		}
		
		// listeners
		_leftArrowButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonLeftClick);
		_rightArrowButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRightClick);
	}
	
	private void _setButtonIconAndDispatch(ButtonFlip pButton, TrackDefData pData)
	{
		// mode
		string	icon	= "Prefabs/UI/sprites/edit_racer/Sprite";
		// Sprite name chosen from the race type; a type with no case leaves it empty and adds
		// nothing to it.
		string	pic		= string.Empty;
		float	rot		= 0f;
		
		float	posX	= 0f;
		float	posY	= 0f;
		
		// Set for the three challenge types, whose sprite name gets a suffix from the track id.
		bool	chal	= false;
		
		switch(pData.type)
		{
			case RACE_TYPE.RACE:
				pic = "Race";
				rot = -10f;
				break;
			case RACE_TYPE.ELIM:
				pic = "Elimination";
				rot = -10f;
				break;
			case RACE_TYPE.COIN_COLLECT:
				pic = "Coin";
				rot = -9.8f;
				chal = true;
				break;
			// boost!
			case RACE_TYPE.BOOST:
				pic = "Boost";
				rot = -9.8f;
				chal = true;
				break;
			// missile!
			case RACE_TYPE.MISSILE:
				pic = "Missile";
				rot = -9.8f;
				chal = true;
				break;
		}
		
		// flipping board
		if(chal)
		{
			// The last underscore-separated part of the id must parse as an integer, or int.Parse
			// throws. For example, a last part of "4" is even and gives "Coin2", while "3" gives
			// "Coin1".
			string [] num = pData.id.Split('_');
			
			if((int.Parse(num[num.Length-1])) % 2 == 0)
			{
				pic += "2";
			}
			else
			{
				pic +="1";
			}
		}
		
		// lock
		if(pData.locked == true)
		{
			if(icon != string.Empty)
			{
				// Locked tracks still show their mode icon, tinted to 40% grey through the sprite
				// component's colour.
				Element element = pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", icon, "sprite", pic, "x", posX, "y", posY, "z", -0.25f, "rotZ", rot})));
				(element.root.GetComponent("tk2dSprite") as tk2dSprite).color = new Color(0.4f, 0.4f, 0.4f, 1f);
			}
			
			posX = 0.075f;
			rot = 35f;
			
			// Marks the button so that _onButtonTrackClick sends clicks to the lock popup instead
			// of selecting.
			pButton.locked = true;
		}
		else if(icon != string.Empty)
		{
			pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", icon, "sprite", pic, "x", posX, "y", posY, "z", -0.25f, "rotZ", rot})));
		}
		
		// Every race button, locked or not, shares one click handler, and that handler tells them
		// apart by the event data.
		pButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonTrackClick);
		_addProgressToButton(pButton, pData);
	}
	
	private void _addProgressToButton(ButtonBase pButton, TrackDefData pData)
	{
		SpriteElement ribbon = null;
		// fistsEarned 1, 2 or 3 picks a bronze, silver or gold trophy; any other value, including
		// 0, adds no trophy.
		switch(pData.fistsEarned)
		{
		case 1:	// bronze
			ribbon = new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophyBronze", "x", -0.8f, "y", 0.7f, "z", -0.25f, "rotZ", 350f}));
			break;
		case 2:	// silver
			ribbon = new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophySilver", "x", -0.8f, "y", 0.7f, "z", -0.25f, "rotZ", 350f}));
			break;
		case 3:	// gold
			ribbon = new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophyGold", "x", -0.8f, "y", 0.7f, "z", -0.25f, "rotZ", 350f}));
			break;
		}
		
		if(ribbon != null)
		{
			// A black copy of the bronze sprite at 1.05 scale, sorted under the trophy (order 1 vs
			// 2), draws a dark outline round it whichever trophy is chosen.
			SpriteElement background = new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophyBronze", "x", -0.8f, "y", 0.7f, "z", -0.25f, "scaleX", 1.05f, "scaleY", 1.05f, "rotZ", 350f}));
			background.setColor(Color.black);
			background.setSortingOrder(1);
			ribbon.setSortingOrder(2);
			
			pButton.addElement(background);
			pButton.addElement(ribbon);
		}
	}
	
	// DISPOSE ============================================================================
	
	public override void dispose()
	{
		// remove listeners
		RalnoTec.instance.input.inputEvent -= _onEventInput;
		
		// null all elements before the others dispose
		_tray				= null;
		_backButton			= null;
		_carButton			= null;
		_characterButton	 = null;
		_perksButton		= null;
		_playButton			= null;
		_raceTray			= null;
		_raceButtons		= null;
		
		_backFrame			= null;
		_optionFrame		= null;
		_selectionFrame		= null;
		_selectionCover		= null;
		
		_trackDisplay		= null;
		
		_book				= null;
		
		// Called last so that the base class disposes its elements after this class has dropped
		// its own references.
		base.dispose();
	}
	
	// EVENT ==============================================================================
	
	protected override void _addEventListeners()
	{
		base._addEventListeners();
	}
	
	protected override void _removeEventListeners()
	{
		base._removeEventListeners();
	}
	
	// TWEEN COMPLETE ==========================================================================
	
	protected override void _openScreen()
	{
		base._openScreen();
		// Waits 1 second before _onOpenComplete runs, which is when the tutorial check happens.
		_tween.timer(1f, 0f).onComplete(_onOpenComplete);
	}
	
	protected override void _onLeftIn(params object[] pParams)
	{
		// The back, racer, kart and perk buttons grow from zero over 0.2 s, with delays of 0, 0,
		// 0.1 and 0.2 s so they pop in one after another.
		_tween.tween(_backButton.renderable, 0.2f, WMTweener.tweenDict(new object[] {"scaleX", 1, "scaleY", 1}), true, "quad", 0f, "def");
		_tween.tween(_characterButton.renderable, 0.2f, WMTweener.tweenDict(new object[] {"scaleX", 1f, "scaleY", 1f}), true, "quad", 0f, "def");
		_tween.tween(_carButton.renderable, 0.2f, WMTweener.tweenDict(new object[] {"scaleX", 1f, "scaleY", 1f}), true, "quad", 0.1f, "def");
		_tween.tween(_perksButton.renderable, 0.2f, WMTweener.tweenDict(new object[] {"scaleX", 1f, "scaleY", 1f}), true, "quad", 0.2f, "def");
		
		// Starts the go button's repeating jump after 5 seconds; this does nothing when no button
		// is selected.
		_doGoJump(new object[] {5f});
	}
	
	protected override void _onRightIn(params object[] pParams)
	{
		float delay = 0f;
		float interval = 0.1f;
		
		// Buttons are stored in two-column order, so delay rises only after each odd index.
		// Indexes 0 and 1 start at 0 s, 2 and 3 at 0.1 s, 4 and 5 at 0.2 s, which makes each row
		// appear together.
		float xScale = 1f;
		for(int i = 0; i < _raceButtons.Count; i++)
		{
			if(_selectedButton == _raceButtons[i])
			{
				xScale = -1f;
			}
			else
			{
				xScale = 1f;
			}
			
			_tween.tween(_raceButtons[i].renderable, 0.2f, WMTweener.tweenDict(new object[] {"scaleX", xScale, "scaleY", 1f}), true, "quad", delay, "def");
			
			if(i%2 == 1)
			{
				delay += interval;
			}
		}
	}
	
	private void _doGoJump(params object[] pParams)
	{
		// With no selection the jump neither starts nor reschedules itself, which ends the loop.
		if(_selectedButton == null)
		{
			return;
		}
		
		float delay = 0f;
		if(pParams.Length > 0)
		{
			// The optional first parameter must be a boxed float; the unboxing cast throws for any
			// other boxed type.
			delay = (float) pParams[0];
		}
		
		WMTweenUtils.jiggleRotation(_playButton, _tween, 0.5f, 0.2f, delay + 0.2f);
		// The scale goes up to 1.2 after the delay and back to 1 at 0.5 s; the position dips 0.5
		// below _playPosY, then bounces back over 0.5 s. The bounce's onComplete calls this method
		// again with a 5 s delay, so the jump repeats for as long as a selection exists.
		_tween.tween(_playButton.renderable, 0.2f, WMTweener.tweenDict(new object[] { "scaleX", 1.2f, "scaleY", 1.2f}), true, "quad", delay, "goScale");
		_tween.tween(_playButton.renderable, 0.2f, WMTweener.tweenDict(new object[] { "scaleX", 1f, "scaleY", 1f}), false, "quad", 0.5f, "goScale");
		_tween.tween(_playButton.pos, 0.2f, WMTweener.tweenDict(new object[]{ "y", _playPosY - 0.5f}), true, "quad", delay, "goPos");
		_tween.tween(_playButton.pos, 0.5f, WMTweener.tweenDict(new object[]{ "y", _playPosY}), false, "bounceOut", 0.5f, "goPos").onComplete(_doGoJump, new object[] {5f});
	}

	protected override void _closeScreen()
	{
		base._closeScreen();
		// Waits 0.5 seconds before _onCloseComplete runs.
		_tween.timer(0.5f, 0f).onComplete(_onCloseComplete);
	}

	protected override void _onOpenComplete(params object[] pParams)
	{
		base._onOpenComplete(pParams);
		
		// check tutorial
		_checkTutorial();
		
		// disable tilt
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_toggle_display_rot", new object[] {"flag", true}));
	}
	
	// LITENER ============================================================================
	
	protected void _onButtonPlayClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		// When no track is selected, the button only jiggles and nothing is saved, logged or
		// queued.
		if(_selectedTrackId == string.Empty || _selectedButton == null)
		{
			WMTweenUtils.jiggleRotation(_playButton, _tween, 0.5f, 0.2f, 0f);
			return;
		}
		
		// save selected track
		_savePrefTrack();
		
		// data log
		string action = "started race";
		string label;
		
		// The log label reads the cup flag again from shared state; the zone and track names are
		// used only outside cup mode.
		if(RalnoTec.instance.getBool("bool_cup_selected"))
		{
			label = "Grand Prix";
		}
		else
		{
			label = "Zone: " + ConstantsGameplay.getDataForWorldId(_selectedWorldId).name + ", Track: " + ConstantsGameplay.xmlStringToName(_selectedTrackId);
		}

		// The label also needs player, car and both perk data lookups to return objects, since
		// each one's name is read directly.
		label += ", Racer: " + ConstantsGameplay.getDataForSelectedPlayer().name + ", Kart: " + ConstantsGameplay.getDataForSelectedCar().name + ", Perk 1: " + ConstantsGameplay.getDataForPerkId(_selectedPerk1Id).name + ", Perk 2: " + ConstantsGameplay.getDataForPerkId(_selectedPerk2Id).name;
		
		DataLogger.logGameAction(action, label, "gameplay started");

		// save
		DataManager.save();
		
		// In cup mode a race starts only when the selected cup id is "id_cup_race"; any other cup
		// saves and logs but queues nothing and dispatches nothing.
		if(_cupSelected)
		{
			if(_selectedTrackId == "id_cup_race")
			{
				//queue worlds
				ConstantsApp.addWorldToQueue("id_world_1", "id_race_1_1");
				ConstantsApp.addWorldToQueue("id_world_2", "id_race_2_1");
				ConstantsApp.addWorldToQueue("id_world_3", "id_race_3_1");
				ConstantsApp.addWorldToQueue("id_world_4", "id_race_4_1");
				ConstantsApp.addWorldToQueue("id_world_5", "id_race_5_1");
				ConstantsApp.addWorldToQueue("id_world_6", "id_race_6_1");
				
				_dispatchFlowEvent("flow_open_start_race");
				RalnoTec.instance.sound.playClip("ui_button_go");
			}
		}
		else
		{
			//queue single track
			ConstantsApp.addWorldToQueue(_selectedWorldId, DataCloud.instance.getString("string_pref_track"));
			
			_dispatchFlowEvent("flow_open_start_race");
			RalnoTec.instance.sound.playClip("ui_button_go");
		}
	}
	
	protected void _onButtonBackClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		_dispatchFlowEvent("flow_racer_to_world");
	}
	
	protected void _onButtonCarClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		_dispatchFlowEvent("flow_racer_to_cars");
	}
	
	protected void _onButtonCharacterClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		_dispatchFlowEvent("flow_racer_to_character");
	}
	
	protected void _onButtonPerksClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		_dispatchFlowEvent("flow_racer_to_perks");
	}
	
	protected void _onButtonTrackClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		object value = null;
		
		// Clicks carry a data dictionary; without one the click is ignored.
		Dictionary<string, object> dict = pEvent.data;
		if(dict == null)
		{
			return;
		}
		
		value = null;
		// A missing "button" entry is only logged. The null value that follows makes the locked
		// check below throw.
		if(!dict.TryGetValue("button", out value))
		{
			Debug.LogError("[ScreenEditRacer](_onButtonTrackClick) Invalid button data.");
		}
		
		ButtonFlip button = value as ButtonFlip;
		// Locked buttons never become selected; they jiggle and open the lock popup instead.
		if(button.locked)
		{
			_onButtonLockClick(dict, button);
			return;
		}
		
		// Clicking the button that is already selected only jiggles it.
		if(button == _selectedButton)
		{
			WMTweenUtils.jiggleRotation(button, _tween, 0.5f, 0.2f, 0f);
			return;
		}
		
		value = null;
		if(!dict.TryGetValue("trackData", out value))
		{
			Debug.LogError("[ScreenEditRacer](_onButtonTrackClick) Invalid button data.");
		}
		
		TrackDefData trackData = value as TrackDefData;
		
		// set selected track string
		_selectedTrackId = trackData.id;
		
		// Starts the cover, move, text change and cover-off sequence; the title text changes only
		// once the cover has reached the frame.
		_doCoverIn(trackData.name);
		
		// flip on second click
		if(button != _selectedButton)
		{
			// do the deselected state
			if(_selectedButton != null)
			{
				// The old selection is passed together with the new button, so
				// _checkForSelectedButton can tell the deselect case from the select case made on
				// the next line.
				_checkForSelectedButton(_selectedButton, button);
			}
			
			// do the selected state
			_checkForSelectedButton(button, button);
			
			// selection
			_selectedButton = button;
		}
		
		// do the animation
		_doGoJump();
	}
	
	protected void _onButtonLockClick(Dictionary<string, object> pDict, ButtonBase pTargetButton)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		if(!_isOnTop)
		{
			return;
		}
		
		// The lock click repeats the open and on-top checks so it can also be called on its own.
		WMTweenUtils.jiggleRotation(pTargetButton, _tween, 0.5f, 0.2f, 0f);
		
		object value = null;
		if(!pDict.TryGetValue("trackData", out value))
		{
			Debug.LogError("[ScreenEditRacer](_onButtonLockClick) Invalid button data.");
		}
		
		TrackDefData trackData = value as TrackDefData;
		
		// Opens the popup near the button: x is the button's world x, and y is negated, as in the
		// tutorial entries.
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", new object[] { "id", "flow_open_popup", "data", trackData, "button", pTargetButton, "x", pTargetButton.rootTransform.position.x, "y", -pTargetButton.rootTransform.position.y}));
	}
	
	// TUTORIAL ===========================================================================
	
	private void _checkTutorial()
	{
		// Set whenever any tutorial entries are queued; only then is the tutorial shown.
		bool flagPanTo = false;
		
		// racer, car, perk
		if(DataCloud.instance.getBool("bool_tut_edit_racer"))
		{
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _characterButton.rootTransform.position.x, "y", -_characterButton.rootTransform.position.y, "text", "Tap here to\npick your racer!", "flagPause", false})));
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _carButton.rootTransform.position.x, "y", -_carButton.rootTransform.position.y, "text", "Tap here to\npick your kart!", "flagPause", false})));
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _perksButton.rootTransform.position.x, "y", -_perksButton.rootTransform.position.y, "text", "Tap here to\npick your power up!", "flagPause", false})));
			flagPanTo = true;
		}
		
		// race/cup
		if(!_cupSelected && DataCloud.instance.getBool("bool_tut_edit_racer_race"))
		{
			// Uses race buttons 0, 1, 2, 4 and 6, so track mode needs at least seven buttons in
			// that order when this tutorial flag is set, or the list index throws.
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _raceButtons[0].rootTransform.position.x, "y", -_raceButtons[0].rootTransform.position.y, "text", "This is Race Mode.", "flagPause", false})));
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _raceButtons[1].rootTransform.position.x, "y", -_raceButtons[1].rootTransform.position.y, "text", "This is Elimination Mode.", "flagPause", false})));
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _raceButtons[2].rootTransform.position.x, "y", -_raceButtons[2].rootTransform.position.y, "text", "These are the Coin\nChallenges.", "flagPause", false})));
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _raceButtons[4].rootTransform.position.x, "y", -_raceButtons[4].rootTransform.position.y, "text", "These are the Boost\nChallenges.", "flagPause", false})));
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _raceButtons[6].rootTransform.position.x, "y", -_raceButtons[6].rootTransform.position.y, "text", "These are the Missile\nMania Challenges.", "flagPause", false})));
			// Each mode's flag is cleared as soon as its entries are queued, so they are shown
			// only once.
			DataCloud.instance.setBool("bool_tut_edit_racer_race", false);
			
			flagPanTo = true;
		}
		else if(_cupSelected && DataCloud.instance.getBool("bool_tut_edit_racer_cup"))
		{
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _raceButtons[0].rootTransform.position.x, "y", -_raceButtons[0].rootTransform.position.y, "text", "This is the Cup Race.", "flagPause", false})));
			DataCloud.instance.setBool("bool_tut_edit_racer_cup", false);
			
			flagPanTo = true;
		}
		
		// world select
		if(DataCloud.instance.getBool("bool_tut_edit_racer"))
		{
			ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[] {"type", TUTORIAL_TYPE.POPUP, "goal", TUTORIAL_GOAL.CLICK, "x", _backButton.rootTransform.position.x, "y", -_backButton.rootTransform.position.y, "text", "Tap here to\nreturn to World Select.", "flagPause", false})));
		}
		
		// show tutorial
		if(flagPanTo)
		{
			// Shows the queued tutorial popups only when at least one group of entries was added.
			ConstantsApp.showTutorial(false);
		}
		
		// force set this once it's done!
		DataCloud.instance.setBool("bool_tut_edit_racer", false);
	}
	
	// CHECKS =============================================================================
	
	private void _addProgressToButton(ButtonBase pButton, WorldDefData pData)
	{
		// Per-world fist counts for races and challenges, stored under keys built from the world
		// id; together they drive the fill of the progress bar.
		int fist_race = DataCloud.instance.getInt("int_race_fist_" + pData.id);
		int fist_chal = DataCloud.instance.getInt("int_chal_fist_" + pData.id);
		
		
		// All three start true. An empty track list, or one that holds only skipped types, leaves
		// every trophy earned.
		bool bronze = true;
		bool silver = true;
		bool gold = true;
		
		// check each trophy
		foreach(TrackDefData trackData in pData.tracks.Values)
		{
			if(trackData.type == RACE_TYPE.EXHIBITION_SPLASH || trackData.type == RACE_TYPE.TUTORIAL)
			{
				continue;
			}
			
			// Trophies are checked in a cascade: gold needs 3 fists on every track, then silver
			// needs 2, then bronze needs 1. For fists [3,2,1], gold fails on the second track (2 >
			// 2 is false), silver fails on the third (1 > 1), and bronze holds (1 > 0), so only
			// bronze stays true.
			if(gold)
			{
				gold = gold && trackData.fistsEarned > 2;
			}
			
			if(! gold && silver)
			{
				silver = silver && trackData.fistsEarned > 1;
			}
			
			if(! silver && bronze)
			{
				bronze = bronze && trackData.fistsEarned > 0;
			}
			
			// Once bronze fails, no later track can change the result, so the loop stops.
			if(! bronze)
			{
				break;
			}
		}
		
		// ribbon
		pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/icons/worlds/progress/UIProgressFBBar", "x", -0.17f, "y", 3f, "z", -0.25f})));
		pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/icons/worlds/progress/UIProgressInfoBox", "x", -0.17f, "y", 3.85f, "z", -0.25f})));
		pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/icons/worlds/progress/UIProgressBar", "x", -0.17f, "y", 3.85f, "z", -0.27f})));
		pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/icons/worlds/progress/UIProgressCap", "x", -1.05f, "y", 3.85f, "z", -0.29f})));
		
		// prize
		if(bronze)
		{
			DataLogger.logGameAction("unlock all trophies", pData.name, "goal achieved");
			pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophyBronze", "x", -0.84f, "y", 3f, "z", -0.27f, "scale", 0.5f, "order", 2})));
		}
		if(silver)
		{
			pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophySilver", "x", -0.17f, "y", 3f, "z", -0.27f, "scale", 0.5f, "order", 2})));
		}
		if(gold)
		{
			DataLogger.logGameAction("unlock gold all trophies", pData.name, "goal achieved");
			pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophyGold", "x", 0.46f, "y", 3f, "z", -0.27f, "scale", 0.5f, "order", 2})));
		}
		
		// Fraction of the world's total fists earned, used directly as the fill's x scale; half
		// the total gives a fill at half width.
		float progress = ((float)fist_race + (float)fist_chal) / ConstantsApp.TOTAL_FISTS_PER_WORLD;
		Element innerBar = pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/icons/worlds/progress/UIProgressFill", "scaleX", progress, "x", -1.04f, "y", 3.85f, "z", -0.29f})));
		
		// cap
		float widthOffset = innerBar.rootBounds.x + 0.01f;
		pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {"asset", "Prefabs/UI/icons/worlds/progress/UIProgressCap", "scaleX", -1f, "x", -1.04f + widthOffset, "y", 3.85f, "z", -0.29f})));
	}
	
	// COVER ANIMATION ====================================================================
	
	// cover in
	private void _doCoverIn(string pTrackName)
	{
		// Slides the cover onto the title frame over 0.2 s and then hands the new name on to
		// _doTrackNameChange.
		_tween.tween(_selectionCover.pos, 0.2f, WMTweener.tweenDict(new object[]{"x", _selectionFrame.pos.x}), true, "quad", 0f, "def").onComplete(_doTrackNameChange, new object[] {pTrackName});
	}
	
	// title change
	private void _doTrackNameChange(params object[] pParams)
	{
		string title = pParams[0].ToString();
		float scale = 0.35f;
		
		// Longer names are drawn smaller: 13 characters keep 0.35 scale, while 14 or more drop to
		// 0.3.
		if(title.Length > 13)
		{
			scale = 0.3f;
		}
		
		_trackDisplay.setText(title);
		_trackDisplay.renderable.scaleX = _trackDisplay.renderable.scaleY = scale;
		
		_doCoverOut();
	}
	
	// cover out
	private void _doCoverOut()
	{
		// Slides the cover back out to x 8.9 over 0.2 s, uncovering the new title.
		_tween.tween(_selectionCover.pos, 0.2f, WMTweener.tweenDict(new object[]{"x", 8.9f}), true, "quad", 0f, "def");
	}
	
	// INPUTS =============================================================================
	
	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		// go back!
		if(RalnoTec.instance.input.getInputFresh("input_escape"))
		{
			// Passes a null event, which the back handler never reads, so the escape key is
			// subject to the same open and on-top checks as the button.
			_onButtonBackClick(null);
		}
	}
	
	// CONTROLS >>
	
	protected void _onButtonLeftClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		// Paging only happens off the first page. Landing on it disables the left arrow, and any
		// move left re-enables the right arrow.
		if(!_book.isOnFirstPage())
		{
			_book.pageLeft();
			
			if(_book.isOnFirstPage())
			{
				_leftArrowButton.disable();
			}
			
			_rightArrowButton.enable();
		}
	}
	
	protected void _onButtonRightClick(WMEvent pEvent)
	{
		if(_state != SCREEN_STATE.OPEN)
		{
			return;
		}
		
		// Mirrors the left arrow: landing on the last page disables the right arrow, and any move
		// right re-enables the left arrow.
		if(!_book.isOnLastPage())
		{
			_book.pageRight();
			
			if(_book.isOnLastPage())
			{
				_rightArrowButton.disable();
			}
			
			_leftArrowButton.enable();
		}
	}
}
