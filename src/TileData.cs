using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The base class to define the properties of a tile segment. We can use these to draw, collide with, and modify our levels.
/// </summary>
public class TileData {
    //Constants
    public const float TRACK_OFFSET = 10.78f; //!!
    /// <summary>
    /// Vertical step between attach levels; a node's offsetY is multiplied by this, so offsetY -1
    /// puts its origin 4 units down.
    /// </summary>
    public const float TRACK_Y_OFFSET = 4f;
    /// <summary>
    /// Left lane sits at +2 and right lane at -2 across the track; the centre lane is 0.
    /// </summary>
    public const float LANE_OFFSET = 2f;

    //Private Members
    private List<GameElementData> _elements;
    /// <summary>
    /// Index in this list equals the node's id, because _addNode hands out _attachId in insertion
    /// order; saved "tXaY" paths depend on that.
    /// </summary>
    private List<AttachNode> _nodes;

    /// <summary>
    /// The node on another tile that this tile hangs from; null for a root tile, which then has no
    /// rotation and no origin offset.
    /// </summary>
    private AttachNode _parent;

    private GameObject _tile;
    
    private bool _lockCameraAngle;
    
    private TILE_TYPE _type;
    private float _offsetX;
    private float _offsetY;
    private string _asset;

    /// <summary>
    /// -999 means no custom lock; testLaneLock also returns -999 for "not locked".
    /// </summary>
    private int _customLock;

    private int _attachId;
    private int _id;

    //
    // lane data
    //
    private LaneData _laneL;
    private LaneData _laneR;
    private LaneData _laneC;
    
    public TileData(TILE_TYPE pType, float pOffsetX, float pOffsetY) {
        // Ids start at 0 until TrackData.addTile assigns the lowest free one.
        _id = 0;
        _attachId = 0;
        _nodes = new List<AttachNode>();
        _elements = new List<GameElementData>();
        
        // Every tile gets the downward node first, so it is always node id 0 and forward nodes
        // start at id 1.
        _addDefaultY();
        
        _lockCameraAngle = false;
        
        _tile = null;
        
        _parent = null;
        
        _type = pType;
        _offsetX = pOffsetX;
        _offsetY = pOffsetY;
        
        // -999 is the "unset" sentinel checked by testLaneLock.
        _customLock = -999;
        
        // Asset choice depends on both the tile type and a map property read as an int at
        // construction time, so changing the property later does not change existing tiles.
        _asset = ConstantsGameplay.getAssetForTileType(_type,(PROPERTY)RalnoTec.instance.getInt("int_map_property"));
        
        //
        // lanes
        //
        _laneL = new LaneData(LANE_OFFSET);
        _laneR = new LaneData(-LANE_OFFSET);
        _laneC = new LaneData(0);
        
        //
        // nodes
        //
        switch(_type) {
            // Only STRAIGHT and FINISH get a forward node; other types keep only the downward
            // node, so getNodeAtLane finds no offsetY 0 node on them and returns null.
            case TILE_TYPE.STRAIGHT: _addDefaultNode(); break;
            case TILE_TYPE.FINISH: _addDefaultNode(); break;
        }
    }
	
    /// <summary>
    /// Shared scratch points reused by every tile to avoid allocations; results from collisionAtPer
    /// are overwritten by the next call and none of this is safe across threads.
    /// </summary>
    private static WMPoint _perPoint1 = new WMPoint(0,0,0);
    private static WMPoint _perPoint2 = new WMPoint(0,0,0);
    private static WMPoint _colPoint = new WMPoint(0,0,0);

    /// <summary>
    /// this should cancel my reference so it gets disposed later
    /// </summary>
    public void dispose() {
        // Nodes are disposed after elements; after this the tile must not be used, since its lists
        // and lanes are null.
        foreach(GameElementData data in _elements) {
            data.dispose();
        }
        _elements = null;
        
        foreach(AttachNode data in _nodes) {
            data.dispose();
        }
        _nodes = null;

        _parent = null;
        
        _tile = null;

        _laneL.dispose();
        _laneL = null;
        
        _laneR.dispose();
        _laneR = null;
        
        _laneC.dispose();
        _laneC = null;
    }
    
