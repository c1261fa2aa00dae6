/*
 * Drives a world-selection menu: a carousel with one tray per world plus a final tray holding a
 * cup button, along with options and about buttons and an ad banner and tile while the screen is
 * shown. The constructor subscribes _onEventInput to global input, which turns pointer drags into
 * carousel spins and the escape input into quitting the application; dispose removes that
 * subscription. _buildScreen reads the world dictionary from shared state, adds an icon and a
 * progress display to each world button, and starts the carousel at the previously selected world.
 * A world or cup click clears _flagAcceptInput, writes shared flags, and dispatches
 * "flow_world_to_racer", directly for the cup and after a 0.5 s timer for a world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenSelectWorld : ScreenMainUI {
  
  /// <summary>
  /// _selectedButton is the world button currently drawn flipped; _selectedIndex is the carousel
  /// position of the selected world, used only once, when the carousel starts.
  /// </summary>
  private Element _worldIcon;
  private ButtonBase _optionButton;
  private ButtonBase _aboutButton;
  private ButtonBase _selectedButton;
  private List<Element> _worldTrays;
  private int _currentWorldPage;
  private int _selectedIndex;
  /// <summary>
  /// Vertical spacing between rows on a tray; with one row per tray every button lands at y 0.
  /// </summary>
  private float _pageSpacing = 5.5f;
  /// <summary>
  /// Set to false by a world or cup click and never set back to true in this class, so after one
  /// choice all further world clicks, cup clicks and swipes are ignored until the screen is
  /// rebuilt.
  /// </summary>
  private bool _flagAcceptInput = true;
  private Carousel _carousel;
  
  /// <summary>
  /// The input subscription is made here, not in _addEventListeners, so it lasts from construction
  /// until dispose, whatever the screen's state.
  /// </summary>
  public ScreenSelectWorld(Dictionary<string, object> pDict) : base(pDict) {
    RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_toggle_display_rot", "flag", false));
    RalnoTec.instance.input.inputEvent += _onEventInput;
  }
  
  protected override void _buildScreen(Dictionary<string, object> pDict) {
    // Called before anything is added to the inherited _leftTray and _tray.
    base._buildScreen(pDict);
    
    RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_ui_screen_change", "id", _id));
    // Cleared on every build so that a cup choice from an earlier visit does not carry over; the
    // cup handler sets it back to true.
    RalnoTec.instance.setBool("bool_cup_selected", false);
    
    // Both ads opened here are closed in _closeScreen.
    NativeBridge.OpenMoPubAd(ConstantsApp.tileXpromo , AdType.TILE);
    NativeBridge.OpenMoPubAd(ConstantsApp.bannerMainMenu , AdType.BANNER);
    
    _worldIcon = _leftTray.addElement(new Element(
      WMUtils.dictionaryFromStringsandValues(
        "asset", "Prefabs/UI/misc/TitleFrame",
        "x", 6.5f,
        "y", -ConstantsApp.VIEW_H+1.5f )));
    
    _worldIcon.addElement(
      new SpriteElement(
        WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/select_world/Sprite", "sprite", "World", "x", 3f, "z", -0.25f, "scaleX", 0.9f, "scaleY", 0.9f)
        ));
    
    _worldIcon.addElement(
      new Element(
        WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/headers/SelectWorld",
        "z", -0.25f)
        ));
    
    _optionButton = _leftTray.addElement(new ButtonBase(
      _tween,
      WMUtils.dictionaryFromStringsandValues(
        "asset", "Prefabs/UI/XD_buttons/UIButtonSmallDiamond",
        "x", 2.45f,
        "y", -ConstantsApp.VIEW_H+4.1f
      ))) as ButtonBase;
      
    _optionButton.addElement(
      new SpriteElement(
        WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Options", "z", -0.25f)
        ));
    
    _optionButton.addElement(
      new SpriteElement(
        WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", -10f, "order", -1)
        ));
        
    _optionButton.setScale(0.8f, 0.8f, 0.8f);
    _optionButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonOptionClick);
    
    _aboutButton = _leftTray.addElement(new ButtonBase(
      _tween,
      WMUtils.dictionaryFromStringsandValues(
        "asset", "Prefabs/UI/XD_buttons/UIButtonSmallDiamond",
        "x", 2.45f,
        "y", -ConstantsApp.VIEW_H+6.7f
      ))) as ButtonBase;
      
    _aboutButton.addElement(
      new SpriteElement(
        WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/select_world/Sprite", "sprite", "ButtonAbout", "z", -0.25f, "rotZ", -9.5f)
        ));
        
    _aboutButton.setScale(0.8f, 0.8f, 0.8f);
    _aboutButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonAboutClick);
    
    // Keys are copied into a list so that a flat page index can be mapped to a world id; that
    // index follows the dictionary's enumeration order.
    Dictionary<string, WorldDefData> worldDict = RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
    List<string> worldList = new List<string>();
    
    foreach (string key  in worldDict.Keys) {
      worldList.Add(key);
    }
    
    // One slot per tray, so numTrays = ceil((count + 1) / 1) = count + 1, with the extra tray
    // holding the cup button. For example, 6 worlds give 7 trays: trays 0 to 5 hold worlds and
    // tray 6 holds the cup.
    float numTotal = worldDict.Count;
    int numCols = 1;
    int numRows = 1;
    float numPerTray = numRows * numCols;
    int numTrays = Convert.ToInt32(Mathf.Ceil((numTotal+1)/numPerTray));
    
    _worldTrays = new List<Element>();
    Vector3 left;
    Vector3 tilt;
    
    // The carousel's left edge and tilt depend on screen aspect: 16:9 uses x -7.25 with a 30°
    // tilt, 4:3 uses x -4 with 20°, and any other aspect uses x -5.25 with 20°.
    if (WMUtils.isAspect16x9()) {
      left = new Vector3(-7.25f, -0.5f, 2f);
      tilt = new Vector3(30f, 0f, 0f);
    } else if (WMUtils.isAspect4x3()) {
      left = new Vector3(-4f, -0.5f, 2f);
      tilt = new Vector3(20f, 0f, 0f);
    } else {
      left = new Vector3(-5.25f, -0.5f, 2f);
      tilt = new Vector3(20f, 0f, 0f);
    }
    
    _carousel = new Carousel(_tween, 
      WMUtils.dictionaryFromStringsandValues(
        "deltaX", 5f,
        "numTotal", numTrays,
        "left", left,
        "outOffset", tilt
    ));
    
    // Stays 0 unless a world matching _selectedWorldId is found below, so the carousel starts on
    // the first world by default.
    _selectedIndex = 0;
    
    for (int i = 0; i < numTrays; i++) {
      // create a new tray for world buttons
      _worldTrays.Add(_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "WorldTray"+i))));
      
      ButtonFlip button;
      float row;
      int index;
      string key = string.Empty;
      
      for (int j = 0; j < numPerTray; j++) {
        // j / numCols is integer division; with numCols 1 the row equals j * 5.5, and because
        // numPerTray is 1 only j = 0 runs.
        row = Mathf.Floor(j/numCols)*_pageSpacing;
        // Every tray except the last holds a world; the else branch builds the cup button on the
        // last tray.
        if (i < numTrays-1) {
          index = Convert.ToInt32(i*numPerTray + j);
          // Stops once the world list runs out; with one slot per tray and i below count this
          // never triggers.
          if (index == numTotal) {
            break;
          }
          // The world data is also packed into "dispatchData", which is how _onButtonWorldClick
          // later reads "worldData" from the click event.
          key = worldList[index];
          // add button here
          button = new ButtonFlip(
            _tween, WMUtils.dictionaryFromStringsandValues(
              "asset", "Prefabs/UI/XD_buttons/UIButtonWorldSelect",
              "x", 0f, 
              "y", row, 
              "dispatchData", WMUtils.dictionaryFromStringsandValues("worldData", worldDict[key])
          ));
          button.setScale(1f, 1f, 1f);
          _worldTrays[i].addElement(button);
          _setButtonIconAndDispatch(button, worldDict[key]);
          
          // The stored selection is shown by mirroring the button (negative scaleX, rotationY 180)
          // and swapping its children, and its index becomes the carousel's start position.
          if (_selectedWorldId == key) {
            button.renderable.scaleX *= -1f;
            button.renderable.rotationY = 180f;
            button.swapChildren(-1f);
            _selectedButton = button;
            _selectedIndex = index;
          }
          
        } else {
          ButtonFlip cupButton = new ButtonFlip(
            _tween, WMUtils.dictionaryFromStringsandValues(
              "asset", "Prefabs/UI/XD_buttons/UIButtonWorldSelect",
              "x", 0f, 
              "y", row
          ));
          // The cup button gets no dispatchData and uses its own handler, so it never reaches
          // _onButtonWorldClick.
          cupButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCupsClick);
          cupButton.addElement(
            new Element(
              WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/icons/worlds/UICupIcon",
                "z", -0.25
          )));
          _worldTrays[i].addElement(cupButton);
        }
      }
      
      _carousel.addElement(_worldTrays[i]);
    }

    // Runs after every tray has been added, so the index refers to a filled carousel.
    _carousel.startAt(_selectedIndex);
  }
  
  public override void dispose () {
    // Must mirror the constructor's subscription; if it were missing, the global input source
    // would keep calling into this disposed screen.
    RalnoTec.instance.input.inputEvent -= _onEventInput;
    _carousel.dispose();
    _carousel = null;
    
    _worldIcon = null;
    _optionButton = null;
    _aboutButton = null;
    _worldTrays = null;
    _selectedButton = null;   
    
    base.dispose();
  }

  protected override void _addEventListeners()  {
    base._addEventListeners();
  }
  
  protected override void _removeEventListeners()  {
    base._removeEventListeners();
  }

  /// <summary>
  /// The carousel tween and the 0.6 s timer run in parallel; _onOpenComplete fires on the timer,
  /// not when the carousel tween finishes.
  /// </summary>
  protected override void _openScreen()  {
    base._openScreen();
    _carousel.tweenIn();
    _tween.timer(0.6f).onComplete(_onOpenComplete);
  }
  
  protected override void _onOpenComplete(params object[] pParams) {
    base._onOpenComplete(pParams);
  }
  
  /// <summary>
  /// Closes both ads opened in _buildScreen, then waits a 0.5 s timer before reporting closed.
  /// </summary>
  protected override void _closeScreen()  {
    base._closeScreen();
    _carousel.tweenOut();
    NativeBridge.CloseMoPubBanner(ConstantsApp.bannerMainMenu);
    NativeBridge.CloseMoPubBanner(ConstantsApp.tileXpromo);
    _tween.timer(0.5f).onComplete(_onCloseComplete);
  }
  
  /// <summary>
  /// Every world button gets the click listener, locked or not. Unlocked worlds get an icon chosen
  /// by mapping their id to a property; a property outside the six listed cases leaves assetString
  /// empty, so no icon is added. Locked worlds always get the locked icon. The progress display is
  /// added in every case.
  /// </summary>
  private void _setButtonIconAndDispatch(ButtonBase pButton, WorldDefData pData) {
    string assetString = string.Empty;
    
    pButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonWorldClick);
    
    if (!pData.locked) {
      switch (ConstantsGameplay.xmlStringToProperty(pData.id)) {
        case PROPERTY.PHINEAS_AND_FERB:
          assetString = "Prefabs/UI/icons/worlds/UIDansvilleIcon";
          break;
          
        case PROPERTY.GRAVITY_FALLS:
          assetString = "Prefabs/UI/icons/worlds/UIGFIcon";
          break;
          
        case PROPERTY.KICKIN_IT:
          assetString = "Prefabs/UI/icons/worlds/UIKickinItIcon";
          break;
          
        case PROPERTY.LAB_RATS:
          assetString = "Prefabs/UI/icons/worlds/UILabRatsIcon";
          break;
          
        case PROPERTY.MIGHTY_MED:
          assetString = "Prefabs/UI/icons/worlds/UIMightyMedIcon";
          break;
          
        case PROPERTY.SW_LOTHAL:
          assetString = "Prefabs/UI/icons/worlds/UILothalIcon";
          break;
      }
    } else {
      assetString = "Prefabs/UI/icons/worlds/UIWorldLockedIcon";
    }
    
    if (assetString != string.Empty) {
      pButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
        "asset", assetString,
        "z", -0.25f
        )));
    }
    
    _addProgressToButton(pButton, pData);
  }
  
  /// <summary>
  /// Builds the trophy and fist-progress display on top of a world button from the world's track
  /// results and the stored fist counts.
  /// </summary>
  private void _addProgressToButton(ButtonBase pButton, WorldDefData pData) {
    int raceFists = DataCloud.instance.getInt("int_race_fist_"+pData.id);
    int challengeFists = DataCloud.instance.getInt("int_chal_fist_"+pData.id);
    
    bool bronze = true;
    bool silver = true;
    bool gold = true;
    
    // Exhibition-splash and tutorial tracks are skipped. After the loop, gold means every counted
    // track has more than 2 fists, silver more than 1, and bronze more than 0. Each tier is tested
    // only once the one above has failed, and a tier that has not failed yet is still true for
    // every earlier track. For example, fists [3, 2, 1]: gold fails on the 2, silver fails on the
    // 1, and only bronze stays true. If no track is counted, all three stay true.
    foreach (TrackDefData track in pData.tracks.Values) {
      if (track.type == RACE_TYPE.EXHIBITION_SPLASH || 
        track.type == RACE_TYPE.TUTORIAL) {
        continue;
      }
      
      if (gold) {
        gold = gold && (track.fistsEarned > 2);
      }
      
      if (!gold && silver) {
        silver = silver && (track.fistsEarned > 1);
      }
      
      if (!silver && bronze) {
        bronze = bronze && (track.fistsEarned > 0);
      }
      
      if (!bronze) {
        break;
      }
    }
    
    pButton.addElement(new Element(
    	WMUtils.dictionaryFromStringsandValues(
    		"asset", "Prefabs/UI/icons/worlds/progress/UIProgressFBBar", 
    		"x", -0.17f, 
    		"y", 3f, 
    		"z", -0.25f
    )));
    
    pButton.addElement(new Element(
    	WMUtils.dictionaryFromStringsandValues(
    		"asset", "Prefabs/UI/icons/worlds/progress/UIProgressInfoBox", 
    		"x", -0.17f, 
    		"y", 3.85f, 
    		"z", -0.25f
    )));
    
    pButton.addElement(new Element(
    	WMUtils.dictionaryFromStringsandValues(
    		"asset", "Prefabs/UI/icons/worlds/progress/UIProgressBar", 
    		"x", -0.17f, 
    		"y", 3.85f, 
    		"z", -0.27f
    )));
    
    pButton.addElement(new Element(
    	WMUtils.dictionaryFromStringsandValues(
    		"asset", "Prefabs/UI/icons/worlds/progress/UIProgressCap", 
    		"x", -1.05f, 
    		"y", 3.85f, 
    		"z", -0.29f
    )));
    
    // The trophies stack, so a gold result also shows bronze and silver, at x -0.84, -0.17 and
    // 0.46.
    if (bronze) {
      pButton.addElement(new SpriteElement(
      		WMUtils.dictionaryFromStringsandValues(
      			"asset", "Prefabs/UI/sprites/edit_racer/Sprite", 
      			"sprite", "TrophyBronze", 
      			"x", -0.84f, 
      			"y", 3f, 
      			"z", -0.27f, 
      			"scale", 0.5f, 
      			"order", 2
      )));
    }
    
    if (silver) {
      pButton.addElement(new SpriteElement(
      		WMUtils.dictionaryFromStringsandValues(
      			"asset", "Prefabs/UI/sprites/edit_racer/Sprite", 
      			"sprite", "TrophySilver", 
      			"x", -0.17f, 
      			"y", 3f, 
      			"z", -0.27f, 
      			"scale", 0.5f, 
      			"order", 2
      )));
    }
    
    if (gold) {
      pButton.addElement(new SpriteElement(
      		WMUtils.dictionaryFromStringsandValues(
      			"asset", "Prefabs/UI/sprites/edit_racer/Sprite", 
      			"sprite", "TrophyGold", 
      			"x", 0.46f, 
      			"y", 3f, 
      			"z", -0.27f, 
      			"scale", 0.5f, 
      			"order", 2
      )));
    }
    
    // Race and challenge fists together, as a fraction of the per-world total clamped to 0 to 1,
    // set the fill's horizontal scale from its left anchor at x -1.04.
    float fistPercent = Mathf.Clamp((raceFists + challengeFists) / ConstantsApp.TOTAL_FISTS_PER_WORLD, 0, 1);
    
    Element progressFill = pButton.addElement(new Element(
    	WMUtils.dictionaryFromStringsandValues(
    		"asset", "Prefabs/UI/icons/worlds/progress/UIProgressFill", 
    		"scaleX", fistPercent,
    		"x", -1.04f, 
    		"y", 3.85f, 
    		"z", -0.29f
    )));
    
    // The closing cap is mirrored (scaleX -1) and placed at the fill's right edge, read from its
    // bounds plus 0.01, so it follows the fill's length.
    float capOffsetX = progressFill.rootBounds.x + 0.01f;
    
    pButton.addElement(new Element(
    	WMUtils.dictionaryFromStringsandValues(
    		"asset", "Prefabs/UI/icons/worlds/progress/UIProgressCap", 
    		"scaleX", -1f,
    		"x", -1.04f + capOffsetX, 
    		"y", 3.85f, 
    		"z", -0.29f
    )));
  }
  
  /// <summary>
  /// _flagAcceptInput is checked before the state, so once a world or cup has been chosen this does
  /// nothing. It resets the cup points and time in shared state before moving on to racer
  /// selection.
  /// </summary>
  protected void _onButtonCupsClick(WMEvent pEvent) {
    
    if (!_flagAcceptInput) {
      return;
    }
    
    switch (_state) {
      case SCREEN_STATE.OPEN:
        _flagAcceptInput = false;
        RalnoTec.instance.setBool("bool_cup_selected", true);
        RalnoTec.instance.setInt("int_cup_points", 0);
        RalnoTec.instance.setFloat("float_cup_time", 0);
        _dispatchFlowEvent("flow_world_to_racer");
        break;
    }
  }
  
  protected void _onButtonOptionClick(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        _dispatchFlowEvent("flow_open_options");
        break;
    }
  }
  
  protected void _onButtonAboutClick(WMEvent pEvent) {
    switch (_state) {
      case SCREEN_STATE.OPEN:
        _dispatchFlowEvent("flow_open_about");
        break;
    }
  }
  
  /// <summary>
  /// Also blocked while the carousel reports it is not ready, so a click during a spin is ignored.
  /// </summary>
  protected void _onButtonWorldClick(WMEvent pEvent) {
    
    if (!_flagAcceptInput || !_carousel.flagReady) {
      return;
    }

    switch (_state) {
      case SCREEN_STATE.OPEN:
        _flagAcceptInput = false;
        RalnoTec.instance.setBool("bool_cup_selected", false);
        
        object objectData = null;
        Dictionary<string, object> pData = pEvent.data as Dictionary<string, object>;
         
        if (pData == null) {
          return;
        }
        
        objectData = null;
        
        // A missing key is only logged; the cast below then yields null, and the selection swap is
        // skipped for a null button.
        if (!pData.TryGetValue("button", out objectData)) {
          Debug.LogError("[ScreenSelectWorld](_onButtonWorldClick) Invalid button data.");
        }
        
        ButtonBase pButton = objectData as ButtonBase;
        
        objectData = null;
        
        if (!pData.TryGetValue("worldData", out objectData)) {
          Debug.LogError("[ScreenSelectWorld](_onButtonWorldClick) Invalid button data.");
        }
        
        WorldDefData worldData = objectData as WorldDefData;
        
        // The old selection is passed to _checkForSelectedButton first, then the new button, and
        // only then does _selectedButton move, so the old button is handled while it is still
        // recorded as selected.
        if (pButton != null && pButton != _selectedButton) {
          if (_selectedButton != null) {
            _checkForSelectedButton(_selectedButton, pButton);
          }
          _checkForSelectedButton(pButton, pButton);
          _selectedButton = pButton;
        }
        
        _selectedWorldId = worldData.id;
        
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_world_screen_change", "worldId", _selectedWorldId));
        _savePrefWorld();
        // The 0.5 s delay lets the selection change be seen before "flow_world_to_racer" is
        // dispatched.
        _tween.timer(0.5f).onComplete(_onWorldClickTimerComplete);
        break;
    }
  }
  
  private void _onWorldClickTimerComplete(params object[] pParams) {
    _dispatchFlowEvent("flow_world_to_racer");
  }
  
  private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer) {
    // Checked before the pointer guards, so escape quits whenever this screen is on top, even for
    // input events without a pointer.
    if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop) {
      Application.Quit();
    }
    
    // Pointer input is dropped while it lies over the options or about button, so tapping them
    // does not also spin the carousel.
    if (pPointer == null || !_isOnTop || !_flagAcceptInput || _optionButton.containsInput || _aboutButton.containsInput) {
      return;
    }
    
    switch (pInput) {
      case "input_mouse":
        switch (pPhase) {
          case INPUT_PHASE.MOVE:
            // A move starts a spin only while the pointer is held and the carousel is ready; the
            // swipe direction is read from the pointer.
            if (!pPointer.down || !_carousel.flagReady) {
              return;
            }
            
            switch (pPointer.swipe) {
              case POINTER_SWIPE.LEFT:
                _onSwipeLeft();
                break;
                
              case POINTER_SWIPE.RIGHT:
                _onSwipeRight();
                break;
            }
            break;

          case INPUT_PHASE.UP:
            // Releasing the pointer marks the carousel ready again and clears the pointer's
            // consumed flag, so the next drag can spin it.
            _carousel.flagReady = true;
            pPointer.consumed = false;
            break;
        }
        break;
    }
  }
  
  /// <summary>
  /// A right swipe spins the carousel left and a left swipe spins it right, so the content follows
  /// the finger.
  /// </summary>
  private void _onSwipeRight () {
    _carousel.spinLeft(0);
  }
  
  private void _onSwipeLeft () {
    _carousel.spinRight(0);
  }
  
  public override void update (float dt) {
    base.update(dt);
  }
}
