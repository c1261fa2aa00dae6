/*
 * Boots the game, then runs pause state, scene changes, screen routing and saving for the whole
 * session. Start does platform setup and passes this component to startObbDownload. The public
 * continueStart finishes setup, registers dispatcher listeners, builds the screen table and loads
 * the first world. Other code reaches this component only through the RalnoTec dispatcher: the
 * static pause, unpause and dispatchFlowEvent post events, and the handlers below turn them into
 * screen changes, pause flags and sound activation. A scene change is a chain of these handlers
 * driven by _queuedScene and _queuedScreen, and time runs again only when every pause flag is
 * clear.
 */
using UnityEngine;
using System.Collections.Generic;

using Disney.DMOAnalytics;

/// <summary>
/// The static members (queuedScene, isPaused and the pause, unpause and dispatchFlowEvent helpers)
/// can be read from anywhere. The static helpers work only through the dispatcher listeners that an
/// instance registers in continueStart.
/// </summary>
public class Main : MonoBehaviour {
	/// <summary>
	/// Length of _pauseCases. Every PauseCases value cast to int must be below 7, or _pause and
	/// _unpause throw IndexOutOfRangeException.
	/// </summary>
	private const int _PAUSE_CASES_SIZE = 7;
	
	public AndroidDownloadObb androidDownloadObb;
	public Camera uiCamera;
	public WMLoader loader;
	public TimeKeeper timeKeeper;
	public GameObject[] preloadAssets;
	
	private WMScreenManager _ui;
	private World _world;
	
	/// <summary>
	/// _log puts each new entry in front, so the newest entry comes first.
	/// </summary>
	private string _debugLog;
	
	/// <summary>
	/// Scene to load next. _loadWorldScene sets it before opening the transition screen, because
	/// _onTransitionOpened preloads this scene.
	/// </summary>
	private static string _queuedScene = string.Empty;
	public static string queuedScene {
		get { return _queuedScene; }
	}
	
	/// <summary>
	/// Screen that _onTransitionClosed opens. OnLevelWasLoaded also uses it as the key to choose
	/// the world type.
	/// </summary>
	private string _queuedScreen;
	
	private static bool _isPaused;
	public static bool isPaused {
		get { return _isPaused; }
	}
	/// <summary>
	/// One flag per pause reason, indexed by PauseCases, and time resumes only when all are false.
	/// The array is null until Start runs, and the pause methods return early in that case.
	/// </summary>
	private static bool[] _pauseCases;
	
	/// <summary>
	/// Set in OnApplicationQuit so that focus and pause callbacks arriving after it are ignored.
	/// </summary>
	private bool _didQuit;
	
	private static Texture2D _fillTex;
	private static GUIStyle _style;
	
	/// <summary>
	/// Only the first half of setup. The last line passes this component to startObbDownload, and
	/// everything that needs screens, listeners or inputs lives in continueStart, which nothing
	/// here calls. Until continueStart runs, _ui exists but has no screens.
	/// </summary>
	void Start() {
		_debugLog = string.Empty;
		_queuedScreen = string.Empty;
		
		_pauseCases = new bool[_PAUSE_CASES_SIZE];
		for (int i = 0; i < _pauseCases.Length; i++) {
			_pauseCases[i] = false;
		}
		
		NativeBridge.init();
		
		GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		GameObject rootContent = GameObject.FindGameObjectWithTag("RootContent");
		GameObject uiContent = GameObject.FindGameObjectWithTag("UIContent");
		
		// Stores the tagged scene objects under string keys so other code can fetch them from
		// RalnoTec. A tag with no matching object stores null.
		RalnoTec.instance.setObject("object_main_camera", mainCamera);
		RalnoTec.instance.setObject("object_root_content", rootContent);
		RalnoTec.instance.setObject("object_ui_content", uiContent);
		
		// These objects are kept across scene loads, because every world change below replaces the
		// loaded scene while the root and UI content must stay.
		DontDestroyOnLoad(rootContent);
		DontDestroyOnLoad(uiContent);
		
		_ui = new WMScreenManager();
		
		androidDownloadObb.startObbDownload(this);
	}
	
	/// <summary>
	/// Second half of setup, and the order matters. The asset loader and sound object are set
	/// before any sound loads, and viewport constants are set before the screens are built.
	/// Listeners are registered before _loadWorldScene opens the transition, because their handlers
	/// carry the rest of the load.
	/// </summary>
	public void continueStart() {
		RalnoTec.instance.assets.loader = loader;
		RalnoTec.instance.sound.setGameObject(gameObject);
		
		for (int i = 0; i < preloadAssets.Length; i++) {
			// Each preloaded object is registered under its GameObject name.
			RalnoTec.instance.assets.addCustomAsset(preloadAssets[i].name, preloadAssets[i]);
		}
		
		uiCamera.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
		ConstantsApp.setViewCamera(uiCamera);
		
		RalnoTec.instance.sound.loadSoundContainer("Music/MenuSound");
		
		_calcViewportSize();
		_addEventListeners();
		_setStateVars();
		_registerInputs();
		
		_buildScreens();
		
		// Both branches queue world id_world_1 with the pregame interstitial and open
		// screen_splash, taking the scene from the queue. They differ only in the track: the
		// tutorial race while bool_tut_gameplay is set, and the exhibition race once
		// flow_close_splash has cleared that flag.
		if (DataCloud.instance.getBool("bool_tut_gameplay")) {
			ConstantsApp.addWorldToQueue("id_world_1", "tutorial_race_1");
			ScreenTransition.interstitialId = ConstantsApp.interstitialPregame;
			ScreenTransition.interstitialName = "Pregame Interstitial";
			_loadWorldScene(string.Empty, "screen_splash");
		} else {
			ConstantsApp.addWorldToQueue("id_world_1", "exhib_race_1");
			ScreenTransition.interstitialId = ConstantsApp.interstitialPregame;
			ScreenTransition.interstitialName = "Pregame Interstitial";
			_loadWorldScene(string.Empty, "screen_splash");
		}
	}
	
