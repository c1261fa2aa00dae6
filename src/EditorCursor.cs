/*
 * Runs an in-game level editor cursor that reads keys from RalnoTec.instance.input each frame and
 * edits the Track's tiles and game elements. In track mode it previews a tile type and places it
 * on an empty attach node. In element mode it previews one element, or a row of copies while shift
 * is held, along the selected tile, with lane, position, height and curve settings. The preview is
 * a list of child Elements that _setCursorAsset rebuilds after any change of type, mode, count or
 * offset. Every node change goes through _beginScroll, which resets the offsets and calls one of
 * the node finders. Each frame the cursor is tweened toward the selected node, and the track data
 * can be saved to and reloaded from user_levels XML.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random=UnityEngine.Random;

public class EditorCursor : Element
{
    private enum _EDITOR_MODE { TRACK, ELEMENTS }
    /// <summary>
    /// Signature of the node finders; pTrickle lets a finder fall back to other directions when its
    /// own direction has no node.
    /// </summary>
    private delegate bool _ScrollDelegate(bool pTrickle);
    /// <summary>
    /// Used both as the key-repeat delay in seconds for held arrow keys and as the 0.2 step applied
    /// to the row's start and end heights.
    /// </summary>
    private const float _MOVE_COUNT = 0.2f;
    
    /// <summary>
    /// Preview elements added as children of the cursor; the whole list is replaced on every
    /// rebuild.
    /// </summary>
    private List<Element> _cursorAssets;
    private Track _track;
    /// <summary>
    /// Backing field; assign through _currentNode so the element position resets. Null means no
    /// selection, and searches then start from the track's first tile.
    /// </summary>
    private AttachNode __currentNode;
    /// <summary>
    /// Last position the cursor was tweened to, compared each frame so the tween restarts only when
    /// the target moves.
    /// </summary>
    private WMPoint _targetPoint;
    private TILE_TYPE _tileEnum;
    private GAME_ELEMENT_TYPE _elementEnum;
    private _EDITOR_MODE _editorMode;
    public string debugString;
    
    /// <summary>
    /// Element lane, clamped to -1..1 in element mode and forced to 0 in track mode.
    /// </summary>
    private int _lane;
    private int _tileIndex;
    private int _elementIndex;
    /// <summary>
    /// False while a quarter-turn rotation tween runs; _normalizeRotation sets it back when the
    /// tween completes.
    /// </summary>
    private bool _allowTurn;
    private bool _shiftDown;
    private bool _ctrlDown;
    /// <summary>
    /// Cursor heading in quarter turns, wrapped into 0..3 each frame.
    /// </summary>
    private float _rotationVector;
    /// <summary>
    /// Position along the selected tile as a fraction from 0 to 1, rounded to hundredths.
    /// </summary>
    private float _elementPer;
    /// <summary>
    /// Key-repeat countdown; a negative value means no repeat is pending.
    /// </summary>
    private float _moveTimer;
    /// <summary>
    /// Number of row copies shown while shift is held, set to 1..7 by the number keys.
    /// </summary>
    private int _numElements;
    /// <summary>
    /// Amplitude of the sine arc that _getYOffset adds to row heights.
    /// </summary>
    private float _curve;
    /// <summary>
    /// Heights at the first and last copy of a row; _getYOffset interpolates between them.
    /// </summary>
    private float _elementStart;
    private float _elementEnd;
    /// <summary>
    /// Extra Y rotation in degrees for a single element; it is stored as the element data's string.
    /// </summary>
    private float _modRot;
    /// <summary>
    /// Vertical offset used for a single element and for the cursor's target point.
    /// </summary>
    private float _modY;
    
    // INIT ////////////////////////////////////////////////////////////////////
    public EditorCursor(Track pTrack) : base(null)
    {
        _editorMode = _EDITOR_MODE.TRACK;
        _tileEnum = TILE_TYPE.STRAIGHT;
        _elementEnum = GAME_ELEMENT_TYPE.COIN;
        debugString = string.Empty;
        _modRot = 0;
        _lane = 0;
        _elementPer = .5f;
        _modY = 0;
        _rotationVector = 0;
        _tileIndex = 0;
        _elementIndex = 0;
        _curve = -3;
        _shiftDown = false;
        _ctrlDown = false;
        _moveTimer = -1f;
        _numElements = 5;
        _elementStart = 0;
        _elementEnd = 0;
        _track = pTrack;
        _allowTurn = true;
        __currentNode = null;
        _targetPoint = new WMPoint(0, 0, 0);
        _cursorAssets = new List<Element>();
        // Builds the initial preview: track mode, tile index 0, limited to one copy.
        _setCursorAsset(_tileIndex, 1);
    }
    
    public override void dispose()
    {
        // Only references are dropped here; the target point is disposed before it is cleared.
        _track = null;
        __currentNode = null;
        _targetPoint.dispose();
        _targetPoint = null;
        _cursorAssets = null;
        
        base.dispose();
    }
    // SET //////////////////////////////////////////////////////////////////////

    private AttachNode _currentNode
    {
        get { return __currentNode; }
        // Any node change, including clearing it to null on load or clear, puts the element
        // position back at the tile's midpoint.
        set
        {
            __currentNode = value;
            _elementPer = .5f;
        }
    }

    // COMBO/HELPER //////////////////////////////////////////////////////////////////////
    private void _setEditorMode(_EDITOR_MODE pState)
    {
        // Choosing the active mode again returns early and leaves the preview as it is.
        if (pState == _editorMode) return;
        _editorMode = pState;
        
        switch (_editorMode)
        {
            case _EDITOR_MODE.TRACK: break;
            case _EDITOR_MODE.ELEMENTS: break;
        }
        // A change of 0 rebuilds the preview from the new mode's stored index.
        _modifyCursorAsset(0);
    }
    
    /// <summary>
    /// Steps the index of the active mode. A change of 0 only rebuilds the preview, which is how
    /// shift, count, offset and rotation keys refresh it.
    /// </summary>
    private void _modifyCursorAsset(int pChange)
    {
        switch (_editorMode)
        {
            case _EDITOR_MODE.TRACK: _modifyTrackCursorAsset(pChange); break;
            case _EDITOR_MODE.ELEMENTS: _modifyElementCursorAsset(pChange); break;
        }
    }
    
    private void _modifyElementCursorAsset(int pChange)
    {
        // Wraps the index into the enum's range, e.g. with 4 names index 0 and change -1 gives -1,
        // the loop adds 4 to give 3, and 3 % 4 stays 3; a step to 4 wraps to 0.
        _elementIndex += pChange;
        int cLength = Enum.GetNames(typeof(GAME_ELEMENT_TYPE)).Length;
        while (_elementIndex < 0) _elementIndex += cLength;
        _elementIndex = _elementIndex % cLength;
        // A cap of 999 lets element mode show up to _numElements copies.
        _setCursorAsset(_elementIndex, 999);
    }
    
    private void _modifyTrackCursorAsset(int pChange)
    {
        _tileIndex += pChange;
        int cLength = Enum.GetNames(typeof(TILE_TYPE)).Length;
        while (_tileIndex < 0) _tileIndex += cLength;
        _tileIndex = _tileIndex % cLength;
        // A cap of 1 keeps track mode to a single preview tile.
        _setCursorAsset(_tileIndex, 1);
    }
    
    /// <summary>
    /// Resolves the asset name for the index under the current mode and the map property from
    /// int_map_property, then deletes the old previews and adds new ones.
    /// </summary>
    private void _setCursorAsset(int pIndex, int pMax)
    {
        string cAsset = string.Empty;
        switch (_editorMode)
        {
            case _EDITOR_MODE.TRACK: _tileEnum = (TILE_TYPE)pIndex; cAsset = ConstantsGameplay.getAssetForTileType(_tileEnum, (PROPERTY)RalnoTec.instance.getInt("int_map_property")); break;
            case _EDITOR_MODE.ELEMENTS: _elementEnum = (GAME_ELEMENT_TYPE)pIndex; cAsset = ConstantsGameplay.getAssetForGameplayElement(_elementEnum, (PROPERTY)RalnoTec.instance.getInt("int_map_property")); break;
        }
        int i = _cursorAssets.Count;
        // Walks backwards so RemoveAt doesn't shift entries not yet visited; each removed element
        // is flagged doDelete.
        while (i-->0) { _cursorAssets[i].doDelete = true; _cursorAssets.RemoveAt(i); }
        
        int cNum = _numElements;
        // Copies appear only while shift is held, e.g. _numElements 5 gives 5 copies in element
        // mode but min(5, 1) = 1 in track mode; without shift there is always one.
        if (!RalnoTec.instance.input.getInput("input_shift")) cNum = 1;
        if (cNum > pMax) cNum = pMax;
        
        i = 0;
        Element cElement;
        for (; i < cNum; i++)
        {
            cElement = addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", cAsset)));
            _cursorAssets.Add(cElement);
            // Colliders and rigidbodies are removed so the preview neither takes part in physics
            // nor shows up in the mouse raycast.
            foreach (Collider c in cElement.root.GetComponentsInChildren<Collider>()) GameObject.Destroy(c);
            foreach (Rigidbody c in cElement.root.GetComponentsInChildren<Rigidbody>()) GameObject.Destroy(c);
        }
        cElement = null;
    }
    
    /// <summary>
    /// Shift with up subtracts 1 and shift with down adds 1.
    /// </summary>
    public void _modifyCurve(int pAmt) 
    {
        _curve += pAmt; 
        
    }
    // UDPATE //////////////////////////////////////////////////////////////////////
    public override void update(float dt)
    {
        // Cleared at the start of each frame.
        debugString = string.Empty;
        // The cursor is tweened toward the node before this frame's input is handled, so changes
        // made below show from the next frame. Shift press and release both rebuild the preview,
        // because the copy count depends on shift.
        _setTargetPointToNode(_currentNode);
        
        // modes
        if (RalnoTec.instance.input.getInput("input_shift") && !_shiftDown) { _modifyCursorAsset(0); _shiftDown = true; }
        else if (_shiftDown && !RalnoTec.instance.input.getInput("input_shift")) { _modifyCursorAsset(0); _shiftDown = false; }
        if (RalnoTec.instance.input.getInput("input_ctrl") && !_ctrlDown) { _ctrlDown = true; }
        else if (_ctrlDown && !RalnoTec.instance.input.getInput("input_ctrl")) { _ctrlDown = false; }
        
        // While ctrl is held the number keys do nothing. Otherwise 1 and 2 choose the mode, and
        // with shift 1 to 7 set the row count and rebuild the preview.
        if (!_ctrlDown)
        {
            //element count
            if (!_shiftDown)
            {
                if (RalnoTec.instance.input.getInputFresh("input_1")) _setEditorMode(_EDITOR_MODE.TRACK);
                if (RalnoTec.instance.input.getInputFresh("input_2")) _setEditorMode(_EDITOR_MODE.ELEMENTS);
            }
            else
            {
                if (RalnoTec.instance.input.getInputFresh("input_1")) { _numElements = 1; _modifyCursorAsset(0); }
                if (RalnoTec.instance.input.getInputFresh("input_2")) { _numElements = 2; _modifyCursorAsset(0); }
                if (RalnoTec.instance.input.getInputFresh("input_3")) { _numElements = 3; _modifyCursorAsset(0); }
                if (RalnoTec.instance.input.getInputFresh("input_4")) { _numElements = 4; _modifyCursorAsset(0); }
                if (RalnoTec.instance.input.getInputFresh("input_5")) { _numElements = 5; _modifyCursorAsset(0); }
                if (RalnoTec.instance.input.getInputFresh("input_6")) { _numElements = 6; _modifyCursorAsset(0); }
                if (RalnoTec.instance.input.getInputFresh("input_7")) { _numElements = 7; _modifyCursorAsset(0); }
            }
        }
        
        // save/load
        if (RalnoTec.instance.input.getInputFresh("input_9"))
        {
            // Saves the serialized track data through the local asset store as user_levels/<track
            // id>.xml.
            string cXML = _track.data.getSaveXMLString();
            RalnoTec.instance.assets.saveLocalText(cXML, "user_levels/"+_track.data.id+".xml");
            Debug.Log("Data Saved ");
        }
        if (RalnoTec.instance.input.getInputFresh("input_0"))
        {
            // The selection is cleared before reloading, so the cursor holds no node from the
            // replaced data.
            _currentNode = null;
            _track.parseSaveXML(RalnoTec.instance.assets.loadLocalText("user_levels/"+_track.data.id+".xml"));
        }
        
        // INPUT CHECK
        if (!_shiftDown)
        {
            // A fresh press scrolls once and arms the repeat timer: right goes to the
            // straight-ahead node, left to the parent, r to the upper node, up and down to the
            // side nodes.
            if (RalnoTec.instance.input.getInputFresh("input_right")) _beginScroll(_findNextRightNode);
            if (RalnoTec.instance.input.getInputFresh("input_left")) _beginScroll(_findParentNode);
            if (RalnoTec.instance.input.getInputFresh("input_r")) _beginScroll(_findNextUpperNode);
            if (RalnoTec.instance.input.getInputFresh("input_up")) _beginScroll(_findNextTopNode);
            if (RalnoTec.instance.input.getInputFresh("input_down")) _beginScroll(_findNextBottomNode);
            //y offset
            if (RalnoTec.instance.input.getInputFresh("input_u")) { _modY--; _modifyCursorAsset(0); }
            // _modY moves in whole units, u down and j up. Offset and rotation keys rebuild the
            // preview so the new values apply.
            if (RalnoTec.instance.input.getInputFresh("input_j")) { _modY++; _modifyCursorAsset(0); }
            //elemen rotation offset
            if (RalnoTec.instance.input.getInputFresh("input_comma")) { _modRot -= 90f; _modifyCursorAsset(0); }
            // Element rotation moves in 90-degree steps.
            if (RalnoTec.instance.input.getInputFresh("input_period")) { _modRot += 90f; _modifyCursorAsset(0); }
            //repeating selection
            if (_moveTimer > 0f)
            {
                // When the countdown crosses zero, any arrow still held scrolls again.
                // _beginScroll re-arms the timer, so a held key repeats every 0.2 s.
                _moveTimer -= dt;
                if (_moveTimer < 0f)
                {
                 if (RalnoTec.instance.input.getInput("input_right")) _beginScroll(_findNextRightNode);
                 if (RalnoTec.instance.input.getInput("input_left")) _beginScroll(_findParentNode);
                 if (RalnoTec.instance.input.getInput("input_r")) _beginScroll(_findNextUpperNode);
                 if (RalnoTec.instance.input.getInput("input_up")) _beginScroll(_findNextTopNode);
                 if (RalnoTec.instance.input.getInput("input_down")) _beginScroll(_findNextBottomNode);
                }
            }
        }
        else
        {
            // shift element stuff  (curve delta)
            if (RalnoTec.instance.input.getInputFresh("input_up")) _modifyCurve(-1);
            // With shift, up and down shape the arc, and r/f and t/g lower or raise the row's
            // start and end heights by 0.2.
            if (RalnoTec.instance.input.getInputFresh("input_down")) _modifyCurve(1);
            
            if (RalnoTec.instance.input.getInputFresh("input_r")) _modifyStart(-1);
            if (RalnoTec.instance.input.getInputFresh("input_f")) _modifyStart(1);
            if (RalnoTec.instance.input.getInputFresh("input_t")) _modifyEnd(-1);
            if (RalnoTec.instance.input.getInputFresh("input_g")) _modifyEnd(1);
        }
        
        if (RalnoTec.instance.input.getInputFresh("input_space"))
        {
            // Places a tile or elements at the selection.
            _doPlaceAsset();
        }
        
        // Shift with o removes the selected tile in track mode or clears its elements in element
        // mode; nothing happens without a tile on the node.
        if (RalnoTec.instance.input.getInput("input_shift") && RalnoTec.instance.input.getInputFresh("input_o"))
        {
            switch (_editorMode)
            {
                case _EDITOR_MODE.TRACK:
                    if (_currentNode != null && _currentNode.attached != null) _track.deleteFromTile(_currentNode.attached);
                    break;
                case _EDITOR_MODE.ELEMENTS:
                    if (_currentNode != null && _currentNode.attached != null) _track.clearElementsForTile(_currentNode.attached);
                    break;
            }
        }

        //cursor asset changes
        if (RalnoTec.instance.input.getInputFresh("input_lbrack")) _modifyCursorAsset(-1);
        // The bracket keys step through the types, wrapping at both ends.
        if (RalnoTec.instance.input.getInputFresh("input_rbrack")) _modifyCursorAsset(1);
        
        // Shift with p clears all track data and the selection.
        if (RalnoTec.instance.input.getInput("input_shift") && RalnoTec.instance.input.getInputFresh("input_p"))
        {
            _track.clearTrackData();
            _currentNode = null;
        }

        switch(_editorMode)
        {
            case _EDITOR_MODE.ELEMENTS:
                // f and g move the lane only without shift, since with shift they change the end
                // heights.
                if (!_shiftDown && RalnoTec.instance.input.getInputFresh("input_f")) _lane++;
                if (!_shiftDown && RalnoTec.instance.input.getInputFresh("input_g")) _lane--;
                _lane = Mathf.Clamp(_lane, -1, 1);
                
                if (RalnoTec.instance.input.getInputFresh("input_y")) { _elementPer += .1f; }
                if (RalnoTec.instance.input.getInputFresh("input_h")) { _elementPer -= .1f; }
                // Running past the tile's end selects the next node and lands at 0.1, e.g. 0.95 +
                // 0.1 = 1.05. _beginScroll resets the value to 0.5 through the setter, so the
                // assignment after it must come second. Going below 0 moves to the parent node at
                // 0.9.
                if (_elementPer > 1f) { _beginScroll(_findNextRightNode); _elementPer = .1f; }
                else if (_elementPer < 0f) { _beginScroll(_findParentNode); _elementPer = .9f; }
                // Rounding to hundredths keeps repeated ±0.1 steps from drifting, e.g. 0.30000001
                // becomes 0.3.
                _elementPer = Mathf.Round(_elementPer * 100f) / 100f;
                break;
            default: _lane = 0; break;
        }
        
        // q and e turn a quarter step only when no turn is running. After the tween starts the
        // count is wrapped into 0..3, so a step from 0 to -1 tweens to -90 degrees and then stores
        // 3.
        float tmpRot = _rotationVector;
        if (RalnoTec.instance.input.getInputFresh("input_q") && _allowTurn) _rotationVector --;
        if (RalnoTec.instance.input.getInputFresh("input_e") && _allowTurn) _rotationVector ++;
        if (_rotationVector != tmpRot)
        {
            _allowTurn = false;
            // Tweens the render to _rotationVector × 90 degrees over 0.15 s; on completion
            // _normalizeRotation re-enables turning.
            World.tween.tween(_render, .15f, WMTweener.tweenDict("rotationY", _rotationVector * 90f), true, string.Empty, 0f, "ry").onComplete(_normalizeRotation);
        }
        while (_rotationVector < 0) _rotationVector += 4; _rotationVector = _rotationVector % 4;
        
        _updatePosFromVelocity(dt);
        // Previews are turned by the node's rotation minus the cursor's own rotationY so they line
        // up with the selected node, not with the cursor.
        float nodeRot = 0f;
        if (_currentNode != null) nodeRot = _currentNode.rotationVector;
        float cPer = 0f;
        WMPoint cCollision = null;
        
        switch(_editorMode)
        {
            case _EDITOR_MODE.TRACK:
                for (int i = 0; i < _cursorAssets.Count; i++)
                {
                    _cursorAssets[i].renderable.rotationY = nodeRot - renderable.rotationY;
                }
                break;
            case _EDITOR_MODE.ELEMENTS:
                // A single element also gets the player's extra rotation.
                if (_cursorAssets.Count == 1) { _cursorAssets[0].renderable.rotationY = nodeRot - renderable.rotationY + _modRot; }
                else
                {
                    for (int i = 0; i < _cursorAssets.Count; i ++)
                    {
                        // Copies are spaced by i / count, e.g. 5 copies sit at 0, 0.2, 0.4, 0.6
                        // and 0.8, so none sits at the tile's end.
                        cPer = (float)i / (float)_cursorAssets.Count;
                        if (_currentNode != null && _currentNode.attached != null)
                        {
                            // The tile's collision point minus the cursor's position gives a local
                            // offset. z goes into pos.x and x into pos.y, so rotate turns that
                            // pair, and the next lines move it back into x and z.
                            cCollision = _currentNode.attached.collisionAtPer(cPer, _lane, _modY);
                            _cursorAssets[i].pos.x = cCollision.z - _pos.z;
                            _cursorAssets[i].pos.y = cCollision.x - _pos.x;
                        }
                        else
                        {
                            _cursorAssets[i].pos.x = 0f;
                            _cursorAssets[i].pos.y = 0f;
                        }
                        
                        _cursorAssets[i].pos.rotate(nodeRot - renderable.rotationY);
                        _cursorAssets[i].pos.z = _cursorAssets[i].pos.x;
                        _cursorAssets[i].pos.x = _cursorAssets[i].pos.y;

                        if (_cursorAssets.Count == 1) { _cursorAssets[i].pos.y = _modY; }
                        else { _cursorAssets[i].pos.y = _getYOffset(i); }
                        
                        _cursorAssets[i].renderable.rotationY = nodeRot - renderable.rotationY;
                    }
                }
                break;
        }
        
        // A right click (Fire2) removes the clicked element if it belongs to the selected tile.
        if (Input.GetButtonDown("Fire2")) _raycastMouse();
        base.update(dt);
    }

    private void _raycastMouse()
    {
        Ray cRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        if(Physics.Raycast(cRay))
        {
            // Physics.Raycast first checks for any hit, then RaycastAll collects all hits, so an
            // element behind another one can still be picked.
            RaycastHit[] cHits = Physics.RaycastAll(cRay);
            for (int j = 0; j < cHits.Length; j++)
            {
                Collider collider = cHits[j].collider;
                
                foreach (GameElement cElement in _track.elements)
                {
                    // Remove succeeds only for elements on the current tile, so hits on other
                    // tiles, or with no node or tile selected, are ignored.
                    if (cElement.carCollider == collider && _currentNode != null && _currentNode.attached != null && _currentNode.attached.elements.Remove(cElement.data))
                    {
                        cElement.doDelete = true;
                    }
                }
            }
        }
    }
    
    private float _getYOffset(int pIndex)
    {
        // Interpolates from _elementStart at the first copy to _elementEnd at the last and adds a
        // sine arc scaled by _curve. After a scroll (start -0.1, end 0.1, curve -5) with 5 copies:
        // i=0 gives 0.1 − 0.2 = -0.1, i=2 gives 0.1 − 5 − 0.1 = -5.0, and i=4 gives 0.1.
        float cPer = (float)pIndex / (float)(_cursorAssets.Count - 1);
        float cOffset = Mathf.Max(_elementStart, _elementEnd);
        
        cOffset += Mathf.Sin(cPer * Mathf.PI) * _curve;
        if (_elementStart >= _elementEnd) cOffset += cPer * (_elementEnd - _elementStart);
        else cOffset += (1 - cPer) * (_elementStart - _elementEnd);
        return cOffset;
    }
    
    /// <summary>
    /// Each press moves the start or end height by 0.2.
    /// </summary>
    private void _modifyStart(float pAmt) { _elementStart += pAmt * _MOVE_COUNT; }
    private void _modifyEnd(float pAmt) { _elementEnd += pAmt * _MOVE_COUNT; }

    /// <summary>
    /// Each node change resets the row shape and offsets (start -0.1, end 0.1, curve -5, _modY and
    /// _modRot 0) and arms the key repeat, then runs the finder with fallback enabled.
    /// </summary>
    private void _beginScroll(_ScrollDelegate pScroll)
    {
        _moveTimer = _MOVE_COUNT;
        _elementStart = -.1f;
        _elementEnd = .1f;
        _curve = -5f;
        _modY = 0;
        _modRot = 0;
        pScroll(true);
    }
    
    /// <summary>
    /// Places a tile only on an empty node at the node's offsets. Elements are placed only on a
    /// node with a tile. A single element keeps its position, lane, height and rotation string. A
    /// row copies the preview's i / count spacing and _getYOffset heights with an empty rotation
    /// string, which GameElement.initPool's TryParse turns into 0.
    /// </summary>
    private void _doPlaceAsset()
    {
        switch (_editorMode)
        {
            case _EDITOR_MODE.TRACK:
                if (_currentNode != null && _currentNode.attached == null)
                {
                    _track.addNewTileData(new TileData(_tileEnum, _currentNode.offsetX, _currentNode.offsetY), _currentNode);
                }
                break;
            case _EDITOR_MODE.ELEMENTS:
                if (_currentNode != null && _currentNode.attached != null)
                {
                    if (_cursorAssets.Count == 1) { _track.addNewGameElementData(new GameElementData(_elementEnum, _elementPer, _lane, 0, _modY, _modRot.ToString()), _currentNode.attached); }
                    else
                    {
                        for (int i = 0; i < _cursorAssets.Count; i ++) 
                        {
                            _track.addNewGameElementData(
                                new GameElementData(_elementEnum, (float)i / (float)_cursorAssets.Count, _lane, 0, _getYOffset(i), string.Empty), _currentNode.attached);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Selects the node one step ahead (offsetZ 1) with offsetX 0. With pTrickle it tries top, then
    /// bottom, then any node, passing false so the fallbacks can't recurse. It returns true only
    /// for its own direction.
    /// </summary>
    private bool _findNextRightNode(bool pTrickle)
    {
        TileData cTile = _findSearchNode(true);
        foreach (AttachNode node in cTile.nodes)
        {
            if (node.offsetZ == 1 && node.offsetX == 0) { _currentNode = node; return true; }
        }
        if (pTrickle) { if (!_findNextTopNode(false) && !_findNextBottomNode(false)) { _findNextAnyNode(false); } }
        return false;
    }
    
    /// <summary>
    /// Same search for the node at offsetX 1, falling back to right, then bottom, then any.
    /// </summary>
    private bool _findNextTopNode(bool pTrickle)
    {
        TileData cTile = _findSearchNode(true);
        foreach (AttachNode node in cTile.nodes)
        {
            if (node.offsetZ == 1 && node.offsetX == 1) { _currentNode = node; return true; }
        }
        if (pTrickle) { if (!_findNextRightNode(false) && !_findNextBottomNode(false)) { _findNextAnyNode(false); } }
        return false;
    }
    
    /// <summary>
    /// Same search for the node at offsetX -1, falling back to right, then top, then any.
    /// </summary>
    private bool _findNextBottomNode(bool pTrickle)
    {
        TileData cTile = _findSearchNode(true);
        foreach (AttachNode node in cTile.nodes)
        {
            if (node.offsetZ == 1 && node.offsetX == -1) { _currentNode = node; return true; }
        }
        if (pTrickle) { if (!_findNextRightNode(false) && !_findNextTopNode(false)) { _findNextAnyNode(false); } }
        return false;
    }

    /// <summary>
    /// Takes the first node whose offsetY isn't -1 and never falls back.
    /// </summary>
    private bool _findNextAnyNode(bool pTrickle)
    {
        TileData cTile = _findSearchNode(true);
        foreach (AttachNode node in cTile.nodes)
        {
            if (node.offsetY != -1) { _currentNode = node; return true; }
        }
        return false;
    }

    /// <summary>
    /// Takes the first node with offsetY -1; pTrickle is not used.
    /// </summary>
    private bool _findNextUpperNode(bool pTrickle)
    {
        TileData cTile = _findSearchNode(true);
        foreach (AttachNode node in cTile.nodes)
        {
            if (node.offsetY == -1) { _currentNode = node; return true; }
        }
        return false;
    }
    
    /// <summary>
    /// Searches from the tile the current node belongs to and selects that tile's parent, which may
    /// be null, and always reports success.
    /// </summary>
    private bool _findParentNode(bool pTrickle)
    {
        TileData cTile = _findSearchNode(false);
        _currentNode = cTile.parent;
        return true;
    }
    
    /// <summary>
    /// With no node the target is on the first tile. On a node with a tile it is the tile's
    /// collision point at the current fraction, lane and height. On an empty node it is the node's
    /// origin. The position tween runs only when the target changes.
    /// </summary>
    private void _setTargetPointToNode(AttachNode pNode)
    {
        WMPoint posPoint = new WMPoint(0, 0, 0);
        if (pNode == null) { posPoint.toPoint(_track.data.tiles[0].collisionAtPer(_elementPer, _lane, _modY)); }
        else if (pNode.attached != null) { posPoint.toPoint(pNode.attached.collisionAtPer(_elementPer, _lane, _modY)); }
        else { posPoint.to(_currentNode.origin.x, _currentNode.origin.y, _currentNode.origin.z); }
        if (!posPoint.equals(_targetPoint))
        {
            _targetPoint.toPoint(posPoint);
            World.tween.tween(_pos, .15f, 
                WMTweener.tweenDict("x", _targetPoint.x, "y", _targetPoint.y, "z", _targetPoint.z), 
                    true, "ease", 0f, "tp");
        }
    }

    /// <summary>
    /// With no selection returns the first tile, which needs at least one tile. Forward searches
    /// use the tile attached to the node when there is one, and otherwise the tile the node belongs
    /// to.
    /// </summary>
    private TileData _findSearchNode(bool pForward)
    {
        if (_currentNode == null) { return _track.data.tiles[0]; }
        if (pForward && _currentNode.attached != null) { return _currentNode.attached; }
        else { return _currentNode.root; }
    }

    /// <summary>
    /// Runs when the turn tween completes: re-enables turning and wraps rotationY into 0..360, e.g.
    /// -90 becomes 270.
    /// </summary>
    private void _normalizeRotation(params object[] pParams)
    {
        _allowTurn = true;
        while (_render.rotationY < 0) _render.rotationY += 360;
        _render.rotationY = _render.rotationY % 360;
    }
}