    /// <summary>
    /// removes all children and child data, effectively resetting me to exactly how I was created
    /// </summary>
    public void cleanAttachments() {
        // Attached tiles are only unlinked, not disposed; the tiles themselves stay in TrackData.
        foreach(GameElementData data in _elements) {
            data.dispose();
        }
        _elements.Clear();
        foreach(AttachNode data in _nodes) {
            data.attached = null;
        }
    }
    
    /// <summary>
    /// adds data for in-game elements (intended for editor use only)
    /// </summary>
    /// <param name="pData">
    /// A <see cref="GameElementData"/>
    /// </param>
    public void addGameElementData(GameElementData pData) {
        pData.parent = this;
        _elements.Add(pData);
    }
    
    /// <summary>
    /// removes ALL elements data
    /// </summary>
    public void clearElements() {
        // Removes from the end so each RemoveAt is O(1) and indices stay valid.
        while(_elements.Count > 0) {
            _elements[_elements.Count-1].dispose();
            _elements.RemoveAt(_elements.Count-1);
        }
    }
    
    /// <summary>
    /// removes the element
    /// </summary>
    /// <param name="pElem">
    /// A <see cref="GameElementData"/>
    /// </param>
    public void removeElement(GameElementData pElem) {
        for(int i = 0; i < _elements.Count; i++) {
            if(pElem == _elements[i]) {
                _elements[i].dispose();
                _elements.RemoveAt(i);
                i--;
            }
        }
    }

    private void _addDefaultY() {
        // Offsets are (x, y, z, rotation): this node points one level down with no forward step.
        _addNode(0,-1,0,0);
    }
    private void _addDefaultNode() {
        // Forward node: one tile length ahead in the same column.
        _addNode(0,0,1,0);
    }
    private void _addDefaultLeft() {
        _addNode(1,0,1,0);
    }
    private void _addDefaultRight() {
        _addNode(-1,0,1,0);
    }
    
    /// <summary>
    /// tries to find a lane on me that is free for connection, first matching the y value, then instead any node
    /// 
    /// basically find me an open node they can attach to
    /// </summary>
    /// <param name="pLane">
    /// <pram>
    public AttachNode getNodeAtLane(int pLane) {
        // Each lane tries its own side first, then forward, then the other side, then any node on
        // the same level; nodes with offsetY not 0 are never returned.
        AttachNode match = null;
        switch(pLane) {
        case 1:
            match = _findLeftNode();
            if(match == null) {
                match = _findNextNode();
                if(match == null) {
                    match = _findRightNode();
                    if(match == null) {
                        match = _findAnyNode();
                    }
                }
            }
            break;
        case 0:
            match = _findNextNode();
            if(match == null) {
                match = _findLeftNode();
                if(match == null) {
                    match = _findRightNode();
                    if(match == null) {
                        match = _findAnyNode();
                    }
                }
            }
            break;
        case -1:
            match = _findRightNode();
            if(match == null) {
                match = _findNextNode();
                if(match == null) {
                    match = _findLeftNode();
                    if(match == null) {
                        match = _findAnyNode();
                    }
                }
            }
            break;
        }
        
        return match;
    }
    
    //
    // because Unity made it impossible to transact AttachNode[] outside of in-editor code, this is how we are going to do it
    //
    
    private AttachNode _findLeftNode() {
        foreach(AttachNode node in _nodes) {
            // Left means offsetX +1, matching the left lane's positive LANE_OFFSET.
            if(node.offsetY == 0 && node.offsetX == 1 && node.offsetZ == 1) {
                return node;
            }
        }
        return null;
    }
    private AttachNode _findRightNode() {
        foreach(AttachNode node in _nodes) {
            if(node.offsetY == 0 && node.offsetX == -1 && node.offsetZ == 1) {
                return node;
            }
        }
        return null;
    }
    private AttachNode _findNextNode() {
        foreach(AttachNode node in _nodes) {
            if(node.offsetY == 0 && node.offsetZ == 1 && node.offsetX == 0) {
                return node;
            }
        }
        return null;
    }
    private AttachNode _findAnyNode() {
        foreach(AttachNode node in _nodes) {
            if(node.offsetY == 0) {
                return node;
            }
        }
        return null;
    }
    