	#region Application Events
	/// <summary>
	/// Losing focus sets the FOCUS pause case, silences FOCUS sound, and opens the gameplay menu if
	/// a race is showing without it. Regaining focus clears only FOCUS, so time stays frozen while
	/// another case, such as PAUSE_SCREEN from that menu, is still set.
	/// </summary>
	void OnApplicationFocus(bool pFlagFocus) {
		if (_didQuit || (_ui == null)) { return; }
		
		Debug.Log("OnApplicationFocus(): " + pFlagFocus);
		if (!pFlagFocus) {
			_pause(PauseCases.FOCUS);
			
			RalnoTec.instance.sound.deactivate(SoundActiveCases.FOCUS);
			
			if (_ui.isScreenOpen("screen_gameplay") && !_ui.isScreenOpen("screen_gameplay_menu")) {
				dispatchFlowEvent("flow_open_gameplay_menu");
			}
		} else {
			_unpause(new PauseCases[] { PauseCases.FOCUS });
			RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.FOCUS });
		}
	}
	
	/// <summary>
	/// Works like the focus handler, but for the INTERRUPT case. Resuming clears both INTERRUPT and
	/// FOCUS. PAUSE_SCREEN stays set if the gameplay menu was opened above, so the game stays
	/// frozen until flow_close_gameplay_menu.
	/// </summary>
	void OnApplicationPause(bool pFlagPause) {
		if (_didQuit || (_ui == null)) { return; }
		
		Debug.Log("OnApplicationPause(): " + pFlagPause);
		if (pFlagPause) {
			_pause(PauseCases.INTERRUPT);
			
			RalnoTec.instance.sound.deactivate(SoundActiveCases.INTERRUPT);
			
			if (_ui.isScreenOpen("screen_gameplay") && !_ui.isScreenOpen("screen_gameplay_menu")) {
				dispatchFlowEvent("flow_open_gameplay_menu");
			}
		} else {
			_unpause(new PauseCases[] { PauseCases.INTERRUPT, PauseCases.FOCUS });
			RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.INTERRUPT, SoundActiveCases.FOCUS });
		}
	}
	
	void OnApplicationQuit() {
		Debug.Log("OnApplicationQuit()");
		
		// Passes whole seconds since startup to modifyInt for int_time_played, where the cast
		// truncates so 125.7 becomes 125. This happens before DataManager.save runs.
		DataCloud.instance.modifyInt("int_time_played", (int)Time.realtimeSinceStartup);
		DataManager.save();
		DMOAnalytics.SharedAnalytics.FlushAnalyticsQueue();
		
		_didQuit = true;
	}
	#endregion
	
	#region Scene Management
	/// <summary>
	/// A non-empty pForceScene is used directly as the scene name. Otherwise the scene comes from
	/// the next queued world's track, looked up in object_world_dict, which throws
	/// KeyNotFoundException if the world or level id is missing. Either way the transition screen
	/// opens and world music starts. For example, after continueStart queues id_world_1 with
	/// tutorial_race_1, _queuedScene becomes that track's scene and _queuedScreen becomes
	/// screen_splash.
	/// </summary>
	void _loadWorldScene(string pForceScene, string pQueuedScreen) {
		// Callers pass string.Empty to mean "use the queue". A null argument would take this
		// forced branch.
		if (pForceScene != string.Empty) {
			_queuedScene = pForceScene;
			
			_ui.openScreen("screen_transition", true);
		} else {
			WorldQueue worldQueue = ConstantsApp.getNextQueuedWorld(false);
			Dictionary<string, WorldDefData> worldDict = RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
			
			WorldDefData worldData = worldDict[worldQueue.worldId];
			TrackDefData trackData = worldData.tracks[worldQueue.levelId];
			_queuedScene = trackData.scene;
			
			_ui.openScreen("screen_transition", true);
		}
		
		_playWorldMusic(true);
		
		_queuedScreen = pQueuedScreen;
	}
	
	void _playWorldMusic(bool pForcePlay = false) {
		ConstantsGameplay.playMusicFromQueuedWorld(pForcePlay);
	}
	
	/// <summary>
	/// Handler for event_transition_opened. It starts loading _queuedScene, then closes every open
	/// screen except the transition itself. For each screen it closes, it clears all pause cases
	/// and reactivates the screen-related sound cases, so the new scene starts unpaused. If no
	/// other screen is open, the clearing does not run.
	/// </summary>
	void _onTransitionOpened(WMEvent pEvent) {
		RalnoTec.instance.assets.preloadScene(_queuedScene);
		
		List<ScreenBase> openScreens = _ui.getOpenScreens();
		for (int i = 0; i < openScreens.Count; i++) {
			if (openScreens[i].id != "screen_transition") {
				_ui.closeScreen(openScreens[i].id, false);
				
				_unpauseAll();
				
				RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.ABOUT_SCREEN, SoundActiveCases.ELIM_MESSAGE, SoundActiveCases.OPTION_SCREEN, SoundActiveCases.PAUSE_SCREEN, SoundActiveCases.TUTORIAL_SCREEN });
			}
		}
	}
	
	/// <summary>
	/// Scene index 0 is ignored, and any other load first disposes the current world. Index 1 only
	/// completes the pending load through finishLoadScene. Higher indexes get a new world:
	/// WorldGameplay when the queued screen is screen_gameplay or screen_splash, and WorldUI for
	/// anything else, such as screen_select_world after the garage loads.
	/// </summary>
	void OnLevelWasLoaded(int pIndex) {
		if (pIndex == 0) { return; }
		
		if (_world != null) {
			_world.dispose();
			_world = null;
		}
		
		if (pIndex == 1) {
			RalnoTec.instance.assets.finishLoadScene();
		} else {
			_unpauseAll();
			
			switch (_queuedScreen) {
				case "screen_gameplay":
				case "screen_splash":
					_world = new WorldGameplay();
					break;
				default:
					_world = new WorldUI();
					break;
			}
		}
	}
	
	/// <summary>
	/// Handler for event_world_loaded. It closes the transition, and _onTransitionClosed, listening
	/// for event_transition_closed, then opens the queued screen.
	/// </summary>
	void _onWorldWasLoaded(WMEvent pEvent) {
		_ui.closeScreen("screen_transition", true);
	}
	
	void _onTransitionClosed(WMEvent pEvent) {
		_ui.openScreen(_queuedScreen, true, null);
	}
	#endregion
	
	#region Initalization Functions
	/// <summary>
	/// Ratio of the current screen to the stored stage size on each axis. pMax picks the larger
	/// ratio, otherwise the smaller. For example, a 1920x1200 screen against a stored 960x400 gives
	/// 2 and 3, so the max is 3 and the min is 2.
	/// </summary>
	float _getScaleRatio(bool pMax) {
		float scaleX = Screen.width / ConstantsApp.STAGE_WIDTH;
		float scaleY = Screen.height / ConstantsApp.STAGE_HEIGHT;
		
		if (pMax) {
			return (scaleX > scaleY) ? scaleX : scaleY;
		} else {
			return (scaleX < scaleY) ? scaleX : scaleY;
		}
	}
	
	/// <summary>
	/// Registers each screen id with its type. Every id that this class passes to openScreen,
	/// closeScreen or changeScreenTo, or stores as _queuedScreen, is listed here.
	/// </summary>
	void _buildScreens() {
		_ui.addScreen("screen_splash", typeof(ScreenSplash));
		_ui.addScreen("screen_gameplay", typeof(ScreenGameplay));
		_ui.addScreen("screen_gameplay_menu", typeof(ScreenGameplayMenu));
		_ui.addScreen("screen_select_world", typeof(ScreenSelectWorld));
		_ui.addScreen("screen_edit_racer", typeof(ScreenEditRacer));
		_ui.addScreen("screen_select_car", typeof(ScreenSelectCar));
		_ui.addScreen("screen_select_character", typeof(ScreenSelectCharacter));
		_ui.addScreen("screen_select_perks", typeof(ScreenSelectPerks));
		_ui.addScreen("screen_transition", typeof(ScreenTransition));
		_ui.addScreen("screen_tutorial", typeof(ScreenTutorial));
		_ui.addScreen("screen_options", typeof(ScreenOptions));
		_ui.addScreen("screen_end_race", typeof(ScreenEndGameRace));
		_ui.addScreen("screen_end_coin", typeof(ScreenEndGameCoin));
		_ui.addScreen("screen_end_time", typeof(ScreenEndGameTime));
		_ui.addScreen("screen_end_missile", typeof(ScreenEndGameMissile));
		_ui.addScreen("screen_end_cup", typeof(ScreenEndGameCup));
		_ui.addScreen("screen_end_cup_final", typeof(ScreenEndGameCupFinal));
		_ui.addScreen("screen_confirm", typeof(ScreenMenuConfirm));
		_ui.addScreen("screen_about", typeof(ScreenAbout));
		_ui.addScreen("screen_popup", typeof(LockedItemPopup));
		_ui.addScreen("screen_elim_message", typeof(ScreenEndLapElim));
		_ui.addScreen("screen_confirm_retry", typeof(ScreenConfirmRetry));
		_ui.addScreen("screen_confirm_end_elim", typeof(ScreenConfirmElimEnd));
		_ui.addScreen("screen_confirm_skip_tut", typeof(ScreenConfirmSkipTut));
	}
	
	/// <summary>
	/// Binds named inputs to one or two keyboard keys. The virtual registrations that follow add
	/// more sources to input_left, input_right, input_space and input_z, which are registered above
	/// first.
	/// </summary>
	void _registerInputs() {
		RalnoTec.instance.input.registerInput("input_right", KeyCode.RightArrow, KeyCode.D);
		RalnoTec.instance.input.registerInput("input_left", KeyCode.LeftArrow, KeyCode.A);
		RalnoTec.instance.input.registerInput("input_up", KeyCode.UpArrow, KeyCode.W);
		RalnoTec.instance.input.registerInput("input_down", KeyCode.DownArrow, KeyCode.S);
		RalnoTec.instance.input.registerInput("input_tilde", KeyCode.BackQuote);
		RalnoTec.instance.input.registerInput("input_space", KeyCode.Space);
		RalnoTec.instance.input.registerInput("input_lbrack", KeyCode.LeftBracket);
		RalnoTec.instance.input.registerInput("input_rbrack", KeyCode.RightBracket);
		RalnoTec.instance.input.registerInput("input_shift", KeyCode.LeftShift, KeyCode.RightShift);
		RalnoTec.instance.input.registerInput("input_e", KeyCode.E);
		RalnoTec.instance.input.registerInput("input_f", KeyCode.F);
		RalnoTec.instance.input.registerInput("input_g", KeyCode.G);
		RalnoTec.instance.input.registerInput("input_h", KeyCode.H);
		RalnoTec.instance.input.registerInput("input_j", KeyCode.J);
		RalnoTec.instance.input.registerInput("input_o", KeyCode.O);
		RalnoTec.instance.input.registerInput("input_p", KeyCode.P);
		RalnoTec.instance.input.registerInput("input_q", KeyCode.Q);
		RalnoTec.instance.input.registerInput("input_r", KeyCode.R);
		RalnoTec.instance.input.registerInput("input_t", KeyCode.T);
		RalnoTec.instance.input.registerInput("input_u", KeyCode.U);
		RalnoTec.instance.input.registerInput("input_y", KeyCode.Y);
		RalnoTec.instance.input.registerInput("input_z", KeyCode.Z);
		RalnoTec.instance.input.registerInput("input_1", KeyCode.Alpha1);
		RalnoTec.instance.input.registerInput("input_2", KeyCode.Alpha2);
		RalnoTec.instance.input.registerInput("input_3", KeyCode.Alpha3);
		RalnoTec.instance.input.registerInput("input_4", KeyCode.Alpha4);
		RalnoTec.instance.input.registerInput("input_5", KeyCode.Alpha5);
		RalnoTec.instance.input.registerInput("input_6", KeyCode.Alpha6);
		RalnoTec.instance.input.registerInput("input_7", KeyCode.Alpha7);
		RalnoTec.instance.input.registerInput("input_8", KeyCode.Alpha8);
		RalnoTec.instance.input.registerInput("input_9", KeyCode.Alpha9);
		RalnoTec.instance.input.registerInput("input_0", KeyCode.Alpha0);
		RalnoTec.instance.input.registerInput("input_comma", KeyCode.Comma);
		RalnoTec.instance.input.registerInput("input_period", KeyCode.Period);
		RalnoTec.instance.input.registerInput("input_semicolon", KeyCode.Semicolon);
		RalnoTec.instance.input.registerInput("input_escape", KeyCode.Escape);
		RalnoTec.instance.input.registerInput("input_ctrl", KeyCode.LeftControl, KeyCode.RightControl);
		
		RalnoTec.instance.input.registerInputVirtual("input_left", "virt_left", "accel_left");
		RalnoTec.instance.input.registerInputVirtual("input_right", "virt_right", "accel_right");
		RalnoTec.instance.input.registerInputVirtual("input_space", "virt_space");
		RalnoTec.instance.input.registerInputVirtual("input_z", "virt_z");
	}
	
	/// <summary>
	/// Resets the session values held in RalnoTec, then loads data: preferences are initialised,
	/// the definition XMLs and player preferences are loaded, and the result is saved. If a phone
	/// call is detected at this point, music and effects start muted.
	/// </summary>
	void _setStateVars() {
		RalnoTec.instance.setBool("bool_cup_selected", false);
		RalnoTec.instance.setBool("bool_did_interstitial", false);
		RalnoTec.instance.setFloat("float_score", 0.0f);
		RalnoTec.instance.setString("string_const_log", string.Empty);
		RalnoTec.instance.setString("string_back_flow", string.Empty);
		RalnoTec.instance.setString("string_power", "None");
		
		ConstantsGameplay.calculateElementDistance();
		
		DataManager.initializePreferences();
		DataManager.loadInformationalXmls();
		DataManager.loadPlayerPreferences();
		DataManager.save();
		
		if (NativeBridge.CheckDevicePhoneCall()) {
			RalnoTec.instance.sound.setMuteMusic(true);
			RalnoTec.instance.sound.setMuteSfx(true);
		}
	}
	#endregion
	
	/// <summary>
	/// Each frame runs the viewport check, then updates RalnoTec, the UI and the world with the
	/// timeKeeper's delta. The null checks cover frames before continueStart and the gap between a
	/// world's disposal and the next world's creation.
	/// </summary>
	void Update() {
		float elapsed = timeKeeper.deltaTime;
		
		_checkViewportSize();
		RalnoTec.instance.update(elapsed);
		
		if (_ui != null) { _ui.update(elapsed); }
		if (_world != null) { _world.update(elapsed); }
	}
	
	/// <summary>
	/// _calcViewportSize stores the new screen size, so the resize event fires once per change
	/// rather than every frame.
	/// </summary>
	void _checkViewportSize() {
		if ((Screen.width != ConstantsApp.STAGE_WIDTH) || (Screen.height != ConstantsApp.STAGE_HEIGHT)) {
			_calcViewportSize();
			RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_viwport_resize"));
		}
	}
	
	/// <summary>
	/// The scale ratios are computed before the new size is stored, so they compare the new screen
	/// to the previous stage size. The stored size then becomes the new reference.
	/// </summary>
	void _calcViewportSize() {
		ConstantsApp.SCALE_MAX = _getScaleRatio(true);
		ConstantsApp.SCALE_MIN = _getScaleRatio(false);
		ConstantsApp.STAGE_WIDTH = Screen.width;
		ConstantsApp.STAGE_HEIGHT = Screen.height;
		ConstantsApp.setDefaultView();
	}
	
	#region Event Handling
	/// <summary>
	/// Registers all the handlers this class relies on. Events posted by the static pause, unpause
	/// and dispatchFlowEvent are not handled by this class before this runs.
	/// </summary>
	void _addEventListeners() {
		RalnoTec.instance.dispatcher.addEventListener("event_log", _onEventLog);
		RalnoTec.instance.dispatcher.addEventListener("flow_event", _onFlowEvent);
		RalnoTec.instance.dispatcher.addEventListener("event_save", _onEventSave);
		
		RalnoTec.instance.dispatcher.addEventListener("event_world_loaded", _onWorldWasLoaded);
		RalnoTec.instance.dispatcher.addEventListener("event_transition_opened", _onTransitionOpened);
		RalnoTec.instance.dispatcher.addEventListener("event_transition_closed", _onTransitionClosed);
		
		RalnoTec.instance.dispatcher.addEventListener("event_pause", _onPauseEvent);
		RalnoTec.instance.dispatcher.addEventListener("event_unpause", _onUnpauseEvent);
		RalnoTec.instance.dispatcher.addEventListener("event_open_screen_on_pause", _onOpenScreenOnPauseEvent);
	}
	
	/// <summary>
	/// Routes the flow ids posted by dispatchFlowEvent to screen changes, pause flags and sound
	/// cases. Unknown ids are only logged.
	/// </summary>
	void _onFlowEvent(WMEvent pEvent) {
		string id = System.Convert.ToString(pEvent.data["id"]);
		switch (id) {
			#region Gameplay Events
			// Opening the menu sets PAUSE_SCREEN, which freezes time and triggers DataManager.save
			// inside _pause.
			case "flow_open_gameplay_menu":
				_ui.openScreen("screen_gameplay_menu", true);
				_pause(PauseCases.PAUSE_SCREEN);
				
				RalnoTec.instance.sound.deactivate(SoundActiveCases.PAUSE_SCREEN);
				RalnoTec.instance.sound.resetSounds();
				break;
			case "flow_close_gameplay_menu":
				_ui.closeScreen("screen_gameplay_menu", true);
				// Time returns to normal only if no other pause case, such as FOCUS, is still set.
				_unpause(new PauseCases[] { PauseCases.PAUSE_SCREEN, PauseCases.INTERRUPT });
				
				RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.PAUSE_SCREEN, SoundActiveCases.INTERRUPT, SoundActiveCases.GUIDED_ACCESS, SoundActiveCases.HEADPHONES });
				break;
			#endregion
			
			#region Option Events
			// Opening options sets no pause case. Closing clears OPTIONS_SCREEN and INTERRUPT,
			// which other code can set through Main.pause.
			case "flow_open_options":
				_ui.openScreen("screen_options", true);
				
				RalnoTec.instance.sound.deactivate(SoundActiveCases.OPTION_SCREEN);
				break;
			case "flow_close_options":
				_ui.closeScreen("screen_options", true);
				_unpause(new PauseCases[] { PauseCases.OPTIONS_SCREEN, PauseCases.INTERRUPT });
				
				RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.OPTION_SCREEN, SoundActiveCases.INTERRUPT, SoundActiveCases.GUIDED_ACCESS, SoundActiveCases.HEADPHONES });
				break;
			#endregion
			
			#region Splash Screen Events
			case "flow_close_splash":
				// Closes the title-screen banner through NativeBridge before leaving the splash.
				NativeBridge.CloseMoPubBanner(ConstantsApp.bannerTitleScreen);

				// A missing flagTutorial key counts as false.
				bool flagTutorial = false;
				if (pEvent.data.ContainsKey("flagTutorial")) {
					flagTutorial = (bool)pEvent.data["flagTutorial"];
				}
				
				// In the tutorial the gameplay world is already loaded, because OnLevelWasLoaded
				// builds WorldGameplay for screen_splash, so only the screen changes. Otherwise
				// the garage loads and bool_tut_gameplay is cleared, so once saved, continueStart
				// queues the exhibition race instead.
				if (flagTutorial) {
					_ui.changeScreenTo("screen_gameplay", true);
					_unpause(new PauseCases[] { PauseCases.PAUSE_SCREEN, PauseCases.OPTIONS_SCREEN, PauseCases.TUTORIAL_SCREEN });
					
					RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.OPTION_SCREEN, SoundActiveCases.ABOUT_SCREEN, SoundActiveCases.PAUSE_SCREEN, SoundActiveCases.TUTORIAL_SCREEN, SoundActiveCases.ELIM_MESSAGE });
				} else {
					_loadWorldScene("garage", "screen_select_world");
					DataCloud.instance.setBool("bool_tut_gameplay", false);
				}
				break;
			#endregion
			
			#region Zone Select Events
			case "flow_open_select_world":
				_ui.openScreen("screen_select_world", true);
				break;
			#endregion
			
			#region Racer Events
			case "flow_world_to_racer":
				_ui.changeScreenTo("screen_edit_racer", true);
				break;
				
			case "flow_racer_to_world":
				_ui.changeScreenTo("screen_select_world", true);
				break;
				
			case "flow_open_tutorial":
				_ui.openScreen("screen_tutorial", true);
				break;
				
			case "flow_close_tutorial":
				_ui.closeScreen("screen_tutorial", true);
				break;
				
			case "flow_racer_to_cars":
				_ui.changeScreenTo("screen_select_car", true);
				break;
				
			case "flow_racer_to_character":
				_ui.changeScreenTo("screen_select_character", true);
				break;
				
			case "flow_racer_to_perks":
				_ui.changeScreenTo("screen_select_perks", true);
				break;
				
			case "flow_cars_to_racer":
				_ui.changeScreenTo("screen_edit_racer", true);
				break;
				
			case "flow_character_to_racer":
				_ui.changeScreenTo("screen_edit_racer", true);
				break;
				
			case "flow_perks_to_racer":
				_ui.changeScreenTo("screen_edit_racer", true);
				break;
			
			// An empty forced scene means the scene comes from the world queue.
			case "flow_open_start_race":
				_loadWorldScene(string.Empty, "screen_gameplay");
				break;
			#endregion
			
			#region Race Completion Events
			// Clears both queues and returns to the garage's racer editor, showing the post-game
			// interstitial.
			case "flow_quit_game":
				ScreenTransition.interstitialId = ConstantsApp.interstitialPostgame;
				ScreenTransition.interstitialName = "Post Game Interstitial";
				ConstantsApp.clearWorldQueue();
				ConstantsApp.clearTutorialQueue();
				_loadWorldScene("garage", "screen_edit_racer");
				break;
			case "flow_race_complete":
				// Cup track ids go to the cup end screen. Other ids are looked up under the
				// preferred world. If either id is missing, or the track type is none of the five
				// listed, no screen changes.
				string pref_track = DataCloud.instance.getString("string_pref_track");
				switch (pref_track) {
					case "id_cup_race":
					case "id_cup_elim":
					case "id_cup_150":
						_ui.changeScreenTo("screen_end_cup", true);
						break;
						
					default:
						Dictionary<string, WorldDefData> worldDict = RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
						
						string pref_world = DataCloud.instance.getString("string_pref_world");
						
						WorldDefData worldData = null;
						TrackDefData trackData = null;
						if (worldDict.TryGetValue(pref_world, out worldData) && worldData.tracks.TryGetValue(pref_track, out trackData)) {
							switch (trackData.type) {
								case RACE_TYPE.RACE:
								case RACE_TYPE.ELIM:
									_ui.changeScreenTo("screen_end_race", true);
									break;
								case RACE_TYPE.COIN_COLLECT:
									_ui.changeScreenTo("screen_end_coin", true);
									break;
								case RACE_TYPE.BOOST:
									_ui.changeScreenTo("screen_end_time", true);
									break;
								case RACE_TYPE.MISSILE:
									_ui.changeScreenTo("screen_end_missile", true);
									break;
							}
						}
						break;
				}
				
				break;
			#endregion
			
			#region Reset Events
			// Clears only the world queue, not the tutorial queue, before reloading the garage.
			case "flow_reset_data":
				ConstantsApp.clearWorldQueue();
				_loadWorldScene("garage", "screen_select_world");
				break;
				
			case "flow_end_cup":
				_ui.changeScreenTo("screen_end_cup_final", true);
				break;
			#endregion
			
			#region Menu Events
			case "flow_open_confirm":
				_ui.openScreen("screen_confirm", true);
				break;
				
			case "flow_close_confirm":
				_ui.closeScreen("screen_confirm", true);
				break;
				
			case "flow_open_confirm_retry":
				_ui.openScreen("screen_confirm_retry", true);
				break;
				
			case "flow_close_confirm_retry":
				_ui.closeScreen("screen_confirm_retry", true);
				break;
				
			case "flow_open_confirm_end_elim":
				_ui.openScreen("screen_confirm_end_elim", true);
				break;
				
			case "flow_close_confirm_end_elim":
				_ui.closeScreen("screen_confirm_end_elim", true);
				break;
				
			case "flow_open_confirm_skip_tut":
				_ui.openScreen("screen_confirm_skip_tut", true);
				break;
				
			case "flow_close_confirm_skip_tut":
				_ui.closeScreen("screen_confirm_skip_tut", true);
				break;
			#endregion
			
			#region About Events
			case "flow_open_about":
				RalnoTec.instance.sound.deactivate(SoundActiveCases.ABOUT_SCREEN);
				
				_ui.openScreen("screen_about", true);
				break;
				
			case "flow_close_about":
				RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.ABOUT_SCREEN });
				
				_ui.closeScreen("screen_about", true);
				break;
			#endregion
			
			#region Popup/Messages
			case "flow_open_popup":
				// This is the only screen opened here with the event data passed along, so the
				// popup gets the dispatcher's keys.
				_ui.openScreen("screen_popup", true, pEvent.data);
				break;
				
			case "flow_close_popup":
				_ui.closeScreen("screen_popup", true);
				break;
				
			// Sounds are reset and ELIM_MESSAGE is silenced, but no pause case is set for this
			// message.
			case "flow_open_elim_message":
				RalnoTec.instance.sound.resetSounds();
				RalnoTec.instance.sound.deactivate(SoundActiveCases.ELIM_MESSAGE);
				
				_ui.openScreen("screen_elim_message", true);
				break;
				
			case "flow_close_elim_message":
				RalnoTec.instance.sound.activate(new SoundActiveCases[] { SoundActiveCases.ELIM_MESSAGE });
				
				_ui.closeScreen("screen_elim_message", true);
				// After the message closes, event_end_fade is posted for other listeners.
				RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_end_fade"));
				break;
			#endregion
				
			default:
				Debug.Log("Unhandled flow event " + id);
				break;
		}
	}
	
	/// <summary>
	/// If the pauseCase key is missing, the value stays -1 and nothing is paused.
	/// </summary>
	void _onPauseEvent(WMEvent pEvent) {
		int pauseCase = -1;
		if (pEvent.data.ContainsKey("pauseCase")) {
			pauseCase = (int)pEvent.data["pauseCase"];
		}
		
		if (pauseCase > -1) {
			_pause((PauseCases)pauseCase);
		}
	}
	
	/// <summary>
	/// A missing or null pauseCases entry changes nothing.
	/// </summary>
	void _onUnpauseEvent(WMEvent pEvent) {
		PauseCases[] pauseCases = null;
		if (pEvent.data.ContainsKey("pauseCases")) {
			pauseCases = (PauseCases[])pEvent.data["pauseCases"];
		}
		
		if (pauseCases != null) {
			_unpause(pauseCases);
		}
	}
	
	/// <summary>
	/// Shows the pause screen that fits: the gameplay menu during a race, otherwise options.
	/// Nothing opens if that screen is already up.
	/// </summary>
	void _onOpenScreenOnPauseEvent(WMEvent pEvent) {
		if (_ui.isScreenOpen("screen_gameplay")) {
			if (!_ui.isScreenOpen("screen_gameplay_menu")) {
				dispatchFlowEvent("flow_open_gameplay_menu");
			}
		} else {
			if (!_ui.isScreenOpen("screen_options")) {
				dispatchFlowEvent("flow_open_options");
			}
		}
	}
	
	/// <summary>
	/// Sets one reason and freezes time. Each reason is a flag, not a count, so pausing twice for
	/// it is harmless and one _unpause that lists it clears it. Every call also saves through
	/// DataManager.
	/// </summary>
	void _pause(PauseCases pPauseCase) {
		if (_pauseCases == null) { return; }
		
		Time.timeScale = 0.0f;
		_isPaused = true;
		
		_pauseCases[(int)pPauseCase] = true;
		
		DataManager.save();
	}
	
	/// <summary>
	/// Lets other classes pause without a reference to this instance. The case travels in the event
	/// data under the key pauseCase.
	/// </summary>
	public static void pause(PauseCases pPauseCase) {
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_pause", new object[] {"pauseCase", pPauseCase}));
	}
	
	/// <summary>
	/// Clears the listed cases, then returns false without touching time if any case is still set.
	/// For example, with FOCUS and PAUSE_SCREEN set, _unpause([FOCUS]) returns false and timeScale
	/// stays 0. A later _unpause([PAUSE_SCREEN]) returns true and sets it to 1. An empty array only
	/// rechecks the flags.
	/// </summary>
	bool _unpause(PauseCases[] pPauseCases) {
		if (_pauseCases == null) { return false; }
		
		int i = 0;
		
		for (i = 0; i < pPauseCases.Length; i++) {
			_pauseCases[(int)pPauseCases[i]] = false;
		}
		
		for (i = 0; i < _pauseCases.Length; i++) {
			if (_pauseCases[i]) { return false; }
		}
		
		Time.timeScale = 1.0f;
		_isPaused = false;
		
		return true;
	}
	
	/// <summary>
	/// Clears every reason at once. Scene changes use it so that no earlier pause carries into the
	/// new world.
	/// </summary>
	void _unpauseAll() {
		if (_pauseCases == null) { return; }
		
		for (int i = 0; i < _pauseCases.Length; i++) {
			_pauseCases[i] = false;
		}
		
		Time.timeScale = 1.0f;
		_isPaused = false;
	}
	
	/// <summary>
	/// params lets callers list any number of cases, and the array reaches _unpause unchanged.
	/// </summary>
	public static void unpause(params PauseCases[] pPauseCases) {
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_unpause", new object[] {"pauseCases", pPauseCases}));
	}
	
	/// <summary>
	/// Posts a flow_event whose id _onFlowEvent switches on.
	/// </summary>
	public static void dispatchFlowEvent(string pId) {
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", new object[] {"id", pId}));
	}
	
	/// <summary>
	/// The log entry must hold a string, or the cast throws.
	/// </summary>
	void _onEventLog(WMEvent pEvent) {
		_log((string)(pEvent.data["log"]));
	}
	
	void _log(string pString) {
		_debugLog = pString + "\n" + _debugLog;
	}
	
	/// <summary>
	/// Writes the same progress twice: first to PlayerPrefs, then to the XML document kept in
	/// RalnoTec, which is written to persistentDataPath. Both lists of keys must be changed
	/// together.
	/// </summary>
	void _onEventSave(WMEvent pEvent) {
		// Selections are stored as strings. Below, every bool is stored as the text true or false,
		// and counts are stored as ints.
		PlayerPrefs.SetString("string_pref_world", DataCloud.instance.getString("string_pref_world"));
		PlayerPrefs.SetString("string_pref_char", DataCloud.instance.getString("string_pref_char"));
		PlayerPrefs.SetString("string_pref_car", DataCloud.instance.getString("string_pref_car"));
		PlayerPrefs.SetString("string_pref_perk_1", DataCloud.instance.getString("string_pref_perk_1"));
		PlayerPrefs.SetString("string_pref_perk_2", DataCloud.instance.getString("string_pref_perk_2"));
		PlayerPrefs.SetString("string_pref_perk_3", DataCloud.instance.getString("string_pref_perk_3"));
		
		// These are direct casts: a wrong type throws InvalidCastException, and a missing
		// dictionary makes the foreach throw on null.
		Dictionary<string, WorldDefData> worldDict = (Dictionary<string, WorldDefData>)RalnoTec.instance.getObject("object_world_dict");
		Dictionary<string, CharacterDefData> charDict = (Dictionary<string, CharacterDefData>)RalnoTec.instance.getObject("object_char_dict");
		Dictionary<string, CarDefData> carDict = (Dictionary<string, CarDefData>)RalnoTec.instance.getObject("object_car_dict");
		Dictionary<string, PerkDefData> perkDict = (Dictionary<string, PerkDefData>)RalnoTec.instance.getObject("object_perk_dict");
		CupDefData cupData = (CupDefData)RalnoTec.instance.getObject("object_cup");
		
		bool flagAllRaceFists = true;
		bool flagAllElimFists = true;
		foreach (WorldDefData worldData in worldDict.Values) {
			foreach (TrackDefData trackData in worldData.tracks.Values) {
				// Lock flags for tracks, worlds, characters, cars, perks and the cup all share the
				// bool_locked_ prefix, and cup tracks share int_fists_ with world tracks. Ids must
				// therefore be distinct across all of them, or one value overwrites another.
				PlayerPrefs.SetInt("int_fists_" + trackData.id, trackData.fistsEarned);
				PlayerPrefs.SetString("bool_locked_" + trackData.id, trackData.locked == true ? "true" : "false");
				
				switch (trackData.type) {
					case RACE_TYPE.RACE:
						flagAllRaceFists = flagAllRaceFists && (trackData.fistsEarned > 0);
						break;
					case RACE_TYPE.ELIM:
						flagAllElimFists = flagAllElimFists && (trackData.fistsEarned > 0);
						break;
				}
			}
			
			PlayerPrefs.SetString("bool_locked_" + worldData.id, worldData.locked == true ? "true" : "false");
			PlayerPrefs.SetString("bool_zone_beat_" + worldData.id, DataCloud.instance.getBool("bool_zone_beat_" + worldData.id) == true ? "true" : "false");
			PlayerPrefs.SetInt("int_race_fist_" + worldData.id, DataCloud.instance.getInt("int_race_fist_" + worldData.id));
			PlayerPrefs.SetInt("int_chal_fist_" + worldData.id, DataCloud.instance.getInt("int_chal_fist_" + worldData.id));
		}
		foreach (CharacterDefData charData in charDict.Values) {
			PlayerPrefs.SetString("bool_locked_" + charData.id, charData.locked == true ? "true" : "false");
		}
		foreach (CarDefData carData in carDict.Values) {
			PlayerPrefs.SetString("bool_locked_" + carData.id, carData.locked == true ? "true" : "false");
		}
		foreach (PerkDefData perkData in perkDict.Values) {
			PlayerPrefs.SetString("bool_locked_" + perkData.id, perkData.locked == true ? "true" : "false");
		}
		PlayerPrefs.SetString("bool_locked_" + cupData.id, cupData.locked == true ? "true" : "false");
		foreach (TrackDefData trackData in cupData.cups.Values) {
			PlayerPrefs.SetInt("int_fists_" + trackData.id, trackData.fistsEarned);
			PlayerPrefs.SetString("bool_locked_" + trackData.id, trackData.locked == true ? "true" : "false");
		}
		
		PlayerPrefs.SetInt("int_time_played", DataCloud.instance.getInt("int_time_played"));
		PlayerPrefs.SetInt("int_total_coins", DataCloud.instance.getInt("int_total_coins"));
		
		PlayerPrefs.SetString("bool_cup_1st", DataCloud.instance.getBool("bool_cup_1st") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_race_beat", DataCloud.instance.getBool("bool_race_beat") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_elim_beat", DataCloud.instance.getBool("bool_elim_beat") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_beat_zone", DataCloud.instance.getBool("bool_beat_zone") == true ? "true" : "false");
		
		PlayerPrefs.SetString("bool_sound_off", DataCloud.instance.getBool("bool_sound_off") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_music_off", DataCloud.instance.getBool("bool_music_off") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_use_accel", DataCloud.instance.getBool("bool_use_accel") == true ? "true" : "false");
		
		PlayerPrefs.SetString("bool_tut_edit_racer_race", DataCloud.instance.getBool("bool_tut_edit_racer_race") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_edit_racer_cup", DataCloud.instance.getBool("bool_tut_edit_racer_cup") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_edit_racer", DataCloud.instance.getBool("bool_tut_edit_racer") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_race", DataCloud.instance.getBool("bool_tut_race") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_elim", DataCloud.instance.getBool("bool_tut_elim") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_coin", DataCloud.instance.getBool("bool_tut_coin") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_boost", DataCloud.instance.getBool("bool_tut_boost") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_missile", DataCloud.instance.getBool("bool_tut_missile") == true ? "true" : "false");
		PlayerPrefs.SetString("bool_tut_gameplay", DataCloud.instance.getBool("bool_tut_gameplay") == true ? "true" : "false");
		
		// Writes PlayerPrefs to disk before the XML copy is updated.
		PlayerPrefs.Save();
		
		System.Xml.XmlDocument xmlDoc = RalnoTec.instance.getObject("object_save_xml") as System.Xml.XmlDocument;
		// The root is the document's first child, and new elements are added under it.
		System.Xml.XmlNode rootNode = xmlDoc.FirstChild;
		
		// Selections use an id attribute, and every other entry below uses value.
		_saveInXml(xmlDoc, rootNode, "world", DataCloud.instance.getString("string_pref_world"), "id");
		_saveInXml(xmlDoc, rootNode, "character", DataCloud.instance.getString("string_pref_char"), "id");
		_saveInXml(xmlDoc, rootNode, "car", DataCloud.instance.getString("string_pref_car"), "id");
		_saveInXml(xmlDoc, rootNode, "perk1", DataCloud.instance.getString("string_pref_perk_1"), "id");
		_saveInXml(xmlDoc, rootNode, "perk2", DataCloud.instance.getString("string_pref_perk_2"), "id");
		_saveInXml(xmlDoc, rootNode, "perk3", DataCloud.instance.getString("string_pref_perk_3"), "id");
		
		flagAllRaceFists = true;
		flagAllElimFists = true;
		foreach (WorldDefData worldData in worldDict.Values) {
			foreach (TrackDefData trackData in worldData.tracks.Values) {
				_saveInXml(xmlDoc, rootNode, "int_fists_" + trackData.id, trackData.fistsEarned.ToString(), "value");
				_saveInXml(xmlDoc, rootNode, "bool_locked_" + trackData.id, trackData.locked == true ? "true" : "false", "value");
				
				switch (trackData.type) {
					case RACE_TYPE.RACE:
						flagAllRaceFists = flagAllRaceFists && (trackData.fistsEarned > 0);
						break;
					case RACE_TYPE.ELIM:
						flagAllElimFists = flagAllElimFists && (trackData.fistsEarned > 0);
						break;
				}
			}
			
			_saveInXml(xmlDoc, rootNode, "bool_locked_" + worldData.id, worldData.locked == true ? "true" : "false", "value");
			_saveInXml(xmlDoc, rootNode, "bool_zone_beat_" + worldData.id, DataCloud.instance.getBool("bool_zone_beat_" + worldData.id) == true ? "true" : "false", "value");
			_saveInXml(xmlDoc, rootNode, "int_race_fist_" + worldData.id, DataCloud.instance.getInt("int_race_fist_" + worldData.id).ToString(), "value");
			_saveInXml(xmlDoc, rootNode, "int_chal_fist_" + worldData.id, DataCloud.instance.getInt("int_chal_fist_" + worldData.id).ToString(), "value");
		}
		foreach (CharacterDefData charData in charDict.Values) {
			_saveInXml(xmlDoc, rootNode, "bool_locked_" + charData.id, charData.locked == true ? "true" : "false", "value");
		}
		foreach (CarDefData carData in carDict.Values) {
			_saveInXml(xmlDoc, rootNode, "bool_locked_" + carData.id, carData.locked == true ? "true" : "false", "value");
		}
		foreach (PerkDefData perkData in perkDict.Values) {
			_saveInXml(xmlDoc, rootNode, "bool_locked_" + perkData.id, perkData.locked == true ? "true" : "false", "value");
		}
		_saveInXml(xmlDoc, rootNode, "bool_locked_" + cupData.id, cupData.locked == true ? "true" : "false", "value");
		foreach (TrackDefData trackData in cupData.cups.Values) {
			_saveInXml(xmlDoc, rootNode, "int_fists_" + trackData.id, trackData.fistsEarned.ToString(), "value");
			_saveInXml(xmlDoc, rootNode, "bool_locked_" + trackData.id, trackData.locked == true ? "true" : "false", "value");
		}
		
		_saveInXml(xmlDoc, rootNode, "int_time_played", DataCloud.instance.getInt("int_time_played").ToString(), "value");
		_saveInXml(xmlDoc, rootNode, "int_total_coins", DataCloud.instance.getInt("int_total_coins").ToString(), "value");
		
		_saveInXml(xmlDoc, rootNode, "bool_cup_1st", DataCloud.instance.getBool("bool_cup_1st") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_race_beat", DataCloud.instance.getBool("bool_race_beat") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_elim_beat", DataCloud.instance.getBool("bool_elim_beat") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_beat_zone", DataCloud.instance.getBool("bool_beat_zone") == true ? "true" : "false", "value");
		
		_saveInXml(xmlDoc, rootNode, "bool_sound_off", DataCloud.instance.getBool("bool_sound_off") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_music_off", DataCloud.instance.getBool("bool_music_off") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_use_accel", DataCloud.instance.getBool("bool_use_accel") == true ? "true" : "false", "value");
		
		_saveInXml(xmlDoc, rootNode, "bool_tut_edit_racer_race", DataCloud.instance.getBool("bool_tut_edit_racer_race") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_edit_racer_cup", DataCloud.instance.getBool("bool_tut_edit_racer_cup") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_edit_racer", DataCloud.instance.getBool("bool_tut_edit_racer") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_race", DataCloud.instance.getBool("bool_tut_race") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_elim", DataCloud.instance.getBool("bool_tut_elim") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_coin", DataCloud.instance.getBool("bool_tut_coin") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_boost", DataCloud.instance.getBool("bool_tut_boost") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_missile", DataCloud.instance.getBool("bool_tut_missile") == true ? "true" : "false", "value");
		_saveInXml(xmlDoc, rootNode, "bool_tut_gameplay", DataCloud.instance.getBool("bool_tut_gameplay") == true ? "true" : "false", "value");
		
		// Written to save_data.xml under persistentDataPath only after every field has been
		// updated in memory.
		xmlDoc.Save(Application.persistentDataPath + "/save_data.xml");
	}
	
	/// <summary>
	/// Sets one attribute on the root's child named pNodeName, creating that element with the
	/// attribute if none exists. pNodeName is used both as an XPath step and as an element name, so
	/// it must be a valid XML name. If an existing element lacks pAttName, GetNamedItem returns
	/// null and the assignment throws.
	/// </summary>
	void _saveInXml(System.Xml.XmlDocument pXmlDoc, System.Xml.XmlNode pXmlNodeRoot, string pNodeName, string pSaveData, string pAttName) {
		System.Xml.XmlNode xmlNodeNewData = pXmlNodeRoot.SelectSingleNode(pNodeName);
		
		if (xmlNodeNewData == null) {
			System.Xml.XmlElement newElem = pXmlDoc.CreateElement(pNodeName);
			
			newElem.SetAttribute(pAttName, pSaveData);
			pXmlNodeRoot.AppendChild(newElem);
		} else {
			xmlNodeNewData.Attributes.GetNamedItem(pAttName).InnerText = pSaveData;
		}
	}
	#endregion
}
