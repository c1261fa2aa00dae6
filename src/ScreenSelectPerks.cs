/*
 * Builds and runs a two-slot perk picker: a paged grid of perk buttons made from the shared perk
 * dictionary on the right tray, and two slot buttons on the left tray that show the current picks.
 * _editPerk decides which slot a grid click fills, and after a pick _doEditPerkButtonSwap hands
 * editing to the other slot and dims the grid icons of the slot not being edited. The inherited
 * _selectedPerk1Id and _selectedPerk2Id, the _selectedPerkButton fields and the icon lists are
 * changed together; picks and remove-all then run _calculateStats, and a cover slide hides each
 * subtitle change. Several buttons are built at zero or reduced scale and grown in _onLeftIn and
 * _onRightIn, handlers ignore clicks unless the screen state is OPEN, and escape reuses the back
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Uses _leftTray, _rightTray, _tween, _state, _isOnTop, the selected perk ids, _savePrefPerks and
/// _calculateStats, none of which are declared in this class, so they come from ScreenMainUI or
/// above.
/// </summary>
public class ScreenSelectPerks : ScreenMainUI
{
#region private var
    /// <summary>
    /// Icon element currently shown on _perk1Button and _perk2Button for each slot's pick; the
    /// update methods remove and replace it, and it stays null when the pick has no category icon.
    /// </summary>
    private Element _perk1Display;
    private Element _perk2Display;

    /// <summary>
    /// Subtitle of the perk in the slot under edit, shown inside _selectionFrame.
    /// </summary>
    private TextElement _perkName;

    /// <summary>
    /// One element per page of up to twelve grid buttons; only the page at index _currentPerkPage
    /// rests at _pageInPosX.
    /// </summary>
    private List<Element> _perkTrays;
    private int _currentPerkPage;
    /// <summary>
    /// Slot the next grid pick fills: 0 for the first perk, 1 for the second; any other value falls
    /// through every switch on it.
    /// </summary>
    private int _editPerk;

    private ButtonBase _backButton;

    private ButtonBase _leftArrowButton;
    private ButtonBase _rightArrowButton;

    private ButtonFlip _perk1Button;
    private ButtonFlip _perk2Button;

    private ButtonBase _removeAllButton;

    /// <summary>
    /// Grid button for the "id_perk_0" key, built hidden and disabled; remove-all points both
    /// selected-button fields at it. Stays null if that key is never reached in the grid loop.
    /// </summary>
    private ButtonFlip _noneButton;

    /// <summary>
    /// Grid buttons holding the current picks for slots 0 and 1; after remove-all both can be the
    /// same _noneButton.
    /// </summary>
    private ButtonBase _selectedPerkButton1;
    private ButtonBase _selectedPerkButton2;
    /// <summary>
    /// Either _perk1Button or _perk2Button, whichever marks the slot under edit.
    /// </summary>
    private ButtonBase _selectedEditPerkButton;


    /// <summary>
    /// Icon sprites on the grid buttons of each pick, kept so their tint can show which slot is
    /// under edit; null for a text-faced button, when nothing was found at build, or after
    /// remove-all.
    /// </summary>
    private List<tk2dSprite> _selectedPerkIcons1;
    private List<tk2dSprite> _selectedPerkIcons2;

    private Element _perkFrame;
    private Element _backFrame;
    private Element _removeFrame;
    private Element _titleFrame;
    private Element _selectionFrame;
    /// <summary>
    /// Second subtitle frame drawn in front (z -0.5) and slightly larger, which slides over
    /// _selectionFrame to hide the subtitle while it changes.
    /// </summary>
    private Element _selectionCover;

    /// <summary>
    /// The visible page rests at x -5 and the others wait at x 5; _pageSpacing is used as both
    /// column and row pitch of the grid.
    /// </summary>
    private float _pageInPosX = -5f;
    private float _pageOutPosX = 5f;
    private float _pageSpacing = 2.3f;
#endregion

    public ScreenSelectPerks(Dictionary<string, object> pDict) : base(pDict)
    {
        // Removed again in dispose; a handler left on the event would keep the input system
        // calling into the disposed screen.
        RalnoTec.instance.input.inputEvent += _onEventInput;
    }

    protected override void _buildScreen(Dictionary<string, object> pDict)
    {
        base._buildScreen(pDict);

        // Tells listeners on the global dispatcher that this screen id is now the current one.
        RalnoTec.instance.dispatcher.dispatchEvent(
            WMEvent.EventWithKeysAndObjects(
                "event_ui_screen_change",
                "id", _id));

        // Editing starts on the first slot, matching _selectedEditPerkButton being set to
        // _perk1Button further down.
        _editPerk = 0;

        _titleFrame = _leftTray.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/misc/TitleFrame",
                "x", 5.8f,
                "y", -ConstantsApp.VIEW_H + 1.5f))
            );

        _titleFrame.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/fonts/headers/PickYourBonuses",
                "z", -0.25f)));

        _backFrame = _leftTray.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "id", "BackFrame",
                "x", 1f,
                "y", ConstantsApp.VIEW_H - 3.75f,
                "scale", 0.8f))
            );

        _backFrame.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_frames/UILongMechArm2",
                "x", 2f))
            );

        _backButton = _backFrame.addElement(new ButtonBase(
            _tween,
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                "x", 2.1f,
                "y", -1.6f))) as ButtonBase;

        _backButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Back",
                "z", -0.25f)));

        _backButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/misc/Sprite",
                "sprite", "ButtonBG",
                "z", -0.25f,
                "rotZ", 315f,
                "order", -1)));

        // Zero scale hides the back button until _onLeftIn grows it to full size.
        _backButton.renderable.scaleY = _backButton.renderable.scaleX = 0f;

        // Keys are copied into a list so they can be reached by position and the none entry can be
        // removed during layout; the dictionary itself is left unchanged.
        Dictionary<string, PerkDefData> pDics =
            RalnoTec.instance.getObject(
                "object_perk_dict") as Dictionary<string, PerkDefData>;

        List<string> pStrings = new List<string>();

        foreach (string pKey in pDics.Keys)
        {
            pStrings.Add(pKey);
        }

        // One less than the key count because the "id_perk_0" entry is taken out of pStrings and
        // gets no visible slot; for example 14 keys give 13 visible perks and Ceil(13 / 12) = 2
        // pages.
        float numPerks = pDics.Count - 1;
        int numPerksPerTrayH = 4;
        int numPerksPerTrayV = 3;

        // Twelve slots per page; numPerksPerTrayV is used as the column count (i % 3), which fills
        // four rows of three.
        float perksPerTray = numPerksPerTrayH * numPerksPerTrayV;
        float numTrays = Mathf.Ceil(numPerks / perksPerTray);
        // Centers the three columns: -((3 - 1) / 2) * 2.3 = -2.3, so the columns sit at x -2.3, 0
        // and 2.3.
        float perkStartX = -((numPerksPerTrayV - 1f) / 2f) * _pageSpacing;

        _perkTrays = new List<Element>();

        for (int j = 0; j < numTrays; j++)
        {
            // Only page 0 starts at the in position; every later page waits off to the side at
            // _pageOutPosX.
            _perkTrays.Add(
                _rightTray.addElement(new Element(
                    WMUtils.dictionaryFromStringsandValues(
                        "id", "perkTray" + j.ToString(),
                        "x", (j == 0) ? _pageInPosX : _pageOutPosX,
                        "y", -ConstantsApp.VIEW_H + 4.25f))));

            // rowY keeps the row y of the last placed button, and the mech-arm frame added after
            // the loop is placed relative to it.
            float rowY = 0;
            string perkId = string.Empty;

            // i counts visible slots on this page and is the slot the next button is placed in.
            int i = 0;

            while (i < perksPerTray)
            {
                // Position in pStrings; Convert is needed because perksPerTray is a float.
                int index = System.Convert.ToInt32(j * perksPerTray + i);

                // Stops on the last page once every visible perk is placed; with 13 visible perks,
                // page 1 places index 12 and stops at index 13.
                if (index == numPerks)
                {
                    break;
                }

                perkId = pStrings[index];

                // Column from i % 3 and row from integer i / 3: slot 7 lands in column 1 (x 0) and
                // row 2 (y 2 * 2.3 = 4.6).
                float perkButtonX = perkStartX + ((i % numPerksPerTrayV) * _pageSpacing);

                rowY = Mathf.Floor((float)(i / numPerksPerTrayV)) * _pageSpacing;

                // The perk's data is put in the button's dispatchData, and the click handlers look
                // for it under "perkData" in the event data.
                ButtonFlip perkButton = new ButtonFlip(
                    _tween,
                    WMUtils.dictionaryFromStringsandValues(
                        "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                        "x", perkButtonX,
                        "y", rowY,
                        "dispatchData", WMUtils.dictionaryFromStringsandValues(
                            "perkData", pDics[perkId])));

                perkButton.setScale(0.8f, 0.8f, 0.8f);

                _perkTrays[j].addElement(perkButton);

                List<tk2dSprite> icons = null;

                icons = _setButtonIconAndDispatch(perkButton, pDics[perkId]);

                // The first slot's pick is shown flipped: mirrored on x, turned 180 degrees about
                // y and with its children reordered by swapChildren(-1).
                if (_selectedPerk1Id == perkId)
                {
                    perkButton.renderable.scaleX = -1;
                    perkButton.renderable.rotationY = 180f;
                    perkButton.swapChildren(-1);

                    _selectedPerkButton1 = perkButton;

                    _selectedPerkIcons1 = icons;
                }
                // The second slot's pick is only recorded here, not flipped.
                if (_selectedPerk2Id == perkId)
                {
                    _selectedPerkButton2 = perkButton;

                    _selectedPerkIcons2 = icons;
                }

                // Editing starts on slot 0, so the second pick's icons are dimmed to 0.6 grey;
                // once the list is set this repeats on every later pass.
                if (_selectedPerkIcons2 != null)
                {
                    foreach (tk2dSprite icon in _selectedPerkIcons2)
                    {
                        icon.color = new Color(0.6f, 0.6f, 0.6f, 1f);
                    }
                }

                // The none perk keeps a button, but disabled and hidden; its key is removed and i
                // is not advanced, so the next key shifts into the same index and takes the same
                // slot. Example: with "id_perk_0" at index 0, the key at index 1 becomes index 0
                // and is placed in slot 0 on the next pass.
                if (perkId == "id_perk_0")
                {
                    _noneButton = perkButton;
                    _noneButton.disable();
                    _noneButton.renderable.visible = false;

                    pStrings.RemoveAt(index);
                }
                else
                {
                    i++;
                }
            }

            // Placed 1.5 past the last filled row, e.g. 6.9 + 1.5 = 8.4 on a full page, or 1.5
            // when no button was placed on the page.
            _perkTrays[j].addElement(new Element(
                WMUtils.dictionaryFromStringsandValues(
                    "asset", "Prefabs/UI/XD_frames/UILongMechArm1",
                    "x", -0.1f,
                    "y", rowY + 1.5f,
                    "scaleX", -0.9f,
                    "scaleY", 0.9f,
                    "scaleZ", 0.9f)));
        }

        _currentPerkPage = 0;

        _perkFrame = _leftTray.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "id", "PerkFrame",
                "x", 0f,
                "y", -ConstantsApp.VIEW_H + 5.5f))
        );

        _perkFrame.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_frames/UILongMechArm1",
                "x", 3.7f,
                "scale", 0.6f)));

        // Each slot button carries its slot index as "editPerk" in dispatchData, which
        // _onButtonEditPerkClick reads back; this one is slot 0.
        _perk1Button = _perkFrame.addElement(new ButtonFlip(
            _tween,
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                "x", 2.5f,
                "y", -1.3f,
                "dispatchData", WMUtils.dictionaryFromStringsandValues("editPerk", 0)))) as ButtonFlip;

        // The indexer lookups with the inherited ids require both ids to be keys of the perk
        // dictionary; a missing key throws KeyNotFoundException.
        _updatePerk1Display(
            _selectedPerk1Id,
            pDics[_selectedPerk1Id].name);


        _perk1Button.setScale(0.8f, 0.8f, 0.8f);
        // Built at zero scale and turned 180 degrees; _onLeftIn grows it to scaleX -1, the flipped
        // look that marks the slot under edit.
        _perk1Button.renderable.scaleY = _perk1Button.renderable.scaleX = 0f;
        _perk1Button.renderable.rotationY = 180f;

        _selectedEditPerkButton = _perk1Button;


        _perk2Button = _perkFrame.addElement(new ButtonFlip(
                                                 _tween,
                                                 WMUtils.dictionaryFromStringsandValues(
                                                     "asset",
                                                     "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                                                     "x",
                                                     5f,
                                                     "y",
                                                     -1.3f,
                                                     "dispatchData", WMUtils.dictionaryFromStringsandValues("editPerk", 1)))) as ButtonFlip;

        _updatePerk2Display(
            _selectedPerk2Id,
            pDics[_selectedPerk2Id].name);

        _perk2Button.setScale(0.8f, 0.8f, 0.8f);
        _perk2Button.renderable.scaleY = _perk2Button.renderable.scaleX = 0f;
        // Called with 1, the opposite argument to the -1 used on a flipped grid pick.
        _perk2Button.swapChildren(1);


        _removeFrame = _rightTray.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "id", "RemoveFrame",
                "x", -4.3f,
                "y", -ConstantsApp.VIEW_H + 13.4f,
                "scale", 0.8f))
            );

        _removeFrame.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_frames/UILongMechArm2",
                "x", 2f,
                "scaleX", -1f)));

        _removeAllButton = _removeFrame.addElement(new ButtonBase(
            _tween,
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                "x", 2f,
                "y", -1.6f))) as ButtonBase;

        _removeAllButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                "sprite", "Trash",
                "z", -0.25f)));

        _removeAllButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/misc/Sprite",
                "sprite", "ButtonBG",
                "z", -0.25f,
                "rotZ", 315f,
                "order", -1)));

        _removeAllButton.renderable.scaleY = _removeAllButton.renderable.scaleX = 0f;

        _selectionFrame = _rightTray.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/misc/SubTitleFrame",
                "x", -4.9f,
                "y", -ConstantsApp.VIEW_H + 1.75f))
            );

        // Starts with the first slot's subtitle because editing begins on slot 0.
        _perkName = _selectionFrame.addElement(new TextElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/fonts/XDBlue_BigMacca",
                "text", pDics[_selectedPerk1Id].subtitle,
                "scaleX", 0.35f,
                "scaleY", 0.35f,
                "x", -2.65f,
                "y", 0.05f,
                "z", -0.25f,
                "order", 1)
            )
        ) as TextElement;

        _perkName.setAnchor(TextAnchor.MiddleLeft);

        // Rests at x 3 from _getSelectionCoverXFromPerkType on the same y as the subtitle frame,
        // so _doCoverIn only has to move it along x.
        _selectionCover = _rightTray.addElement(new Element(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/misc/SubTitleFrame",
                "x", _getSelectionCoverXFromPerkType(ConstantsGameplay.xmlStringToPerkType(_selectedPerk1Id)),
                "y", _selectionFrame.pos.y,
                "z", -0.5f,
                "scaleX", 1.1,
                "scaleY", 1.1,
                "scaleZ", -1.1))
            );

        // Both arrows reuse the "Next" sprite; the right arrow mirrors it with scaleX -1.
        _leftArrowButton = _rightTray.addElement(new ButtonBase(
            _tween,
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWL",
                "x", -4.4f,
                "y", -ConstantsApp.VIEW_H + 13.8f))) as ButtonBase;

        _leftArrowButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Next",
                "z", -0.25f)));

        _leftArrowButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/misc/Sprite",
                "sprite", "ButtonBG",
                "z", -0.25f,
                "rotZ", 315f,
                "order", -1)));

        _leftArrowButton.setScale(0.6f, 0.6f, 0.6f);

        _rightArrowButton = _rightTray.addElement(new ButtonBase(
            _tween,
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR",
                "x", -2.4f,
                "y", -ConstantsApp.VIEW_H + 13.8f))) as ButtonBase;

        _rightArrowButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/functions/Sprite",
                "sprite", "Next",
                "z", -0.25f,
                "scaleX", -1f)));

        _rightArrowButton.addElement(new SpriteElement(
            WMUtils.dictionaryFromStringsandValues(
                "asset", "Prefabs/UI/sprites/misc/Sprite",
                "sprite", "ButtonBG",
                "z", -0.25f,
                "rotZ", 315f,
                "order", -1)));

        _rightArrowButton.setScale(0.6f, 0.6f, 0.6f);

        // Page 0 is shown first, so there is no earlier page to go back to.
        _leftArrowButton.disable();

        // With a single page both arrows are hidden and the right one disabled, so paging is
        // impossible.
        if (numTrays == 1f)
        {
            _rightArrowButton.disable();
            _rightArrowButton.renderable.visible = false;
            _leftArrowButton.renderable.visible = false;
        }

        _leftTray.addElement(new DisplayStatInfo(
            WMUtils.dictionaryFromStringsandValues(
                "id", "InfoTray",
                "x", 6.75f,
                "y", ConstantsApp.VIEW_H - 1.75f),
            _tween));


        // Grid buttons get their click listener inside _setButtonIconAndDispatch; both slot
        // buttons share one handler that tells them apart by their "editPerk" value.
        _backButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBackClick);
        _leftArrowButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonLeftClick);
        _rightArrowButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRightClick);
        _perk1Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonEditPerkClick);
        _perk2Button.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonEditPerkClick);
        _removeAllButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRemoveClick);
    }

    public override void dispose()
    {
        // Undoes the subscription made in the constructor before the references are dropped and
        // the base teardown runs.
        RalnoTec.instance.input.inputEvent -= _onEventInput;

        _backButton = null;

        _perkTrays = null;

        _selectedPerkButton1 = null;
        _selectedPerkButton2 = null;
        _selectedEditPerkButton = null;

        _leftArrowButton = null;
        _rightArrowButton = null;

        _perk1Button = null;
        _perk2Button = null;

        _removeAllButton = null;

        _perk1Display = null;
        _perk2Display = null;

        _perkFrame = null;
        _titleFrame = null;
        _backFrame = null;
        _removeFrame = null;
        _selectionFrame = null;

        _perkName = null;

        _selectedPerkIcons1 = null;
        _selectedPerkIcons2 = null;



        base.dispose();
    }

    protected override void _addEventListeners()
    {
        // Adds nothing beyond the base listeners; button listeners are wired in _buildScreen and
        // the input listener in the constructor.
        base._addEventListeners();
    }

    protected override void _removeEventListeners()
    {
        base._removeEventListeners();
    }

    protected override void _openScreen()
    {
        base._openScreen();

        // _onOpenComplete is called after a one-second timer started once the base open has run.
        _tween.timer(1f)
            .onComplete(_onOpenComplete);
    }

    /// <summary>
    /// Grows the four left-tray buttons from their zero build scale over 0.2 s; _perk1Button's
    /// target scaleX is -1 so it keeps its flipped look, and _perk2Button's tween is given the
    /// extra arguments true, "quad" and 0.1f.
    /// </summary>
    protected override void _onLeftIn(params object[] pParams)
    {
        _tween.tween(
            _backButton.renderable,
            0.2f,
            WMTweener.tweenDict(
                "scaleX", 1f,
                "scaleY", 1f));

        _tween.tween(
            _removeAllButton.renderable,
            0.2f,
            WMTweener.tweenDict(
                "scaleX", 1f,
                "scaleY", 1f));

        _tween.tween(
            _perk1Button.renderable,
            0.2f,
            WMTweener.tweenDict(
                "scaleX", -1f,
                "scaleY", 1f));

        _tween.tween(
            _perk2Button.renderable,
            0.2f,
            WMTweener.tweenDict(
                "scaleX", 1f,
                "scaleY", 1f), true, "quad", 0.1f);

    }

    /// <summary>
    /// Grows both arrows from their 0.6 build scale to 1 over 0.2 s; on a single page they are
    /// tweened too but stay invisible.
    /// </summary>
    protected override void _onRightIn(params object[] pParams)
    {
        _tween.tween(
            _rightArrowButton.renderable,
            0.2f,
            WMTweener.tweenDict(
                "scaleX", 1,
                "scaleY", 1f));

        _tween.tween(
            _leftArrowButton.renderable,
            0.2f,
            WMTweener.tweenDict(
                "scaleX", 1f,
                "scaleY", 1f));
    }

    protected override void _closeScreen()
    {
        base._closeScreen();

        // _onCloseComplete is called half a second after the base close has run.
        _tween.timer(0.5f)
            .onComplete(_onCloseComplete);
    }

// button opener
// ------------------------------
    //set each button's icon
    private List<tk2dSprite> _setButtonIconAndDispatch(ButtonFlip pButton, PerkDefData pData)
    {
        // Adds the face of one grid button and wires its click to _onButtonPerkClick, then returns
        // the icon sprites so the caller can keep them for a selected perk.
        string iconString = string.Empty;
        string numIconString = string.Empty;
        bool isTextValid = true;

        // Stat perks (speed, acceleration, jump, boost, tiers 1 to 3) get a category icon plus
        // tier badge; item perks ask _getButtonIcon, which has no case for them and returns an
        // empty string, so no sprite is added; NONE gets nothing; any other type gets a text label
        // of pData.name using the font asset held in iconString.
        switch (ConstantsGameplay.xmlStringToPerkType(pData.id))
        {
        case (PERK_TYPE.ACCELERATION_2):
        case (PERK_TYPE.SPEED_2):
        case (PERK_TYPE.JUMP_2):
        case (PERK_TYPE.BOOST_2):
        case (PERK_TYPE.ACCELERATION_3):
        case (PERK_TYPE.SPEED_3):
        case (PERK_TYPE.JUMP_3):
        case (PERK_TYPE.BOOST_3):
        case (PERK_TYPE.SPEED_1):
        case (PERK_TYPE.ACCELERATION_1):
        case (PERK_TYPE.JUMP_1):
        case (PERK_TYPE.BOOST_1):
            iconString = _getButtonIcon(pData.id);
            numIconString = _getNumberIcon(pData.id);
            isTextValid = false;
            break;
        case (PERK_TYPE.ROCKET):
        case (PERK_TYPE.BOOT):
        case (PERK_TYPE.NITRO):
        case (PERK_TYPE.SHIELD):
        case (PERK_TYPE.BANANA):
            iconString = _getButtonIcon(pData.id);
            isTextValid = false;
            break;
        case (PERK_TYPE.NONE):
            break;
        default:
            iconString = "Prefabs/UI/fonts/XDBlue_BigMacca";
            break;

        }

        // Stays null for text and empty faces; sprite faces return a list, which is empty for item
        // perks.
        List<tk2dSprite> icons = null;

        // Locked perks get the same face with sprites tinted to 0.4 grey, and the button is marked
        // locked so _onButtonPerkClick sends clicks to _onButtonLockClick instead of picking.
        if (pData.locked == true)
        {

            if (isTextValid == true)
            {
                if (iconString != string.Empty)
                {
                    pButton.addElement(new TextElement(
                        WMUtils.dictionaryFromStringsandValues(
                            "asset", iconString,
                            "text", pData.name,
                            "y", 0.15f,
                            "z", -0.25f,
                            "scaleX", 1f,
                            "scaleY", 1f))
                    );
                }
            }
            else
            {
                SpriteElement pSprite = null;

                icons = new List<tk2dSprite>();

                if (iconString != string.Empty)
                {
                    pSprite = new SpriteElement(
                        WMUtils.dictionaryFromStringsandValues(
                            "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                            "sprite", iconString,
                                "z", -0.25f)
                    );

                    pButton.addElement(pSprite);

                    (pSprite.root.GetComponent("tk2dSprite") as tk2dSprite).color = new Color(0.4f, 0.4f, 0.4f, 1f);

                    icons.Add(pSprite.root.GetComponent("tk2dSprite") as tk2dSprite);
                }

                // The tier badge sits at the top-right corner (0.8, 0.8) with sorting order 1 so
                // it draws above the category icon.
                if (numIconString != string.Empty)
                {
                    pSprite = new SpriteElement(
                        WMUtils.dictionaryFromStringsandValues(
                            "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                            "sprite", numIconString,
                            "x", 0.8f,
                            "y", 0.8f,
                            "z", -0.25f)
                    );

                    pSprite.setSortingOrder(1);


                    pButton.addElement(pSprite);

                    (pSprite.root.GetComponent("tk2dSprite") as tk2dSprite).color = new Color(0.4f, 0.4f, 0.4f, 1f);

                    icons.Add(pSprite.root.GetComponent("tk2dSprite") as tk2dSprite);
                }
            }

            // Stored under "perkIcons" so a later pick can find these sprites and tint them by
            // slot.
            pButton.dispatchData.Add("perkIcons", icons);
            pButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonPerkClick);
            pButton.locked = true;

            return icons;

        }
        else
        {

            // Unlocked branch builds the same face without the grey tint and without setting
            // locked.
            if (isTextValid == true)
            {
                if (iconString != string.Empty)
                {
                    pButton.addElement(new TextElement(
                        WMUtils.dictionaryFromStringsandValues(
                            "asset", iconString,
                            "text", pData.name,
                            "y", 0.15f,
                            "z", -0.25f,
                            "scaleX", 1f,
                            "scaleY", 1f))
                    );
                }
            }
            else
            {

                SpriteElement pSprite = null;

                icons = new List<tk2dSprite>();

                if (iconString != string.Empty)
                {
                    pSprite = new SpriteElement(
                        WMUtils.dictionaryFromStringsandValues(
                            "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                            "sprite", iconString,
                            "z", -0.25f)
                    );

                    pButton.addElement(pSprite);

                    icons.Add(pSprite.root.GetComponent("tk2dSprite") as tk2dSprite);
                }

                if (numIconString != string.Empty)
                {
                    pSprite = new SpriteElement(
                        WMUtils.dictionaryFromStringsandValues(
                            "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                            "sprite", numIconString,
                            "x", 0.8f,
                            "y", 0.8f,
                            "z", -0.25f)
                    );

                    pSprite.setSortingOrder(1);

                    pButton.addElement(pSprite);

                    icons.Add(pSprite.root.GetComponent("tk2dSprite") as tk2dSprite);
                }
            }

            pButton.dispatchData.Add("perkIcons", icons);
            pButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonPerkClick);

            return icons;

        }

    }

    private string _getButtonIcon(string pId)
    {
        // Maps only the stat perk types to a category sprite name; every other type, item perks
        // included, gives an empty string.
        string iconString = string.Empty;

        switch (ConstantsGameplay.xmlStringToPerkType(pId))
        {
        case(PERK_TYPE.SPEED_2):
        case(PERK_TYPE.SPEED_3):
        case(PERK_TYPE.SPEED_1):
            iconString = "SpeedIcon";
            break;
        case(PERK_TYPE.ACCELERATION_2):
        case(PERK_TYPE.ACCELERATION_3):
        case(PERK_TYPE.ACCELERATION_1):
            iconString = "AccelIcon";
            break;
        case(PERK_TYPE.JUMP_2):
        case(PERK_TYPE.JUMP_3):
        case(PERK_TYPE.JUMP_1):
            iconString = "JumpIcon";
            break;
        case(PERK_TYPE.BOOST_2):
        case(PERK_TYPE.BOOST_3):
        case(PERK_TYPE.BOOST_1):
            iconString = "BoostIcon";
            break;
        }

        return iconString;
    }

    private string _getNumberIcon(string pId)
    {
        // Maps stat tiers to a badge name, e.g. JUMP_2 to "2PlusIcon"; every other type gives an
        // empty string.
        string iconString = string.Empty;

        switch (ConstantsGameplay.xmlStringToPerkType(pId))
        {
        case(PERK_TYPE.SPEED_1):
        case(PERK_TYPE.ACCELERATION_1):
        case(PERK_TYPE.JUMP_1):
        case(PERK_TYPE.BOOST_1):
            iconString = "1PlusIcon";
            break;
        case(PERK_TYPE.ACCELERATION_2):
        case(PERK_TYPE.SPEED_2):
        case(PERK_TYPE.JUMP_2):
        case(PERK_TYPE.BOOST_2):
            iconString = "2PlusIcon";
            break;
        case(PERK_TYPE.ACCELERATION_3):
        case(PERK_TYPE.SPEED_3):
        case(PERK_TYPE.JUMP_3):
        case(PERK_TYPE.BOOST_3):
            iconString = "3PlusIcon";
            break;
        }

        return iconString;
    }

// button handlers
// -------------------------

    protected void _onButtonBackClick(WMEvent pEvent)
    {
        // Ignored while the screen is not OPEN; pEvent is never read, so the escape handler can
        // pass null.
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        // The picks are saved before the flow event moves on to the racer screen.
        _savePrefPerks();
        _dispatchFlowEvent("flow_perks_to_racer");
    }

    protected void _onButtonLeftClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        // The current page slides out to x 5, is pushed back (z 1) and shrunk to 0.9 while the
        // previous page slides in. Trace from page 2: page 2 leaves, page 1 enters,
        // _currentPerkPage becomes 1 and the left arrow stays enabled.
        if (_currentPerkPage != 0)
        {
            _tween.tween(
                _perkTrays[_currentPerkPage].pos,
                0.3f,
                WMTweener.tweenDict(
                    "x", _pageOutPosX,
                    "z", 1f));

            _tween.tween(
                _perkTrays[_currentPerkPage].renderable,
                0.3f,
                WMTweener.tweenDict(
                    "scaleX", 0.9f,
                    "scaleY", 0.9f));

            _tweenInPerkTray(_currentPerkPage - 1);

            // The target index is passed to _tweenInPerkTray before the counter changes.
            _currentPerkPage--;

            if (_currentPerkPage == 0)
            {
                _leftArrowButton.disable();
            }

            _rightArrowButton.enable();

        }

    }

    protected void _onButtonRightClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        // Mirror of the left handler, except the leaving page comes forward (z -1) and grows to
        // 1.1 as it slides out.
        if (_currentPerkPage != _perkTrays.Count - 1)
        {
            _tween.tween(
                _perkTrays[_currentPerkPage].pos,
                0.3f,
                WMTweener.tweenDict(
                    "x", _pageOutPosX,
                    "z", -1f));

            _tween.tween(
                _perkTrays[_currentPerkPage].renderable,
                0.3f,
                WMTweener.tweenDict(
                    "scaleX", 1.1f,
                    "scaleY", 1.1f));

            _tweenInPerkTray(_currentPerkPage + 1);

            _currentPerkPage++;

            // Last page reached, so there is no further page to the right.
            if (_currentPerkPage == _perkTrays.Count - 1)
            {
                _rightArrowButton.disable();
            }

            _leftArrowButton.enable();

        }

    }

    protected void _onButtonEditPerkClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        object pTargetButton = null;

        Dictionary<string, object> pDict = pEvent.data;

        if (pDict == null)
            return;

        if (!pDict.TryGetValue("button", out pTargetButton))
        {
            Debug.LogError("[ScreenSelectCharacter](_onButtonEditPerkClick) Invalid button data.");
        }

        ButtonBase pButton = pTargetButton as ButtonBase;

        // Clicking the slot that is already under edit only jiggles it.
        if (pButton == _selectedEditPerkButton)
        {
            WMTweenUtils.jiggleRotation(pButton, _tween);
            return;
        }

        pTargetButton = null;

        if (!pDict.TryGetValue("editPerk", out pTargetButton))
        {
            Debug.LogError("[ScreenSelectPerks](_onButtonEditPerkClick) Invalid button data.");
        }

        // The slot index is unboxed from the slot button's "editPerk" value, 0 or 1.
        int editPerk = (int)pTargetButton;

        _doEditPerkButtonSwap(pButton, editPerk);
    }

    private void _doEditPerkButtonSwap(ButtonBase pEPButton, int pEditPerk)
    {
        // When the target is already the edit button the buttons and tints are left alone, but
        // _editPerk and the cover slide below still run.
        if (pEPButton != _selectedEditPerkButton)
        {

            // The previous edit button is passed with the new one as second argument, then the new
            // one with itself, in that order.
            if (_selectedEditPerkButton != null)
            {
                _checkForSelectedButton(_selectedEditPerkButton, pEPButton);
            }

            _checkForSelectedButton(pEPButton, pEPButton);

            Color color1 = Color.white;
            Color color2 = Color.white;
            ButtonBase[] buttons = new ButtonBase[2];

            // Tints for the grid icons: editing slot 0 dims slot 1's pick to 0.6 grey and leaves
            // slot 0's white; editing slot 1 does the reverse. buttons[0] is the pick of the slot
            // being entered.
            switch (pEditPerk)
            {
            case (0):
                buttons [0] = _selectedPerkButton1;
                color2 = new Color(0.6f, 0.6f, 0.6f, 1f);
                break;
            case (1):
                buttons [0] = _selectedPerkButton2;
                color1 = new Color(0.6f, 0.6f, 0.6f, 1f);
                break;
            }

            // Read before _editPerk is updated below, so buttons[1] is the pick of the slot being
            // left; moving that assignment above this switch would make both entries the same
            // button.
            switch (_editPerk)
            {
            case (0):
                buttons [1] = _selectedPerkButton1;
                break;
            case (1):
                buttons [1] = _selectedPerkButton2;
                break;
            }

            // Null lists, from text faces, an empty slot or remove-all, are skipped.
            if(_selectedPerkIcons1 != null)
            {
                foreach (tk2dSprite icon in _selectedPerkIcons1)
                {
                    icon.color = color1;
                }
            }

            if(_selectedPerkIcons2 != null)
            {
                foreach (tk2dSprite icon in _selectedPerkIcons2)
                {
                    icon.color = color2;
                }
            }

            // Same calling pattern as above: the entered slot's pick with itself, then the left
            // slot's pick with the entered slot's pick as second argument.
            _checkForSelectedButton(buttons[0], buttons[0]);
            _checkForSelectedButton(buttons[1], buttons[0]);

            _selectedEditPerkButton = pEPButton;
        }

        // Set on every call, even when the buttons were left untouched.
        _editPerk = pEditPerk;
        
        // The cover slide ends by showing the subtitle of the perk in the slot now under edit.
        _doCoverIn();
    }

    protected void _onButtonRemoveClick (WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        // Both picks' grid icons go back to white before the lists are dropped, since afterwards
        // nothing holds those sprites to restore their tint.
        Color color1 = Color.white;
        Color color2 = Color.white;

        if(_selectedPerkIcons1 != null)
        {
            foreach (tk2dSprite icon in _selectedPerkIcons1)
            {
                icon.color = color1;
            }
        }

        if(_selectedPerkIcons2 != null)
        {
            foreach (tk2dSprite icon in _selectedPerkIcons2)
            {
                icon.color = color2;
            }
        }

        // "id_perk_0" maps to NONE, so both slot buttons are left with no icon.
        _updatePerk1Display("id_perk_0", "None");
        _updatePerk2Display("id_perk_0", "None");

        // Both ids become the none perk; _updatePerkText later looks it up, so "id_perk_0" must be
        // a key of the perk dictionary.
        _selectedPerk1Id = "id_perk_0";
        _selectedPerk2Id = "id_perk_0";

        _selectedPerkIcons1 = null;
        _selectedPerkIcons2 = null;

        // Each previous pick that differs from the none button is passed with _noneButton as
        // second argument, then _noneButton with itself; all of it is skipped when no none button
        // was built.
        if (_noneButton != null)
        {
            if (_noneButton != _selectedPerkButton1)
            {
                _checkForSelectedButton(_selectedPerkButton1, _noneButton);
            }

            if (_noneButton != _selectedPerkButton2)
            {
                _checkForSelectedButton(_selectedPerkButton2, _noneButton);
            }

            _checkForSelectedButton(_noneButton, _noneButton);
        }

        // Both slots now point at the same hidden none button.
        _selectedPerkButton1 = _noneButton;
        _selectedPerkButton2 = _noneButton;

        // Stats are recalculated from the cleared picks before the cover slide refreshes the
        // subtitle.
        _calculateStats();

        _doCoverIn();
    }

    protected void _onButtonPerkClick(WMEvent pEvent)
    {
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        object pTargetButton = null;

        Dictionary<string, object> pDict = pEvent.data;

        if (pDict == null)
            return;

        if (!pDict.TryGetValue("button", out pTargetButton))
        {
            Debug.LogError("[ScreenSelectPerks](_onButtonPerkClick) Invalid button data.");
        }

        ButtonFlip pButton = pTargetButton as ButtonFlip;

        // Locked buttons are not picked; _onButtonLockClick handles them and the pick stops here.
        if (pButton.locked == true)
        {
            _onButtonLockClick(pDict, pButton);
            return;
        }

        pTargetButton = null;

        if (!pDict.TryGetValue("perkData", out pTargetButton))
        {
            Debug.LogError("[ScreenSelectPerks](_onButtonPerkClick) Invalid button data.");
        }

        PerkDefData pData = pTargetButton as PerkDefData;


        // A real perk already in either slot is refused with a jiggle, so one perk cannot fill
        // both slots; the NONE perk is exempt and can sit in both.
        if (ConstantsGameplay.xmlStringToPerkType(pData.id) != PERK_TYPE.NONE)
        {
            if (pButton == _selectedPerkButton1 || pButton == _selectedPerkButton2)
            {
                WMTweenUtils.jiggleRotation(pButton, _tween);
                return;
            }
        }

        pTargetButton = null;

        // The list is null for a text-faced button, which then has no icons to tint.
        pDict.TryGetValue("perkIcons", out pTargetButton);

        List<tk2dSprite> icons = pTargetButton as List<tk2dSprite>;
        
        // Fills the slot under edit, then hands editing to the other slot. Example: editing slot 0
        // and picking a tier-2 speed perk puts SpeedIcon with a 2PlusIcon badge on _perk1Button,
        // stores the id and icons, then _doEditPerkButtonSwap(_perk2Button, 1) makes slot 1 the
        // edit target and dims the new pick's icons to 0.6.
        switch (_editPerk)
        {
        case(0):
            _updatePerk1Display(pData.id, pData.name);
            _selectedPerk1Id = pData.id;
            _selectedPerkIcons1 = icons;

            // Only when the pick changes: the old pick is passed with the new one as second
            // argument, then the new one with itself.
            if (pButton != _selectedPerkButton1)
            {
                if (_selectedPerkButton1 != null)
                {
                    _checkForSelectedButton(_selectedPerkButton1, pButton);
                }
                _checkForSelectedButton(pButton, pButton);
            }

            _selectedPerkButton1 = pButton;

            _doEditPerkButtonSwap(_perk2Button, 1);
            break;
        case(1):
            _updatePerk2Display(pData.id, pData.name);
            _selectedPerk2Id = pData.id;
            _selectedPerkIcons2 = icons;

            if (pButton != _selectedPerkButton2)
            {
                if (_selectedPerkButton2 != null)
                {
                    _checkForSelectedButton(_selectedPerkButton2, pButton);
                }
                _checkForSelectedButton(pButton, pButton);
            }

            _selectedPerkButton2 = pButton;

            _doEditPerkButtonSwap(_perk1Button, 0);
            break;

        }

        // Recalculated after every accepted pick; refused and locked clicks return before reaching
        // this.
        _calculateStats();
    }

// lock code
    protected void _onButtonLockClick(Dictionary<string, object> pDict, ButtonBase pTargetButton)
    {
        if (_state != SCREEN_STATE.OPEN)
        {
            return;
        }

        // The locked button jiggles before the popup is requested.
        WMTweenUtils.jiggleRotation(pTargetButton, _tween);

        object pTarget = null;

        if (!pDict.TryGetValue("perkData", out pTarget))
        {
            Debug.LogError("[ScreenSelectCharacter](_onButtonLockClick) Invalid button data.");
        }

        PerkDefData pData = pTarget as PerkDefData;

        // Asks for the popup through the global dispatcher as a flow event, passing the perk data
        // and the clicked button together with its world position.
        RalnoTec.instance.dispatcher.dispatchEvent(
            WMEvent.EventWithKeysAndObjects(
                "flow_event",
                "id", "flow_open_popup",
                "data", pData,
                "button", pTargetButton,
                "x", pTargetButton.rootTransform.position.x,
                "y", -pTargetButton.rootTransform.position.y));
    }

// display
    private void _updatePerk1Display(string pId, string pName)
    {
        // Rebuilds _perk1Button's icon for pId: the old display is removed first so icons never
        // stack, then the category sprite is added with the tier badge as its child, so the next
        // removal takes the badge with it.
        string iconString = string.Empty;
        string numIconString = string.Empty;
        bool isTextValid = false;

        if (_perk1Display != null)
        {
            _perk1Button.removeElement(_perk1Display, true);
            _perk1Display = null;
        }

        switch (ConstantsGameplay.xmlStringToPerkType(pId))
        {
        case (PERK_TYPE.ACCELERATION_2):
        case (PERK_TYPE.SPEED_2):
        case (PERK_TYPE.JUMP_2):
        case (PERK_TYPE.BOOST_2):
        case (PERK_TYPE.ACCELERATION_3):
        case (PERK_TYPE.SPEED_3):
        case (PERK_TYPE.JUMP_3):
        case (PERK_TYPE.BOOST_3):
        case (PERK_TYPE.SPEED_1):
        case (PERK_TYPE.ACCELERATION_1):
        case (PERK_TYPE.JUMP_1):
        case (PERK_TYPE.BOOST_1):
            iconString = _getButtonIcon(pId);
            numIconString = _getNumberIcon(pId);
            break;
        // Item perks get an empty icon name from _getButtonIcon, so they, like NONE, leave the
        // slot button without a display.
        case (PERK_TYPE.ROCKET):
        case (PERK_TYPE.BOOT):
        case (PERK_TYPE.NITRO):
        case (PERK_TYPE.SHIELD):
        case (PERK_TYPE.BANANA):
            iconString = _getButtonIcon(pId);
            break;
        case (PERK_TYPE.NONE):
            break;
        }

        if (isTextValid == true)
        {
            _perk1Display = _perk1Button.addElement(new TextElement(
                WMUtils.dictionaryFromStringsandValues(
                    "asset", iconString,
                    "text", pName,
                    "x", 0f,
                    "y", 0.15f,
                    "z", 0.25f,
                    "scaleX", 1f,
                    "scaleY", 1f)
            )) as TextElement;
        }
        else
        {
            if (iconString != string.Empty)
            {
                _perk1Display = _perk1Button.addElement(new SpriteElement(
                    WMUtils.dictionaryFromStringsandValues(
                        "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                        "sprite", iconString,
                        "z", 0.25f)
                ));
            }

            // Only stat perks give a badge name, and they always give a category icon too, so
            // _perk1Display has just been set when this runs.
            if (numIconString != string.Empty)
            {
                SpriteElement pSprite = new SpriteElement(
                                            WMUtils.dictionaryFromStringsandValues(
                                                "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                                                "sprite", numIconString,
                                                "x", 0.8f,
                                                "y", 0.8f));

                pSprite.setSortingOrder(1);

                _perk1Display.addElement(pSprite);
            }
        }
    }

    private void _updatePerk2Display(string pId, string pName)
    {
        // Same steps as _updatePerk1Display, applied to _perk2Button and _perk2Display.
        string iconString = string.Empty;
        string numIconString = string.Empty;
        bool isTextValid = false;

        if (_perk2Display != null)
        {
            _perk2Button.removeElement(_perk2Display, true);
            _perk2Display = null;
        }

        switch (ConstantsGameplay.xmlStringToPerkType(pId))
        {
        case (PERK_TYPE.ACCELERATION_2):
        case (PERK_TYPE.SPEED_2):
        case (PERK_TYPE.JUMP_2):
        case (PERK_TYPE.BOOST_2):
        case (PERK_TYPE.ACCELERATION_3):
        case (PERK_TYPE.SPEED_3):
        case (PERK_TYPE.JUMP_3):
        case (PERK_TYPE.BOOST_3):
        case (PERK_TYPE.SPEED_1):
        case (PERK_TYPE.ACCELERATION_1):
        case (PERK_TYPE.JUMP_1):
        case (PERK_TYPE.BOOST_1):
            iconString = _getButtonIcon(pId);
            numIconString = _getNumberIcon(pId);
            break;
        case (PERK_TYPE.ROCKET):
        case (PERK_TYPE.BOOT):
        case (PERK_TYPE.NITRO):
        case (PERK_TYPE.SHIELD):
        case (PERK_TYPE.BANANA):
            iconString = _getButtonIcon(pId);
            break;
        case (PERK_TYPE.NONE):
            break;
        }

        if (isTextValid == true)
        {
            _perk2Display = (_perk2Button.addElement(new TextElement(
                WMUtils.dictionaryFromStringsandValues(
                    "asset", iconString,
                    "text", pName,
                    "x", 0f,
                    "y", 0.15f,
                    "z", 0.25f,
                    "scaleX", 1f,
                    "scaleY", 1f)
            ))) as TextElement;
        }
        else
        {
            if (iconString != string.Empty)
            {
                _perk2Display = _perk2Button.addElement(new SpriteElement(
                    WMUtils.dictionaryFromStringsandValues(
                        "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                        "sprite", iconString,
                            "z", 0.25f)
                ));
            }

            if (numIconString != string.Empty)
            {
                SpriteElement pSprite = new SpriteElement(
                    WMUtils.dictionaryFromStringsandValues(
                        "asset", "Prefabs/UI/sprites/select_perk/Sprite",
                        "sprite", numIconString,
                        "x", 0.8f,
                        "y", 0.8f));

                pSprite.setSortingOrder(1);

                _perk2Display.addElement(pSprite);
            }
        }
    }

// tweeners
// -------------------------
    private void _tweenInPerkTray(params object[] pParams)
    {
        // The page index arrives as the first boxed parameter.
        int tray = System.Convert.ToInt32(pParams[0]);

        // Slides the page in over 0.15 s and restores scale 1 over 0.3 s, undoing the 0.9 or 1.1
        // the page got when it last left.
        _tween.tween(
            _perkTrays[tray].pos,
            0.15f,
            WMTweener.tweenDict("x", _pageInPosX));

        _tween.tween(
            _perkTrays[tray].renderable,
            0.3f,
            WMTweener.tweenDict(
                "scaleX", 1f,
                "scaleY", 1f));
    }

    private void _updatePerkText()
    {
        // Shows the subtitle of the perk in the slot under edit; an id missing from the dictionary
        // makes the lookup throw.
        Dictionary<string, PerkDefData> pDics =
            RalnoTec.instance.getObject(
                "object_perk_dict") as Dictionary<string, PerkDefData>;

        switch (_editPerk)
        {
        case (0):
            _perkName.setText(pDics[_selectedPerk1Id].subtitle);
            break;
        case (1):
            _perkName.setText(pDics[_selectedPerk2Id].subtitle);
            break;
        }
    }

    private float _getSelectionCoverXFromPerkType(PERK_TYPE pType)
    {
        // Every perk type gives the same resting x of 3 for the cover.
        return 3f;
    }

    private void _doCoverIn()
    {
        // The cover slides over the subtitle frame in 0.2 s, and only on arrival is the text
        // swapped and the cover sent back, so the change happens out of sight.
        _tween.tween(
            _selectionCover.pos,
            0.2f,
            WMTweener.tweenDict(
                "x", _selectionFrame.pos.x))
            .onComplete(_doPerkNameChange);
    }

    private void _doPerkNameChange(params object[] pParams)
    {
        _updatePerkText();

        _doCoverOut();

    }

    private void _doCoverOut()
    {
        // perkId follows the slot under edit, though the resulting x is 3 for any perk type.
        string perkId = string.Empty;

        switch (_editPerk)
        {
        case (0):
            perkId = _selectedPerk1Id;
            break;
        case (1):
            perkId = _selectedPerk2Id;
            break;
        }

        _tween.tween(
            _selectionCover.pos,
            0.2f,
            WMTweener.tweenDict(
                "x", _getSelectionCoverXFromPerkType(ConstantsGameplay.xmlStringToPerkType(perkId))));
    }

// INPUT EVENTS
// ------------------------------------------
    private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
    {
        // Runs for every input event but acts only on a fresh escape while this screen is on top,
        // reusing the back handler and its OPEN check.
        if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
        {
            _onButtonBackClick(null);
        }
    }
}