    private void _addNode(int pX, int pY, int pZ, float pRotation, WMPoint pCustomOrigin=null) {
        // Nodes built before parent is set get a root-level origin; the parent setter recomputes
        // them.
        _nodes.Add(new AttachNode(pX,pY,pZ,pRotation,this,_attachId,pCustomOrigin));
        ++_attachId;
    }

    #region PROPERTIES
    public bool lockCameraAngle {
        get { return _lockCameraAngle; }
    }

    public TILE_TYPE type {
        get { return _type; }
    }

    public float offsetX {
        get { return _offsetX; }
    }

    public float offsetY {
        get { return _offsetY; }
    }

    public int id {
        get { return _id; }
        set { _id = value; }
    }

    public string asset {
        get { return _asset; }
    }

    public GameObject gameObject {
        get { return _tile; }
        set { _tile = value; }
    }
    
    public List<AttachNode> nodes {
        get { return _nodes; }
    }
    public List<GameElementData> elements {
        get { return _elements; }
    }

    public float rotationVector {
        // A root tile has rotation 0; otherwise the tile inherits the angle of the node it hangs
        // from.
        get { return (_parent != null) ? _parent.rotationVector: 0; }
    }
    
    public AttachNode parent {
        get { 
            return _parent; 
        }
        set {
            _parent = value;
            
            // Children's origins are cached, so they must be recomputed whenever the parent
            // changes; tiles attached below are not updated by this.
            foreach(AttachNode node in _nodes) {
                node.calcOrigin();
            }
        }
    }
    #endregion
    
    /// <summary>
    /// returns a string representation of my data in the form of "tDATA a#" -- VERSION MUST CHANGE IF THIS METHOD CHANGES, FOR COMPATIBILITY REASONS
    /// </summary>
    public string getSaveString(int pKey) {
        // Attribute names k, t, x, y, a are read back by TrackData.parseSaveXML; renaming them
        // breaks loading of saved tracks.
        string attachString = "<tile k=\""+pKey+"\" t=\""+_type.ToString()+"\" x=\""+_offsetX.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\" y=\""+_offsetY.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\" a=\""+_getAttachString()+"\"";
        
        if(_elements.Count > 0) {
            attachString += ">\n";
            foreach(GameElementData sub in _elements) {
                attachString += "\t\t\t"+sub.getSaveString();
            }

            attachString += "\t\t</tile>\n";
        }
        else {
            attachString += "/>\n";
        }
        
        return attachString;
    }
    
    private string _getAttachString() {
        if(_parent == null) {
            return string.Empty;
        }

        // Example: parent node 1 on tile 3 gives "t3a1", which _findNodeByString splits on 'a'
        // then 't'.
        return "t"+_parent.root.id+"a"+_parent.id;
    }
    
    //
    // lane stuff
    //
    
    /// <summary>
    /// forces a set lane lock, only works once
    /// </summary>
    public void setCustomLock(int pLane) {
        _customLock = pLane;
    }

    /// <summary>
    /// ?? kept being confusing to use each time
    /// </summary>
    public int testLaneLock(int pLane) {
        // A custom lock wins over the lane flags whatever lane is passed.
        if(_customLock != -999) {
            return _customLock;
        }
        else if((pLane == 1 && _laneL.locked) || (pLane == -1 && _laneR.locked) || (pLane == 0 && _laneC.locked)) {
            return pLane;
        }
        return -999;
    }

