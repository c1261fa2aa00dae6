/*
 * Runs the car-picker screen: a title and back button on the left tray, and pages of car buttons
 * with arrows and a selected-name frame on the right tray. _buildScreen reads the car dictionary
 * and splits it into pages of up to twelve buttons. It flips the button of the current car and
 * hooks every button to _onButtonCarClick. Arrow handlers slide one page out and the next page in,
 * tracking _currentCarPage. Picking an unlocked car updates _selectedCarId, plays a cover wipe
 * that swaps the name, and raises "event_car_change". A locked car raises a popup flow event
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
public class ScreenSelectCar : ScreenMainUI
{
    private TextElement _carDisplay;
    private List<Element> _carTrays;
    private int _currentCarPage;
    private ButtonBase _backButton;
    private ButtonBase _leftArrowButton;
    private ButtonBase _rightArrowButton;
    private ButtonBase _selectedButton;
    private Element _backFrame;
    private Element _titleFrame;
    private Element _selectionFrame;
    private Element _selectionCover;

    /// <summary>
    /// The visible page rests at x -5, and every other page waits at x 5, whichever way it left.
    /// </summary>
    private float _pageInPosX = -5f;
    private float _pageOutPosX = 5f;
    private float _pageSpacing = 2.3f;

    public ScreenSelectCar(Dictionary<string,object> pDict):base(pDict)
    {
        RalnoTec.instance.input.inputEvent += _onEventInput;
    }
    protected override void _buildScreen(Dictionary<string,object> pDict)
    {
        base._buildScreen(pDict);

        // Announces this screen's id as soon as the base layout is built.
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_ui_screen_change", "id", _id));

        _titleFrame = _leftTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/misc/TitleFrame",
                "x", 3f,
                "y", -ConstantsApp.VIEW_H + 1.5f
                )));
        _titleFrame.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/fonts/headers/PickYourCar",
                "z", -.25f
                )));

        //BACK FRAME
        _backFrame = _leftTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "id", "BackFrame",
                "x", 1f,
                "y", ConstantsApp.VIEW_H - 3.75f,
                "scale", .8f
                )));
        _backFrame.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_frames/UILongMechArm2",
                "x", 2f
                )));
        _backButton = _backFrame.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                "x", 2.1f,
                "y", -1.6f
                ))) as ButtonBase;
        _backButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Back",
                "z", -.25f
                )));
        _backButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
            "asset", "Prefabs/UI/sprites/misc/Sprite",
            "sprite", "ButtonBG",
            "z", -.25f,
            "rotZ", 315f,
            "order", -1
            )));
        // The back button starts at zero scale, and _onLeftIn tweens it to full size.
        _backButton.renderable.scaleX = _backButton.renderable.scaleY = 0f;
        
        //CARS
        Dictionary<string,CarDefData> data = RalnoTec.instance.getObject("object_car_dict") as Dictionary<string,CarDefData>;
        // Car order on the pages follows the order in which the dictionary returns its keys.
        List<string> idList = new List<string>();
        foreach(string id in data.Keys)
        {
            idList.Add(id);
        }
        // Worked example: with 14 cars, perPage is 12 and pageCount is Ceil(14/12) = 2, so page 0
        // holds twelve buttons and page 1 holds two. offsetX is -((3-1)/2)*2.3 = -2.3.
        float carCount = data.Count;
        int wide = 4;
        int high = 3;
        float perPage = wide*high;
        float pageCount = Mathf.Ceil(carCount/perPage);
        float offsetX = -((high-1f)/2f)*_pageSpacing;

        _carTrays = new List<Element>();

        for(int p=0;p<pageCount;p++)
        {
            // Only page 0 starts at the in position; the other pages are placed off to the side at
            // _pageOutPosX.
            _carTrays.Add(_rightTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                    "id", "carTray"+p.ToString(),
                    "x", p==0?_pageInPosX:_pageOutPosX,
                    "y", -ConstantsApp.VIEW_H + 4.25f
                    ))));
            ButtonFlip btnTemp;
            float getX;
            float getY=0f;
            int getIndex;
            string getId = string.Empty;
            for(int n=0;n<perPage;n++)
            {
                // Global car index for this slot; for example, page 1, slot 1 gives 12+1 = 13.
                getIndex = System.Convert.ToInt32(p*perPage+n);
                // Stops filling the last page once every car has a button; with 14 cars, page 1
                // stops at n = 2.
                if(getIndex==carCount) break;
                getId = idList[getIndex];
                // Buttons fill rows of three: n%3 picks the column at x -2.3, 0 or 2.3. Integer
                // n/3 picks the row, so slots 0 to 11 land at y 0, 2.3, 4.6 and 6.9.
                getX = offsetX+(n%high)*_pageSpacing;
                getY = Mathf.Floor((n/high))*_pageSpacing;
                btnTemp = new ButtonFlip(_tween,WMUtils.dictionaryFromStringsandValues(
                    "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                    "x", getX,
                    "y", getY,
                    "dispatchData", WMUtils.dictionaryFromStringsandValues("carData", data[getId])
                    ));
                btnTemp.setScale(.8f,.8f,.8f);
                _carTrays[p].addElement(btnTemp);
                _setButtonIconAndDispatch(btnTemp,data[getId]);
                // The button of the car that is already chosen starts flipped (mirrored, turned
                // 180 degrees, children swapped) and becomes _selectedButton.
                if(_selectedCarId==getId)
                {
                    btnTemp.renderable.scaleX = -1f;
                    btnTemp.renderable.rotationY = 180f;
                    btnTemp.swapChildren(-1f);
                    _selectedButton = btnTemp;
                }
            }

            // The arm sits 1.5 above the last row filled, because getY still holds the last
            // button's y; a page with only row 0 puts it at 1.5.
            _carTrays[p].addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                    "asset", "Prefabs/UI/XD_frames/UILongMechArm1",
                    "x", -.1f,
                    "y", getY + 1.5f,
                    "scaleX", -.9f,
                    "scaleY", .9f,
                    "scaleZ", .9f
                    )));
        }

        // Page 0 is the one shown at the in position, so navigation starts there.
        _currentCarPage = 0;
        

        //SELECTION FRAME
        _selectionFrame = _rightTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/misc/SubTitleFrame",
                "x", -4.9f,
                "y", -ConstantsApp.VIEW_H + 2f
                )));
        _carDisplay = _selectionFrame.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/fonts/XDBlue_BigMacca",
                "text", string.Empty,
                "scaleX", .35f,
                "scaleY", .35f,
                "x", -2.65f,
                "y", .05f,
                "z", -.25f,
                "order", 1
                ))) as TextElement;
        _carDisplay.setAnchor(TextAnchor.MiddleLeft);
        // Needs _selectedCarId to be a key of the car dictionary, or this lookup throws.
        _testCarNameScale(data[_selectedCarId].name);
        // The cover is a larger copy of the frame drawn in front of it (z -.5); it rests at the x
        // returned for the current car's type.
        _selectionCover = _rightTray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/misc/SubTitleFrame",
                "x", _getSelectionCoverXFromCarType(ConstantsGameplay.xmlStringToCarType(_selectedCarId)),
                "y", _selectionFrame.pos.y,
                "z", -.5f,
                "scaleX", 1.1,
                "scaleY", 1.1,
                "scaleZ", -1.1
                )));
            //ARROW LEFT
        _leftArrowButton = _rightTray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(
                    "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWL",
                    "x", -4.4f,
                    "y", -ConstantsApp.VIEW_H + 13.8f
                    ))) as ButtonBase;
        _leftArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Next",
                "z", -.25f
                )));
        _leftArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
            "asset", "Prefabs/UI/sprites/misc/Sprite",
            "sprite", "ButtonBG",
            "z", -.25f,
            "rotZ", 315f,
            "order", -1
            )));
        _leftArrowButton.setScale(.6f,.6f,.6f);
            //ARROW RIGHT
        _rightArrowButton = _rightTray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(
                    "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                    "x", -2.4f,
                    "y", -ConstantsApp.VIEW_H + 13.8f
                    ))) as ButtonBase;
        _rightArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Next",
                "z", -.25f,
                "scaleX", -1f
                )));
        _rightArrowButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
            "asset", "Prefabs/UI/sprites/misc/Sprite",
            "sprite", "ButtonBG",
            "z", -.25f,
            "rotZ", 315f,
            "order", -1
            )));
        _rightArrowButton.setScale(.6f,.6f,.6f);
        // On the first page there is nothing to the left. With a single page, both arrows are
        // hidden and the right one is disabled.
        _leftArrowButton.disable();

        if(pageCount==1f)
        {
            _rightArrowButton.disable();
            _rightArrowButton.renderable.visible = false;
            _leftArrowButton.renderable.visible = false;
        }
        
        //DISPLAY TRAY
        _leftTray.addElement(new DisplayStatInfo(WMUtils.dictionaryFromStringsandValues(
            "id", "InfoTray",
            "x", 6.75f,
            "y", ConstantsApp.VIEW_H - 1.75f
            ), _tween));
        //event listeners
        _backButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBackClick);
        // Car buttons got their click listener in _setButtonIconAndDispatch, so only navigation
        // buttons are wired here.
        _leftArrowButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonLeftClick);
        _rightArrowButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRightClick);
    }
    public override void dispose()
    {
        RalnoTec.instance.input.inputEvent -= _onEventInput;
        _backButton = null;
        _carDisplay = null;
        _carTrays = null;
        _selectedButton = null;
        _leftArrowButton = null;
        _rightArrowButton = null;
        _titleFrame = null;
        _backFrame = null;
        _selectionFrame = null;
        _selectionCover = null;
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
        // After the base open step, _onOpenComplete fires on a fixed one-second timer rather than
        // on a tween.
        base._openScreen();
        //animate screen to open

        _tween.timer(1f, 0f).onComplete(_onOpenComplete);
    }
    protected override void _onLeftIn(params object[] pParams)
    {
        // Grows the back button from the zero scale set in _buildScreen.
        _tween.tween(_backButton.renderable, .2f, WMTweener.tweenDict("scaleX", 1f, "scaleY", 1f), true, "quad", 0f, "def");
    }
    protected override void _onRightIn(params object[] pParams)
    {
        // Tweens the arrows from their .6 build scale to 1.
        _tween.tween(_rightArrowButton.renderable, .2f, WMTweener.tweenDict("scaleX", 1f, "scaleY", 1f), true, "quad", 0f, "def");
        _tween.tween(_leftArrowButton.renderable, .2f, WMTweener.tweenDict("scaleX", 1f, "scaleY", 1f), true, "quad", 0f, "def");
    }
    protected override void _closeScreen()
    {
        // _onCloseComplete follows after a fixed half second.
        base._closeScreen();
        //animate screen closing
        _tween.timer(.5f, 0f).onComplete(_onCloseComplete);
    }

    //BUTTON ACTIONS
    private void _setButtonIconAndDispatch(ButtonFlip pButton,CarDefData pData)
    {
        // If no icon name is found (empty string), the button gets no icon but is still locked or
        // clickable.
        string icon = ConstantsGameplay.xmlStringToCarIcon(pData.id);
        if(pData.locked)
        {
            if(icon!=string.Empty)
            {
                // A locked car's icon is tinted to 40% grey through its tk2dSprite, and the button
                // is marked locked, which _onButtonCarClick checks.
                Element ic = pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                        "asset", "Prefabs/UI/sprites/select_car/Sprite",
                        "sprite", icon,
                        "z", -.25f
                        )));
                (ic.root.GetComponent("tk2dSprite") as tk2dSprite).color = new Color(.4f,.4f,.4f,1f);
            }
            pButton.locked = true;
            
        }
        else if(icon!=string.Empty)
        {
            pButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(
                    "asset", "Prefabs/UI/sprites/select_car/Sprite",
                    "sprite", icon,
                    "z", -.25f
                    ))); 
        }
        // Every car button, locked or not, reports to the same click handler.
        pButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCarClick);
    }
    protected void _onButtonBackClick(WMEvent pEvent)
    {
        if(_state!=SCREEN_STATE.OPEN) return;
        // The current choice is saved before the flow returns to the racer screen.
        _savePrefCar();
        _dispatchFlowEvent("flow_cars_to_racer");
    }
    protected void _onButtonLeftClick(WMEvent pEvent)
    {
        if(_state!=SCREEN_STATE.OPEN) return;
        // Page 0 is the lower bound. The leaving page slides to x 5, sinks to z 1 and shrinks to
        // .9, while the previous page tweens back in. Reaching page 0 disables the left arrow; the
        // right arrow is enabled again.
        if(_currentCarPage!=0)
        {
            _tween.tween(_carTrays[_currentCarPage].pos, .3f, WMTweener.tweenDict("x",_pageOutPosX, "z", 1f), true, "quad", 0f, "def");
            _tween.tween(_carTrays[_currentCarPage].renderable, .3f, WMTweener.tweenDict(
                "scaleX", .9f,
                "scaleY", .9f
                ), true, "quad", 0f, "def");
            _tweenInCarTray(_currentCarPage-1);
            _currentCarPage--;
            if(_currentCarPage==0)
            {
                _leftArrowButton.disable();
            }
            _rightArrowButton.enable();
        }
    }
    protected void _onButtonRightClick(WMEvent pEvent)
    {
        if(_state!=SCREEN_STATE.OPEN) return;
        // The mirror of the left handler, bounded by the last page index. The leaving page also
        // goes to x 5 but comes forward to z -1 and grows to 1.1. Reaching the last page disables
        // the right arrow.
        if(_currentCarPage!=_carTrays.Count-1)
        {
            _tween.tween(_carTrays[_currentCarPage].pos, .3f, WMTweener.tweenDict("x",_pageOutPosX, "z", -1f), true, "quad", 0f, "def");
            _tween.tween(_carTrays[_currentCarPage].renderable, .3f, WMTweener.tweenDict(
                "scaleX", 1.1f,
                "scaleY", 1.1f
                ), true, "quad", 0f, "def");
            _tweenInCarTray(_currentCarPage+1);
            _currentCarPage++;
            if(_currentCarPage==_carTrays.Count-1)
            {
                _rightArrowButton.disable();
            }
            _leftArrowButton.enable();
        }
    }

    protected void _onButtonCarClick(WMEvent pEvent)
    {
        if(_state!=SCREEN_STATE.OPEN) return;
        object temp = null;
        Dictionary<string,object> dict = pEvent.data;
        if(dict==null) return;
        temp = null;
        // The handler expects the event data to hold the clicked button under "button" and the car
        // definition under "carData".
        if(!dict.TryGetValue("button",out temp))
        {
            Debug.LogError("[ScreenSelectCar](_onButtonCarClick) Invalid button data.");
        }
        ButtonFlip button = temp as ButtonFlip;
        // Locked cars never change the choice; they hand off to the lock popup.
        if(button.locked)
        {
            _onButtonLockClick(dict,button);
            return;
        }
        // Clicking the car already chosen only jiggles the button.
        if(button==_selectedButton)
        {
            WMTweenUtils.jiggleRotation(button,_tween,.5f,.2f,0f);
            return;
        }
        temp = null;
        if(!dict.TryGetValue("carData",out temp))
        {
            Debug.LogError("[ScreenSelectCar](_onButtonCarClick) Invalid button data.");
        }
        CarDefData data = temp as CarDefData;
        // The id changes at once, while the name text changes only after the cover tween ends.
        _selectedCarId = data.id;
        _doCoverIn(data.name);
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_car_change","carId",_selectedCarId));
        if(button!=null && button!=_selectedButton)
        {
            if(_selectedButton!=null)
            {
                // The old and new buttons are passed to _checkForSelectedButton before stats are
                // recalculated. _selectedButton is reassigned last, so the old one is still known
                // during those calls.
                _checkForSelectedButton(_selectedButton,button);
            }
            _checkForSelectedButton(button,button);
            _calculateStats();
            _selectedButton = button;
        }
    }
    protected void _onButtonLockClick(Dictionary<string,object> pDict,ButtonBase pTargetButton)
    {
        if(_state!=SCREEN_STATE.OPEN) return;
        // The button jiggles even if the car data lookup below fails.
        WMTweenUtils.jiggleRotation(pTargetButton,_tween,.5f,.2f,0f);
        object temp = null;
        if(!pDict.TryGetValue("carData",out temp))
        {
            Debug.LogError("[ScreenSelectCar](_onButtonLockClick) Invalid button data.");
        }
        CarDefData data = temp as CarDefData;

        // Asks the flow for a popup, passing the car data, the button and its world position with
        // y negated.
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event",
                "id", "flow_open_popup",
                "data", data,
                "button", pTargetButton,
                "x", pTargetButton.rootTransform.position.x,
                "y", -pTargetButton.rootTransform.position.y
                ));
    }

    private void _tweenInCarTray(int pIndex)
    {
        // Any page brought in rests at x -5, z 0 and scale 1, undoing the out pose from either
        // direction.
        _tween.tween(_carTrays[pIndex].pos, .3f, WMTweener.tweenDict("x",_pageInPosX, "z", 0f), true, "quad", 0f, "def");
        _tween.tween(_carTrays[pIndex].renderable, .3f, WMTweener.tweenDict(
            "scaleX", 1f,
            "scaleY", 1f
            ), true, "quad", 0f, "def");
    }

    private float _getSelectionCoverXFromCarType(CAR_TYPE pType)
    {
        // Returns 3 for every car type, so the cover always rests at x 3.
        return 3f;
    }

    private void _doCoverIn(string pCarName)
    {
        // The cover slides over the name frame; on completion the new name is passed on as the
        // tween's parameter.
        _tween.tween(_selectionCover.pos, .3f, WMTweener.tweenDict("x",_selectionFrame.pos.x), true, "quad", 0f, "def")
            .onComplete(_doCarNameChange,pCarName);
    }
    private void _doCarNameChange(params object[] pParams)
    {
        // The text is replaced while the cover sits at the frame's x, and the cover then slides
        // back.
        _testCarNameScale(pParams[0].ToString());
        _doCoverOut();
    }
    private void _testCarNameScale(string pCarName)
    {
        _carDisplay.setText(pCarName);
        float size = .35f;
        // Names longer than 15 characters drop from .35 to .3 scale; a 16-letter name gets .3.
        if(pCarName.Length>15)  size = .3f;
        _carDisplay.renderable.scaleX = _carDisplay.renderable.scaleY = size;
    }
    private void _doCoverOut()
    {
        // The rest position is recomputed from the newly selected car's type.
        _tween.tween(_selectionCover.pos, .3f, 
            WMTweener.tweenDict("x",_getSelectionCoverXFromCarType(ConstantsGameplay.xmlStringToCarType(_selectedCarId))), 
            true, 
            "quad", 0f, "def");
    }

    private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
    {
        // Escape on the topmost screen acts like the back button, including saving the choice;
        // null is passed because the handler ignores its event.
        if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
        {
            _onButtonBackClick(null);
        }
    }
}
