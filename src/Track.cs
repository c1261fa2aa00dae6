using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the cars' shared track state: pooled game elements, the per-frame element list and, for
/// ELIM races, the segment finish lines with their car limits.
/// </summary>
public class Track : Element {
	public string debugString = string.Empty;
	private TrackData _data;
	private Car[] _cars;
	
	//List of objects to update each frame
	private List<GameElement> _elements;
	private Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> _elementPool;
	
	private Element _poolRoot;
	private Element _trackRoot;
	
	private List<Element> _openNodes;
	
	private int _numCoins 		= 0;
	private int _numMissiles 	= 0;
	private int _numBoosts 		= 0;
	
	private float _finishLine = 100f;
	
	private MissileSpawner _missileSpawner;
	
	private Element[] _segmentFinishLines;
	private int[] _numberOfCarsPastSegment;
	private int[] _segmentCarLimit;
	
	private bool _flagLooping;
	
	
	//Save space in the heap by making work variables that JIT once and then get reused
	private WMLine _workLine;
	private WMPoint _workPoint;
	
	/// <summary>
	/// Order matters: the pool and track roots must exist before _buildTrack parents tiles under
	/// _trackRoot, and cars get their track reference before any element can see them.
	/// </summary>
	public Track(TrackData pData, Car[] pCars):base(WMUtils.dictionaryFromStringsandValues("id", "track")) {
		_data = pData;
		
		_workLine = new WMLine(0, 0, 0, 0);
		_workPoint = new WMPoint(0, 0, 0);
		
		_cars = pCars;
		_elements = new List<GameElement>();
		_elementPool = new Dictionary<GAME_ELEMENT_TYPE, List<GameElement>>();
		
		_openNodes = new List<Element>();
		
		_poolRoot = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "pool_root")));
		_trackRoot = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "track_root")));
		
		//Tell ScriptTriggers about the cars
		ScriptTrigger[] triggers = GameObject.FindObjectsOfType<ScriptTrigger>();
		for(int i = 0; i < triggers.Length; i++) {
			triggers[i].setCarArray(_cars);
		}
		
		EnvironmentObstacle[] environmentObstacles = GameObject.FindObjectsOfType<EnvironmentObstacle>();
		for(int i = 0; i < environmentObstacles.Length; i++) {
			environmentObstacles[i].setCarArray(_cars);
		}
		
		//Set the track reference in the cars
		for(int i = 0; i < _cars.Length; i++) {
			_cars[i].track = this;
		}
		
		if(_data.type == RACE_TYPE.MISSILE) {
			// Only cars[0] is given to the spawner, so a missile race needs at least one car in
			// the array.
			_missileSpawner = new MissileSpawner(_cars[0], pData.id);
			addElement(_missileSpawner);
		}
		
		// Reset to the default before building; _buildTrack overwrites it only if a FINISH tile
		// exists.
		_finishLine = 100f;
		_buildTrack();
	}
	public override void dispose ()
	{
		_data = null;
		_cars = null;
		_openNodes = null;
		
		_workLine.dispose();
		_workLine = null;
		_workPoint.dispose();
		_workPoint = null;
		
		_missileSpawner = null;
		
		// Active elements are destroyed here and pooled ones below; an element in both lists would
		// get destroy called twice.
		foreach(GameElement elem in _elements) {
			elem.destroy();
		}
		_elements = null;
		
		foreach(GAME_ELEMENT_TYPE type in _elementPool.Keys) {
			//Go through each element
			foreach(GameElement elem in _elementPool[type]) {
				//Destroy everything
				elem.destroy();
			}
		}
		_elementPool = null;
		
		_segmentFinishLines = null;
		_numberOfCarsPastSegment = null;
		_segmentCarLimit = null;
		
		base.dispose();
	}
	
	public TrackData data {
		get {
			return _data;
		}
	}
	
	public float finishLine {
		get {
			return _finishLine;
		}
	}
	
	public List<GameElement> elements {
		get {
			return _elements;
		}
	}
	public int numCoins {
		get {
			return _numCoins;
		}
	}
	public int numMissiles {
		get {
			return _numMissiles;
		}
	}
	public int numBoosts {
		get {
			return _numBoosts;
		}
	}
	public Element[] segmentFinishLines {
		get {
			return _segmentFinishLines;
		}
	}
	public int[] numberOfCarsPastSegment {
		get {
			return _numberOfCarsPastSegment;
		}
	}
	public int[] segmentCarLimit {
		get {
			return _segmentCarLimit;
		}
	}
	
	public bool flagLooping {
		get {
			return _flagLooping;
		}
	}
		
	//Building track
	public void buildPool() {
#region Option3
		Dictionary<GAME_ELEMENT_TYPE, int> minMax = new Dictionary<GAME_ELEMENT_TYPE, int>();
		
		//pMeta is the enumeration of the number of objects in this tile
		Dictionary<GAME_ELEMENT_TYPE, int> meta;
		
		foreach(TileData tile in _data.tiles.Values) {
			//Set the new meta object again
			meta = new Dictionary<GAME_ELEMENT_TYPE, int>();
			
			//For each pEntity in the tile, if there's a new pEntity, add it. Else, increase the count of the pEntity
			foreach(GameElementData elem in tile.elements) {
				// Types this map property does not pool are skipped and get created on demand in
				// addGameElement.
				if(ConstantsGameplay.doPoolElementType(elem.type, (PROPERTY) RalnoTec.instance.getInt("int_map_property"))) {
					if(!meta.ContainsKey(elem.type)) {
						meta.Add(elem.type, 1);
					}
					else {
						meta[elem.type]++;
					}
				}
			}
			
			//For each element of META
			foreach(GAME_ELEMENT_TYPE type in meta.Keys) {
				//If MinMax is missing that specific pEntity
				if(!minMax.ContainsKey(type)) {
					minMax.Add(type, meta[type]);
				}
				else {//Else if it contains that pEntity, update it to be the max
					minMax[type] = Mathf.Max(meta[type], minMax[type]);
				}
			}
			
			//Garbage collect
			meta = null;
		}
		
		//For each element of MINMAX
		foreach(GAME_ELEMENT_TYPE type in minMax.Keys) {
			//Create a new pEntity pool for that type
			_elementPool.Add(type, new List<GameElement>());
			
			for(int i = 0; i < minMax[type]; i++) {
				//Fill the new list with the required number of objects
				_elementPool[type].Add(_createNewGameElement(type));
				// Pooled objects are parented to the parent of the pool root, not to the pool root
				// itself.
				_elementPool[type][_elementPool[type].Count-1].root.transform.parent = _poolRoot.rootTransform.parent;
			}
		}
#endregion
	}
	
	private GameElement _createNewGameElement(GAME_ELEMENT_TYPE pType) {
		// The element type must have a constructor taking (Car[], GAME_ELEMENT_TYPE, pool
		// dictionary, Transform) in that order, or CreateInstance throws.
		return System.Activator.CreateInstance(ConstantsGameplay.getElementType(pType), new object[4]{_cars, pType, _elementPool, _poolRoot.rootTransform}) as GameElement;
	}
	
	private void _buildTrack() {
		//Create the tiles and their pEntities from the data
		foreach(TileData tile in _data.tiles.Values) {
			
			//Add the tile to the World
			addTile(tile);
			
			if(tile.type == TILE_TYPE.FINISH) {
				// With several FINISH tiles the last one iterated wins. The point sampled is
				// halfway along the tile's centre lane.
				_finishLine = tile.collisionAtPer(0.5f, 0, 0).z + 0.0f;
			}
		}
		
		/*This section is only for elim tracks
		 * 1.) Set flag looping
		 * 2.) Calculate the number of finishlines needed
		 * 3.) Remove any existing finish lines from the scene
		 * 4.) Add the finish lines at specific distances according to equation:
		 * 		x * (finishLine/finishlines needed)
		 * 5.) For each finish line, calculate the maximum number of cars that can pass it
		 */
		if(_data.type == RACE_TYPE.ELIM) {
			_flagLooping = true;
			
			// One elimination per finish, so N cars give N-1 finishes. With one car this is 0 and
			// the division below gives infinity; with zero cars the array sizes go negative.
			int numberOfFinishes = _cars.Length-1;
			// Example: finish at 100 with 5 cars gives 4 finishes spaced 25 apart; segment lines
			// go at 25, 50, 75 and the real finish covers 100.
			float distance = _finishLine / numberOfFinishes;
			
			if(_segmentFinishLines != null) {
				// Assumes the old array was built with the same car count, because its length is
				// taken from numberOfFinishes.
				for(int i = 0; i < numberOfFinishes-1; i++) {
					removeElement(_segmentFinishLines[i], true);
					_segmentFinishLines[i] = null;
				}
				_segmentFinishLines = null;
			}
			
			_segmentFinishLines = new Element[numberOfFinishes-1];
			_numberOfCarsPastSegment = new int[numberOfFinishes];
			_segmentCarLimit = new int[numberOfFinishes];
			
			for(int i = 0; i < numberOfFinishes; i++) {
				if(i < numberOfFinishes-1) {
					_segmentFinishLines[i] =
					addElement(new Element(
						WMUtils.dictionaryFromStringsandValues(
							"asset", ConstantsGameplay.getAssetForGameplayElement(GAME_ELEMENT_TYPE.FINISH, (PROPERTY) RalnoTec.instance.getInt("int_map_property")),
							"z", (i+1) * distance
						)
					));
				}
				
				_numberOfCarsPastSegment[i] = 0;
				// Limits count down: with 4 finishes the limits are 4, 3, 2, 1.
				_segmentCarLimit[i] = numberOfFinishes-i;
			}
			
			RalnoTec.instance.setObject("object_elim_finishes", _segmentFinishLines);
		}
		else {
			_flagLooping = false;
		}
		_buildOpenNodes();
		
		/*Give the finish line the array of cars that it needs to track
		 */
		GameObject[] finishLines = GameObject.FindGameObjectsWithTag("Finish");
		for(int i = 0; i < finishLines.Length; i++) {
			finishLines[i].GetComponentInChildren<CrossFinish>().setCarArray(_cars);
		}
		
	}
	
	public void addTile(TileData pTile) {
		GameObject prefab = RalnoTec.instance.assets.getAsset(ConstantsGameplay.getAssetForTileType(pTile.type, (PROPERTY) RalnoTec.instance.getInt("int_map_property")));
		if(pTile.parent != null) {
			// This moves the shared prefab reference returned by getAsset; only the parent's
			// origin is applied, not its rotation.
			prefab.transform.localPosition = pTile.parent.origin.vector3;
		}
		prefab.transform.parent = _trackRoot.rootTransform;
		pTile.gameObject = prefab;
	}
	
	/// <summary>
	/// Takes the last pooled instance so that removal is O(1); when the pool is empty or missing it
	/// builds a new one.
	/// </summary>
	public void addGameElement(GameElementData pData) {
		//Add it to the pool
		GameElement gameElement = null;
		if(_elementPool.ContainsKey(pData.type) && _elementPool[pData.type].Count > 0) {
			int last = _elementPool[pData.type].Count-1;
			gameElement = _elementPool[pData.type][last];
			_elementPool[pData.type].RemoveAt(last);
		}
		else {
			//There was no existing pool for the pEntity we need... for whatever reason
			gameElement = _createNewGameElement(pData.type);
		}
		
		if(pData.type == GAME_ELEMENT_TYPE.COIN) {
			_numCoins++;
		}
		if(pData.type == GAME_ELEMENT_TYPE.BOOST_PAD) {
			_numBoosts++;
		}
		gameElement.initPool(pData);
		_elements.Add(addElement(gameElement) as GameElement);
	}
	
	public void spawnElementsAtTile(int pTile) {
		// Out-of-range tile indices are ignored, but negative ones are not checked.
		if(pTile >= _data.tiles.Count) {
			return;
		}
		foreach(GameElementData data in _data.tiles[pTile].elements) {
			// Missile targets are never spawned from tile data.
			if(data.type == GAME_ELEMENT_TYPE.MISSILE_TARGET) {
				continue;
			}
			addGameElement(data);
		}
	}
	
	//For the editor
	public void clearTrackData() {
		_data.clearData();
		rebuildTrack();
	}
	public void clearElementsForTile(TileData pTile) {
		pTile.clearElements();
		rebuildTrack();
	}
	
	public void parseSaveXML(string pString) {
		// Only the exact empty string is rejected; null falls through to the parser.
		if(pString == string.Empty) {
			Debug.Log("Can't Parse Empty String.");
			return;
		}
		_data.dispose();
		_data = new TrackData(RACE_TYPE.NONE, string.Empty);
		_data.parseSaveXML(WMUtils.createXml(pString));
		rebuildTrack();
	}
	
	public void rebuildTrack() {
		// Children are collected first so the transform is not changed while it is being iterated.
		List<GameObject> childObjects = new List<GameObject>();
		foreach(Transform obj in _trackRoot.rootTransform) {
			childObjects.Add(obj.gameObject);
		}
		foreach(GameObject elem in childObjects) {
			GameObject.Destroy(elem);
		}
		childObjects = null;
		
		//Destroy all the gameElements
		RalnoTec.instance.dispatcher.dispatchEvent(
			WMEvent.EventWithKeysAndObjects("event_destroy_elements")
		);
		
		_buildTrack();
	}
	
	public void addNewTileData(TileData pTile, AttachNode pNode) {
		pTile.parent = pNode;
		pNode.attached = pTile;
		_data.addTile(pTile);
		addTile(pTile);
		_buildOpenNodes();
	}
	
	public void deleteFromTile(TileData pOldTile) {
		// Assumes the tile has a parent node; calling this on the first tile throws.
		pOldTile.parent.attached = null;
		_data.deleteFromTile(pOldTile);
		rebuildTrack();
	}
	
	public void addNewGameElementData(GameElementData pData, TileData pParent) {
		pParent.addGameElementData(pData);
		addGameElement(pData);
	}
	
	private void _buildOpenNodes() {
	}
	
	public override void update(float dt) {
		base.update(dt);
		
		if(_missileSpawner != null) {
			_missileSpawner.update(dt);
		}
		_runElementUpdate(dt);
	}
	
	private void _runElementUpdate(float dt) {
		
		// Iterates backwards so RemoveAt does not shift indices that are still unvisited.
		int i = _elements.Count;
		while(i-->0) {
			if(_elements[i].doDelete) {
				_elements.RemoveAt(i);
			}
		}
	}
	
}