    /// <summary>
    /// if we are out of lane boundaries, then it doesn't count
    /// </summary>
    public bool laneEntryAllowed(int pLane, float pPer) {
        LaneData lane = _getLaneDataForLane(pLane);

        // Defaults are -0.5 and 1.5, so by default entry is allowed a half tile before and after
        // the tile.
        if(pPer < lane.preCut || pPer > lane.postCut) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// intent is to get actual position of x% at lane 
    /// </summary>
    public float getPercentageAtLane(int pLane, WMPoint pPoint) {
        // Ratio of the distance from the lane's start to the point over the lane's full length;
        // the point is not projected onto the lane, so sideways offset also adds to the result.
        _perPoint1.toPoint(pPoint);                   // get the tile's point
        // collisionAtPer returns the shared _colPoint, so each result is copied or used right away
        // before the next call overwrites it.
        _perPoint1.subtractPoint(collisionAtPer(0,pLane));  // subtract the 0 position collision
        _perPoint2.toPoint(collisionAtPer(1,pLane));        // get the tile's full distance
        _perPoint2.subtractPoint(collisionAtPer(0,pLane));  // subtract the 0 positon collision


        // Zero if start and end collide at the same spot, which makes this a division by zero.
        return _perPoint1.length / _perPoint2.length; // do that
    }

    /// <summary>
    /// makes it easy to get getter/setters importing lane class
    /// </summary>
    /// <returns>
    /// The data for lane.
    /// </returns>
    /// <param name='pLane'>
    /// if the value is 1, returns the left lane, if -1 then returns right, if 0 then the center lane data is returned
    /// </param>
    private LaneData _getLaneDataForLane(int pLane) {
        switch(pLane) {
            case 1: return _laneL;
            case -1: return _laneR;
            // Any value other than 1 or -1 falls back to the centre lane.
            default: return _laneC;
        }
    }

    /// <summary>
    /// this is a captain's log, determining the collision point of the player anywhere in the tile
    /// </summary>
    public WMPoint collisionAtPer(float pPer, int pLane, float pY=0) {
        LaneData lane = _getLaneDataForLane(pLane);

        // Values outside 0..1 are clamped, so pre/post cut ranges beyond the tile still map to its
        // ends.
        pPer = Mathf.Clamp(pPer, 0, 1);

        // Lane line x runs across the track and y runs along it; along-track is negated and
        // shifted by 9 so a line of length 18 runs from 9 to -9 around the tile centre.
        _colPoint.to(   
            9 + -PennerManager.getEaseMethod(lane.easeY)(lane.line.p0.y, lane.line.p1.y, pPer, 1f),
            PennerManager.getEaseMethod(lane.easeX)(lane.line.p0.x, lane.line.p1.x, pPer, 1f),
            0);

        if(_parent != null) {
            // Rotation happens in the 2D plane before the axes are swapped into world x/y/z.
            _colPoint.rotate(_parent.rotationVector);
        }

        // Swap to world axes: y of the 2D point becomes x, offsetY plus the given height becomes
        // y, and x becomes z.
        _colPoint.to(_colPoint.y, _offsetY+pY, _colPoint.x);

        if(_parent != null) {
            _colPoint.addPoint(_parent.origin);
        }

        _colPoint.clean();

        return _colPoint;
    }
}

/// <summary>
/// basic definitions for lane data
/// </summary>
public class LaneData {
    private WMLine _line;
    private string _easeX;
    private string _easeY;
    private float _cutPre;
    private float _cutPost;
    public bool _locked;
    
    public LaneData(float pX) {
        // Lane runs from (pX,0) to (pX,18); 18 matches the tile length used in
        // AttachNode.calcOrigin.
        _line = new WMLine(pX,0,0,18);
        _easeX = "linear";
        _easeY = "linear";
        _cutPre = -0.5f;
        _cutPost = 1.5f;
        _locked = false;
    }
    
    /// <summary>
    /// bye bye
    /// </summary>
    public void dispose() {
        _line.dispose();
        _line = null;
    }
    
    /// <summary>
    /// used to set the starting edge of the lane, y can be ignored because it does not matter and is specified in the end edge
    /// </summary>
    /// <param name="pX">
    /// A <see cref="System.Single"/>
    /// </param>
    public void setStart(float pX, float pY=0) {
        _line.p0.to(pX,pY,0);
    }
    
    /// <summary>
    /// used to set the ending edge of the lane, the y default is 18
    /// </summary>
    /// <param name="pX">
    /// A <see cref="System.Single"/>
    /// </param>
    public void setEnd(float pX, float pY=0) {
        // A y of 0 cannot be set this way; it is always replaced by 18.
        if(pY == 0) {
            pY = 18;
        }
        _line.p1.to(pX,pY,0);
    }
    
