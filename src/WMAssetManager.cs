/*
 * Queues asset bundle loads and starts them through WMLoader, at most two at a time, from update.
 * Each received object is stored under all of its ids, and EVENT_ALL_LOAD_COMPLETE is dispatched
 * once the loaded count catches up with the requested count. It also reads from Resources and
 * saves and loads text under persistentDataPath. For scenes, preloadScene switches to the "load"
 * scene. Later, finishLoadScene starts an async load of the remembered scene through AsyncLoader,
 * and tween timers retry while Unity reports the scene cannot be streamed. update has to be called
 * each frame to drive both the load queue and those timers.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

public class WMAssetManager {
	private const bool _STAGE_LOADING = true;
	private const int _FILES_LOADING_MAX = 2;
	
	public WMLoader loader;
	private WMTweener _tween;
	private AsyncLoader _asyncLoader;
		
	private List<string> _unloadBatch;
	private Dictionary<string,BundleAssetPair> _loadedAssets;
	private WMEventDispatcher _dispatcher;
	private WMEventDispatcher.EventDelegate _callback;
	
	/// <summary>
	/// Neither counter is ever reset, so completion compares running totals across all batches.
	/// </summary>
	private int _filesLoaded;
	private int _filesToLoad;
	
	private List<string> _assetsToLoad;
	private int _filesLoadingCurrently;
	
	private string _loadingScene;

	/// <summary>
	/// Needs a GameObject tagged "RootContent" in the scene, because the AsyncLoader component is
	/// added to it.
	/// </summary>
	public WMAssetManager() {
		_loadedAssets = new Dictionary<string,BundleAssetPair>();
		_unloadBatch = new List<string>();
		_dispatcher = new WMEventDispatcher();
		
		_tween = new WMTweener();
		_callback = null;
		_filesLoaded = 0;
		_filesToLoad = 0;
		
		_filesLoadingCurrently = 0;
		_assetsToLoad = new List<string>();
		_loadingScene = string.Empty;
		
		// Get Root Content of game
		GameObject root = GameObject.FindGameObjectWithTag("RootContent");
		
		// Load Async loader
		_asyncLoader = root.AddComponent<AsyncLoader>();
	}
	
	public WMEventDispatcher dispatcher{
		get{ return _dispatcher; }
	}
	
	public string EVENT_ALL_LOAD_COMPLETE = "event_all_load_complete";

	#region DATABASE/BUNDLE MANAGEMENT
	
	public void addAssetToUnloadBatch(string pAsset){
		_unloadBatch.Add(pAsset);
	}
	
	public bool isAssetLoaded(string pId){
		return _loadedAssets.ContainsKey(pId);
	}
	
	/// <summary>
	/// Only the first url gets the callback, so it is registered just once for the whole batch.
	/// </summary>
	public void loadFromDependencies(List<string> pParams, WMEventDispatcher.EventDelegate pCallback=null){
		bool foundFirst = false;
		
		foreach(string url in pParams){
			if(!foundFirst){
				loadAssetBundle(url, pCallback);
				foundFirst = true;
			}else{
				loadAssetBundle(url);
			}
		}
	}
	
	/// <summary>
	/// Appends each entry of pList that is not already in the result, keeping its order. Duplicates
	/// inside pList are dropped too, because result grows as it goes: ["a","b","a"] added to ["b"]
	/// gives ["b","a"].
	/// </summary>
	public List<string> buildDependencyList(string[] pList, List<string> pResult=null){
		List<string> result = null;
		if(pResult != null){
			result = pResult;
		}else{
			result = new List<string>();
		}
		
		bool pass;
		foreach(string i in pList){
			pass = true;
			foreach(string ii in result){
				if(i == ii)
					pass = false;
			}
			if(pass)
				result.Add(i);
		}
		return result;
	}
	
	/// <summary>
	/// Only queues the id and counts it. The actual load begins in update.
	/// </summary>
	public void loadAssetBundle(string pId, WMEventDispatcher.EventDelegate pCallback=null){
		_filesToLoad++;
		
		// Every callback of the batch is kept for removal when the batch completes.
		if(pCallback != null){
			_callback += pCallback;
			_dispatcher.addEventListener(EVENT_ALL_LOAD_COMPLETE, pCallback);
		}
		
		_assetsToLoad.Add(pId);
	}
	
	public void update(float dt){
		_tween.update(dt);
		// Each call starts at most one queued item, and none while two are already in flight.
		if(_filesLoadingCurrently < _FILES_LOADING_MAX && _assetsToLoad.Count > 0){
			if(isAssetLoaded(_assetsToLoad[0])){
				// An asset that is already loaded is not fetched again, but a 0.1 second timer
				// still reports it complete so the counters stay balanced.
				_tween.timer(0.1f, 0).onComplete(_loadTimerComplete);
			}else{
				loader.loadAsset(_assetsToLoad[0], _onRecieveObject);
			}
			_assetsToLoad.RemoveAt(0);
			_filesLoadingCurrently ++;
		}
	}
	
	/// <summary>
	/// Registers a bundle-less object under one id and calls finishLoad on its first IBundleable
	/// component. Dictionary.Add throws if the id is already present, and the load counters are not
	/// touched.
	/// </summary>
	public void addCustomAsset(string pId, GameObject pObject){
		BundleAssetPair assetPair = new BundleAssetPair(null, pObject, new string[]{pId});
		
		foreach(MonoBehaviour mBehavior in pObject.GetComponents<MonoBehaviour>()){
			if(mBehavior is IBundleable){
				(mBehavior as IBundleable).finishLoad(pObject.name);
				break;
			}
		}
		
		_loadedAssets.Add(pId, assetPair);
	}
	
	private void _loadTimerComplete(params object[] pParams){
		_onLoadComplete();
	}
	
	private void _onRecieveObject(string pId, string pUrl, AssetBundle pBundle, GameObject pObject){
		BundleAssetPair assetPair = new BundleAssetPair(pBundle, pObject, pId, pUrl);
		
		foreach(string id in assetPair.ids){
			// Every id maps to the same pair, so unloading by any id removes all of them. A bundle
			// loaded twice keeps the later pair.
			_loadedAssets[id] = assetPair;
		}
		
		_onLoadComplete();
	}
	
	/// <summary>
	/// Throws if pId is not loaded. Otherwise it removes every id that shares the pair, then
	/// releases the pair.
	/// </summary>
	public void unloadAsset(string pId){
		BundleAssetPair assetPair = _loadedAssets[pId];
		foreach(string id in assetPair.ids){
			_loadedAssets.Remove(id);
		}
		assetPair.unload();
		assetPair = null;
	}
	
	public void unloadBatch(){
		foreach(string asset in _unloadBatch){
			unloadAsset(asset);
		}
		_unloadBatch.Clear();
	}
	
	/// <summary>
	/// Resources takes precedence and gives a fresh instance on each call, while a bundle asset is
	/// returned as the stored object itself.
	/// </summary>
	public GameObject getAsset(string pId){
		if(Resources.Load(pId)!=null){
			return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(pId)) as GameObject;
		}else if(!isAssetLoaded(pId)){
			Debug.Log("[WMAssetManager](getAsset) Asset named '"+pId+"' is not loaded! Returning null!");
			return null;
		}
		return _loadedAssets[pId].loadedObject;
	}
	
	/// <summary>
	/// Returns an empty string when no such resource exists.
	/// </summary>
	public string loadResourceText(string pId){
		if(Resources.Load(pId) != null){
			return Resources.Load<TextAsset>(pId).text;
		}else{
			Debug.Log ("[WMAssetManager](getText) No text file named '"+pId+"' in resources folder!");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Creates any missing directories first, then replaces an existing file instead of appending
	/// to it.
	/// </summary>
	public void saveLocalText(string pText, string pPath){
		_checkSavePathExists(pPath, true);
		// Check to see if pPath exists and if not make it
		pPath = Application.persistentDataPath+"/"+pPath;
		Debug.Log(pPath);
		if (File.Exists(pPath)){
			File.Delete(pPath);
		}
		StreamWriter writer = File.CreateText(pPath);
		writer.Write(pText);
		writer.Close();
		Debug.Log ("Sucessfully Saved");
	}
	
	public string loadLocalText(string pPath){		
		pPath = Application.persistentDataPath+"/"+pPath;
		if (!File.Exists(pPath)){
			Debug.Log ("[WMAssetManager](loadLocalText) No file '"+pPath+"' exists");
			return string.Empty;
		}
		StreamReader reader = File.OpenText(pPath);
		string info = reader.ReadToEnd();
		reader.Close();
		
		return info;
	}
	
	/// <summary>
	/// The last path segment counts as the file name, so only the segments before it are checked.
	/// For "saves/slot1/data.txt", that is "saves" and then "saves/slot1". Without pCreate, it
	/// returns false at the first missing directory.
	/// </summary>
	private bool _checkSavePathExists(string pPath, bool pCreate){
		string[] splitpath = pPath.Split('/');
		
		string currentPath = Application.persistentDataPath;
		
		// Check for each directory that this points to
		for(int i=0;i<splitpath.Length-1;i++){
			currentPath += "/" + splitpath[i];
			if(!Directory.Exists(currentPath)){
				if(pCreate){
					Directory.CreateDirectory(currentPath);
				}else{
					return false;
				}
			}
		}
		return true;
	}
	#endregion

	private void _onLoadComplete(){
		_filesLoadingCurrently --;
		_filesLoaded ++;
		
		// Once the totals meet, the in-flight count is reset and listeners are told. If a listener
		// queued more loads during dispatch, _filesToLoad has grown, so the callbacks are kept for
		// that later completion. Otherwise every batch callback is removed from the dispatcher.
		if(_filesLoaded >= _filesToLoad){
			_filesLoadingCurrently = 0;
			int filesToLoadBefore = _filesToLoad;
			_dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects(EVENT_ALL_LOAD_COMPLETE));
			if(_callback != null && filesToLoadBefore == _filesToLoad){
				foreach(WMEventDispatcher.EventDelegate tCallback in _callback.GetInvocationList()) _dispatcher.removeEventListener(EVENT_ALL_LOAD_COMPLETE, tCallback);
				_callback = null;
			}
		}
	}
	
	// Level loading
	public delegate void LoadCallbackDelegate(string pId, string pUrl, AssetBundle pBundle, GameObject pObject);
	
	/// <summary>
	/// The target scene is remembered here, and finishLoadScene loads it later.
	/// </summary>
	public void preloadScene(string pSceneName){
		_loadingScene = pSceneName;
		_loadScene("load");
	}
	
	// Unity will not always load a scene on the first time, so if fail, attempt again!
	private void _loadScene(string pSceneName){
		Debug.Log("[WMAssetManager](loadScene) Loading Scene: \""+pSceneName+"\"");
		Resources.UnloadUnusedAssets();
		Handheld.ClearShaderCache();
		if(!Application.CanStreamedLevelBeLoaded(pSceneName)) {
	        _tween.timer(0.1f, 0).onComplete(_retrySceneLoad, pSceneName);
			Debug.Log ("Can't Load Scene "+pSceneName);
			return;
	    }
		
		// The "load" scene is loaded synchronously after the main camera is put under the root
		// content object. Any other scene goes through AsyncLoader.
		if(pSceneName == "load"){
			// Before we destroy all objects, get main camera so that we don't lose it, and root, and all persistent data
			GameObject mainCamera = RalnoTec.instance.getObject("object_main_camera") as GameObject;
			GameObject rootContent = RalnoTec.instance.getObject("object_root_content") as GameObject;
			mainCamera.transform.parent = rootContent.transform;
			
			Application.LoadLevel(pSceneName);
		}else{
			_asyncLoader.StartLoading(pSceneName);
		}
	}
	
	public void finishLoadScene(){
		// After 0.2 seconds, goes through _retrySceneLoad to start the async load of the
		// remembered scene.
		_tween.timer(0.2f, 0f).onComplete(_retrySceneLoad, _loadingScene);
	}
	
	private void _retrySceneLoad(params object[] pParams){
		Resources.UnloadUnusedAssets();
		Handheld.ClearShaderCache();
		// pParams[0] is the scene name passed to onComplete by _loadScene or finishLoadScene.
		_loadScene(System.Convert.ToString(pParams[0]));
	}
}

// These objects must be in pairs to ensure there is not a memory leak!
public class BundleAssetPair{
	private AssetBundle _bundle;
	private GameObject _asset;
	private string[] _ids;
	
	public BundleAssetPair(AssetBundle pBundle, GameObject pAsset, params string[] pIds){
		_bundle = pBundle;
		_asset = pAsset;
		_ids = pIds;
	}
	
	public string[] ids{
		get{ return _ids; }
	}
	
	public GameObject loadedObject{
		get{ return _asset; }
	}
	
	/// <summary>
	/// Unload(true) also destroys the objects loaded from the bundle. Custom assets have no bundle,
	/// so for them only the reference is dropped.
	/// </summary>
	public void unload(){
		_asset = null;
		
		if(_bundle != null){
			_bundle.Unload(true);
			_bundle = null;
		}
	}
}
