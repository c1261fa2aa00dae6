/*
 * Stores a track's tiles in a dictionary keyed by integer id, hands each added tile the lowest
 * free id, and writes or reads the whole track as XML. Deletion walks the attach-node tree
 * breadth-first into the shared _tileRemoval list, which _runRemoval then drains by disposing each
 * tile and dropping it from _tiles. Loading links each tile to a node of a tile added earlier, so
 * in the XML a parent tile must come before its children.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// TrackData contains the complete list of tiles in our game, and methods of creation, deletion, as well as saving/loading
/// </summary>
public class TrackData {
    
    private const int _SAVE_VERSION = 0;
    
    //Private Members
    private string _id;
    
    private RACE_TYPE _type;
    
    private Dictionary<int,TileData> _tiles;
    private List<TileData> _tileRemoval;
    
    public TrackData(RACE_TYPE pType=RACE_TYPE.NONE, string pId="") {
        _type = pType;
        _id = pId;

        // An empty id, which is also the default, is replaced by "test_level".
        if(_id == string.Empty) {
            _id = "test_level";
        }

        _tiles = new Dictionary<int, TileData>();
        _tileRemoval = new List<TileData>();
    }

    /// <summary>
    /// nullify!
    /// </summary>
    public void dispose() {
        // Every tile is disposed, and the collections are then set to null, so no other method can
        // be used on this instance after this call.
        foreach(TileData data in _tiles.Values) {
            data.dispose();
        }
        _tiles = null;
        _tileRemoval = null;
    }
    
    /// <summary>
    /// add a tile to the tracklist
    /// </summary>
    /// <param name="pTile">
    /// A <see cref="TileData"/>
    /// </param>
    public void addTile(TileData pTile) {
        // The id comes from _getLowestId, not from the caller.
        pTile.id = _getLowestId();
        _tiles.Add(pTile.id, pTile);
    }
    
    /// <summary>
    /// Restarts the scan from the first tile each time i is found to be taken. With ids 0, 1 and 3
    /// in use, it steps to 1, then to 2, finds 2 free and returns 2.
    /// </summary>
    private int _getLowestId() {
        int i = 0;
        bool found = true;
        while(found) {
            found = false;
            foreach(TileData data in _tiles.Values) {
                if(data.id == i) {
                    found = true;
                    i++;
                    break;
                }
            }
        }
        return i;
    }
    
    /// <summary>
    /// removes all tiles attached at and including the one passed in
    /// </summary>
    /// <param name="pTile">
    /// A <see cref="TileData"/>
    /// </param>
    public void deleteFromTile(TileData pTile) {
        List<TileData> depth = new List<TileData>();
        
        depth.Add(pTile);
        // depth works as a queue: the front tile queues its attached children and is then removed,
        // so the tiles are visited level by level. The children are read before _runRemoval
        // disposes the tile and clears its nodes.
        while(depth.Count > 0) {
            foreach(AttachNode node in depth[0].nodes) {
                if(node.attached != null) {
                    depth.Add(node.attached);
                }
            }
            if(depth[0].gameObject != null) {
                Object.Destroy(depth[0].gameObject);
            }
            // Tiles are only queued here; they are disposed and taken out of _tiles after the walk
            // ends.
            _tileRemoval.Add(depth[0]);
            depth.RemoveAt(0);
        }
        
        _runRemoval();
    }

    private void _runRemoval() {
        while(_tileRemoval.Count > 0) {
            // The tile is disposed before its id is used to remove it, which works because dispose
            // leaves the id unchanged.
            _tileRemoval[_tileRemoval.Count-1].dispose();
            _tiles.Remove(_tileRemoval[_tileRemoval.Count-1].id);
            _tileRemoval.RemoveAt(_tileRemoval.Count-1);
        }
    }

    public void clearData() {
        // Reads keys 1 through Count-1 by index, so it expects keys to run without gaps from 0.
        // With keys 0, 1 and 2, tiles 1 and 2 are removed and tile 0 stays.
        for(int i = 1; i < _tiles.Count; i++) {
            _tileRemoval.Add(_tiles[i]);
        }

        _runRemoval();
        
        // Tile 0 is kept but its elements are disposed and its nodes are unlinked.
        _tiles[0].cleanAttachments();
    }
    
    #region PROPERTIES
    public Dictionary<int,TileData> tiles {
        get { return _tiles; }
    }
    
    public string id {
        get { return _id; }
        set { _id = value; }
    }

    public RACE_TYPE type {
        get { return _type; }
    }
    #endregion
    
    /// <summary>
    /// this is for saving tracks only
    /// </summary>
    /// <returns>
    /// The XML string for our current track data
    /// </returns>
    public string getSaveXMLString() {
        string levelString = "<level>\n";
        levelString += "\t<version>"+_SAVE_VERSION+"</version>\n";
        levelString += "\t<id>"+_id+"</id>\n";
        levelString += "\t<tiles>\n";
        
        // Each tile is written with its dictionary key as the k attribute.
        foreach(int tileKey in _tiles.Keys) {
            levelString += "\t\t"+_tiles[tileKey].getSaveString(tileKey);
        }
        
        levelString += "\t</tiles>\n";
        levelString += "</level>\n";
        return levelString;
    }

    public void parseSaveXML(System.Xml.XmlDocument pXml) {
        // A null document leaves the track unchanged.
        if(pXml == null) {
            return;
        }

        // The first child of the document is taken to be the level element.
        System.Xml.XmlNode node = pXml.FirstChild;
        int version = System.Convert.ToInt16(node.SelectSingleNode("version").InnerText);
        _id = node.SelectSingleNode("id").InnerText;
        
        string elementType = string.Empty;
        float elementX = 0;
        float elementY = 0;
        float elementP = 0;
        int elementL = 0;
        string elementD = string.Empty;
        TileData tile = null;
        AttachNode attachment = null;

        foreach(System.Xml.XmlNode tileNode in node.SelectNodes("tiles/tile")) {
            elementType = tileNode.Attributes.GetNamedItem("t").InnerText;
            elementX = System.Convert.ToSingle(tileNode.Attributes.GetNamedItem("x").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            elementY = System.Convert.ToSingle(tileNode.Attributes.GetNamedItem("y").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            
            tile = new TileData(ConstantsGameplay.stringToTileType(elementType),elementX, elementY);
            
            // An empty a attribute gives a null node, which makes the tile a root.
            attachment = _findNodeByString(tileNode.Attributes.GetNamedItem("a").InnerText);
            // parent is set before the tile is linked, so the tile's own nodes compute their
            // origins from the parent node's origin.
            tile.parent = attachment;
            
            if(attachment!= null) {
                attachment.attached = tile;
            }
            
            //game elements that might have been added.
            foreach(System.Xml.XmlNode subNode in tileNode.SelectNodes("ged")) {
                elementType = subNode.Attributes.GetNamedItem("t").InnerText;
                elementX = System.Convert.ToSingle(subNode.Attributes.GetNamedItem("x").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                elementY = System.Convert.ToSingle(subNode.Attributes.GetNamedItem("y").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                elementL = System.Convert.ToInt16(subNode.Attributes.GetNamedItem("l").InnerText);
                elementP = System.Convert.ToSingle(subNode.Attributes.GetNamedItem("p").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                // The d attribute is optional and falls back to an empty string.
                if(subNode.Attributes.GetNamedItem("d") != null) {
                    elementD = subNode.Attributes.GetNamedItem("d").InnerText;
                }
                else {
                    elementD = string.Empty;
                }
                
                tile.addGameElementData(new GameElementData(ConstantsGameplay.stringToGameplayElement(elementType),elementP,elementL,elementX,elementY,elementD));
            }
            
            addTile(tile);

            tile = null;
            attachment = null;
        }
    }
    
    //
    // didn't fit anywhere
    //
    private AttachNode _findNodeByString(string pPath) {
        // Reads the form written by TileData._getAttachString. For "t3a1", splitting on 'a' gives
        // "t3" and "1", so the node id is 1. Splitting "t3" on 't' gives "" and "3", so the tile
        // id is 3, and the method returns node 1 of tile 3.
        if(pPath == string.Empty) {
            return null;
        }

        string[] pts = pPath.Split(new char[]{'a'});
        int nodeId = System.Convert.ToInt16(pts[1]);
        int tileId = System.Convert.ToInt16(pts[0].Split(new char[]{'t'})[1]);
        
        pts = null;
        
        return _tiles[tileId].nodes[nodeId];
    }
}