    #region PROPERTIES
    public WMLine line {
        get { return _line; }
    }
    public string easeX {
        get { return _easeX; }
        set { _easeX = value; }
    }
    public string easeY {
        get { return _easeY; }
        set { _easeY = value; }
    }
    public float preCut {
        get { return _cutPre; }
        set { _cutPre = value; }
    }
    public float postCut {
        get { return _cutPost; }
        set { _cutPost = value; }
    }
    public bool locked {
        get { return _locked; }
        set { _locked = value; }
    }
    #endregion
}

/// <summary>
/// basic definition for attachment points in a tile piece
/// 
/// this is what we really use do define the rules of our game elements, with special offsets and rotations, custom origin
/// </summary>
public class AttachNode {
    private int _offsetX;
    private int _offsetY;
    private int _offsetZ;
    private float _baseRotation;
    private float _rotationVector;

    private TileData _root;
    private TileData _attached;
    private WMPoint _baseOrigin;
    private WMPoint _origin;
    private WMPoint _transformOrigin;
    
    private int _id;
    
    public AttachNode(int pX, int pY, int pZ, float pVector, TileData pRoot, int pId, WMPoint pCustomOrigin=null) {
        _id = pId;
        
        _origin = new WMPoint(0,0,0);
        _transformOrigin = new WMPoint(0,0,0);
        
        if(pCustomOrigin == null) {
            _baseOrigin = new WMPoint(0,0,0);
        }
        else {
            _baseOrigin = pCustomOrigin;
            _transformOrigin.toPoint(_baseOrigin);
        }
            
        _offsetX = pX;
        _offsetY = pY;
        _offsetZ = pZ;
        
        _root = pRoot;
        _baseRotation = pVector;
        _rotationVector = pVector;
        _attached = null;
        calcOrigin();
    }
    
    /// <summary>
    /// dispose!!
    /// </summary>
    public void dispose() {
        _origin.dispose();
        _origin = null;
        
        _root = null;
        _attached = null;

        _baseOrigin.dispose();
        _baseOrigin = null;

        _transformOrigin.dispose();
        _transformOrigin = null;
    }
    
    /// <summary>
    /// not thread safe, do not use in a thread or you will get unpredictable results (NaN values, mostly)
    /// </summary>
    public void calcOrigin() {
        // Reads the parent's current rotation, so the parent must be calculated before its
        // children.
        if(_root.parent != null) {
            _rotationVector = _root.parent.rotationVector;
        }
        else {
            _rotationVector = 0;
        }
        // Example: parent at 90 with base rotation 0 gives 90; with no parent the node keeps only
        // its base rotation.
        _rotationVector += _baseRotation;
        
        // Forward step is 18 units back along the 2D x axis and each sideways step is
        // TRACK_OFFSET; x and y are swapped into world space on the next lines.
        _origin.to(_offsetZ * -18f, _offsetX * TileData.TRACK_OFFSET, 0);
        _origin.rotate(_rotationVector);
        _origin.to(_origin.y, _offsetY * TileData.TRACK_Y_OFFSET, _origin.x);
        
        // The custom origin is rotated with the parent only, not with this node's base rotation.
        _transformOrigin.to(_baseOrigin.z,_baseOrigin.x,0);
        if(_root.parent != null) {
            _transformOrigin.rotate(_root.parent.rotationVector);
        }
        _transformOrigin.to(_transformOrigin.y, _baseOrigin.y, _transformOrigin.x);

        if(_root.parent != null) {
            // Origins chain through parents, so a tile's world position is the sum along its
            // attach path.
            _origin.addPoint(_root.parent.origin);
        }
        _origin.addPoint(_transformOrigin);
        
        // Runs on shared instances, so calls must not overlap.
        _origin.clean();
    }

    #region PROPERTIES
    public int offsetX {
        get { return _offsetX; }
        set { _offsetX = value; }
    }
    public int offsetY {
        get { return _offsetY; }
        set { _offsetY = value; }
    }
    public int offsetZ {
        get { return _offsetZ; }
        set { _offsetZ = value; }
    }
    public int id {
        get { return _id; }
    }
    public float rotationVector {
        get { return _rotationVector; }
    }
    public WMPoint origin {
        get { return _origin; }
    }
    public TileData root {
        get { return _root; }
    }
    public TileData attached {
        get { return _attached; }
        set { _attached = value; }
    }
    #endregion
}
