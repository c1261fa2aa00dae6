/*
 * Holds the game's shared static state and string keys: event names, input and axis names,
 * preference and data keys, build options, and ad and service identifiers chosen from the bundle
 * identifier. It also runs two first-in, first-out queues, one of world/level pairs and one of
 * tutorial steps, each created on its first add and read from the front. After setViewCamera and
 * then setDefaultView, it converts between screen, viewport and world space using cached
 * half-extents and a detected aspect ratio. WorldQueue and TutorialQueue are the read-only entries
 * those queues hold; TutorialQueue fills each field from a dictionary and falls back to a default
 * when a key is absent.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ConstantsApp
{
	/// <summary>
	/// Event names for the dispatcher. As const strings they are fixed at compile time, so they can
	/// serve as switch case labels, and matching is by value, so a key's text and not its constant
	/// name is what listeners compare.
	/// </summary>
	public const string EVENT_LOG					= "event_log";
	public const string EVENT_VIEWPORT_RESIZE		= "event_viwport_resize";
	public const string EVENT_SAVE					= "event_save";
	public const string EVENT_PAUSE					= "event_pause";
	public const string EVENT_UNPAUSE				= "event_unpause";
	public const string EVENT_TWEENS_COMPLETE		= "event_tweens_complete";
	public const string EVENT_CROSS_FINISH			= "event_cross_finish";
	public const string EVENT_FALL_OFF_TRACK		= "event_fall_off_track";
	public const string EVENT_START_BOOST			= "event_start_boost";
	public const string EVENT_STOP_BOOST			= "event_stop_boost";
	public const string EVENT_SHAKE					= "event_shake";
	public const string EVENT_COUNTDOWN				= "event_countdown";
	public const string EVENT_LAP					= "event_lap";
	public const string EVENT_START_RACE			= "event_start_race";
	public const string EVENT_RESTART_RACE			= "event_restart_race";
	public const string EVENT_DESTROY_ELEMENTS		= "event_destroy_elements";
	public const string EVENT_SPAWN_WEAPON			= "event_spawn_weapon";
	public const string EVENT_CHARACTER_CHANGE		= "event_character_change";
	public const string EVENT_CAR_CHANGE			= "event_car_change";
	public const string EVENT_UI_SCREEN_CHANGE		= "event_ui_screen_change";
	public const string EVENT_EMIT_PARTICLE			= "event_emit_particle";
	public const string EVENT_WORLD_CHANGE			= "event_world_screen_change";
	public const string EVENT_WORLD_LOADED			= "event_world_loaded";
	public const string EVENT_TRANSITION_OPENED		= "event_transition_opened";
	public const string EVENT_TRANSITION_CLOSED		= "event_transition_closed";
	public const string EVENT_FIRE_TRIGGER			= "event_fire_trigger";
	public const string EVENT_RESET_SCRIPT			= "event_reset_script";
	public const string EVENT_MONO_TWEEN			= "event_mono_tween";
	public const string EVENT_MISSILE_HIT			= "event_missile_hit";
	public const string EVENT_TOGGLE_DISPLAY_ROT	= "event_toggle_display_rot";
	public const string EVENT_END_FANFARE			= "event_end_fanfare";
	public const string EVENT_HIT_BOOST_PAD			= "event_hit_boost_pad";
	public const string EVENT_DO_GAME_TUT			= "event_do_game_tut";
	public const string EVENT_DO_FADE				= "event_do_fade";
	public const string EVENT_END_FADE				= "event_end_fade";
	public const string EVENT_RESET_METER			= "event_reset_meter";
	public const string EVENT_ELIMINATED			= "event_eliminated";
	public const string EVENT_PARENTAL_SUCCESS		= "event_parental_success";
	public const string EVENT_PARENTAL_FAIL			= "event_parental_fail";
	public const string EVENT_OPEN_SCREEN_ON_PAUSE	= "event_open_screen_on_pause";
	public const string EVENT_LEAVING				= "event_leaving";
	public const string EVENT_REFERRAL_CLOSED		= "event_referral_closed";

	/// <summary>
	/// Input identifiers, one per tracked key or button, compared as plain string values like the
	/// event names above.
	/// </summary>
	public const string INPUT_MOUSE		= "input_mouse";
	public const string INPUT_RIGHT		= "input_right";
	public const string INPUT_DOWN		= "input_down";
	public const string INPUT_LEFT		= "input_left";
	public const string INPUT_UP		= "input_up";
	public const string INPUT_SPACE		= "input_space";
	public const string INPUT_LBRACK	= "input_lbrack";
	public const string INPUT_RBRACK	= "input_rbrack";
	public const string INPUT_SHIFT		= "input_shift";
	public const string INPUT_E			= "input_e";
	public const string INPUT_F			= "input_f";
	public const string INPUT_G			= "input_g";
	public const string INPUT_H			= "input_h";
	public const string INPUT_O			= "input_o";
	public const string INPUT_P			= "input_p";
	public const string INPUT_Q			= "input_q";
	public const string INPUT_R			= "input_r";
	public const string INPUT_Y			= "input_y";
	public const string INPUT_Z			= "input_z";
	public const string INPUT_U			= "input_u";
	public const string INPUT_J			= "input_j";
	public const string INPUT_T			= "input_t";
	public const string INPUT_1			= "input_1";
	public const string INPUT_2			= "input_2";
	public const string INPUT_3			= "input_3";
	public const string INPUT_4			= "input_4";
	public const string INPUT_5			= "input_5";
	public const string INPUT_6			= "input_6";
	public const string INPUT_7			= "input_7";
	public const string INPUT_8			= "input_8";
	public const string INPUT_9			= "input_9";
	public const string INPUT_0			= "input_0";
	public const string INPUT_COMMA		= "input_comma";
	public const string INPUT_PERIOD	= "input_period";
	public const string INPUT_TILDE		= "input_tilde";
	public const string INPUT_SEMICOLON	= "input_semicolon";
	public const string INPUT_ESCAPE	= "input_escape";
	public const string INPUT_CTRL		= "input_ctrl";
	
	/// <summary>
	/// Names of input axes, looked up by the exact string given here, so changing a value changes
	/// which configured axis is read.
	/// </summary>
	public const string AXIS_H				= "Horizontal";
	public const string AXIS_V				= "Vertical";
	public const string AXIS_LT_MAC			= "LTMac";
	public const string AXIS_RT_MAC			= "RTMac";
	public const string AXIS_LTRT_PC		= "LTRTPC";
	public const string AXIS_PC_DPADLR		= "PCDPADLR";
	public const string AXIS_PC_DPADUD		= "PCDPADUD";
	public const string VIRT_RIGHT			= "virt_right";
	public const string VIRT_LEFT			= "virt_left";
	public const string VIRT_SPACE			= "virt_space";
	public const string VIRT_Z 				= "virt_z";

	public const string ACCEL_RIGHT			= "accel_right";
	public const string ACCEL_LEFT			= "accel_left";

	/// <summary>
	/// Key names grouped by prefix after the type of value stored under them: bool, float, int,
	/// string or object.
	/// </summary>
	public const string BOOL_GAME_CONSOLE	= "bool_game_console";
	public const string BOOL_CUP_SELECTED	= "bool_cup_selected";
	public const string BOOL_DID_INTERSTITIAL	= "bool_did_interstitial";
	public const string BOOL_USE_ACCEL		= "bool_use_accel";
	
	public const string FLOAT_UNIQUE_INC	= "float_unique_inc";
	public const string FLOAT_SCORE			= "float_score";
	public const string FLOAT_LAP_TIME		= "float_lap_time";
	public const string FLOAT_BEST_LAP		= "float_best_lap";
	public const string FLOAT_FINISH_Z		= "float_finish_z";
	public const string FLOAT_CUP_TIME		= "float_cup_time";
	public const string FLOAT_RACE_SPEED	= "float_race_speed";
	public const string FLOAT_LOAD_PROGRESS	= "float_load_progress";
	
	public const string INT_LAPS			= "int_laps";
	public const string INT_PLACEMENT		= "int_placement";
	public const string INT_COINS			= "int_coins";
	public const string INT_BOOSTS_HIT		= "int_boosts_hit";
	public const string INT_DEATHS			= "int_deaths";
	public const string INT_MAP_PROPERTY	= "int_map_property";
	public const string INT_RACE_TYPE		= "int_race_type";
	public const string INT_FISTS			= "int_fists";
	public const string INT_CUP_POINTS		= "int_cup_points";
	public const string INT_COIN_REWARD		= "int_coin_reward";
	public const string INT_CARS			= "int_cars";

	public const string STRING_CONST_LOG	= "string_const_log";
	public const string STRING_BACK_FLOW	= "string_back_flow";
	public const string STRING_POWER		= "string_power";
	public const string STRING_QUE_TRACK	= "string_que_track";
	public const string STRING_QUE_WORLD	= "string_que_world";
	
	public const string STRING_DEFAULT_CHAR	= "string_default_char";
	public const string STRING_DEFAULT_CAR	= "string_default_car";
	public const string STRING_DEFAULT_PERK_1	= "string_default_perk_1";
	public const string STRING_DEFAULT_PERK_2	= "string_default_perk_2";
	public const string STRING_DEFAULT_PERK_3	= "string_default_perk_3";
	public const string STRING_DEFAULT_WORLD	= "string_default_world";

	public const string STRING_PREF_CHAR	= "string_pref_char";
	public const string STRING_PREF_CAR		= "string_pref_car";
	public const string STRING_PREF_PERK_1	= "string_pref_perk_1";
	public const string STRING_PREF_PERK_2	= "string_pref_perk_2";
	public const string STRING_PREF_PERK_3	= "string_pref_perk_3";
	public const string STRING_PREF_WORLD	= "string_pref_world";
	public const string STRING_PREF_TRACK	= "string_pref_track";
	public const string OBJECT_WORLD_DICT	= "object_world_dict";
	public const string OBJECT_CHAR_DICT	= "object_char_dict";
	public const string OBJECT_CAR_DICT		= "object_car_dict";
	public const string OBJECT_PERK_DICT	= "object_perk_dict";
	public const string OBJECT_CUP			= "object_cup";
	
	public const string OBJECT_SAVE_XML		= "object_save_xml";
	public const string OBJECT_STATS		= "object_stats";
	
	public const string OBJECT_MAIN_CAMERA	= "object_main_camera";
	public const string OBJECT_ROOT_CONTENT	= "object_root_content";
	public const string OBJECT_UI_CONTENT	= "object_ui_content";
	public const string OBJECT_CAR_POS_ARRAY = "object_car_pos_array";
	public const string OBJECT_ELIM_FINISHES = "object_elim_finishes";

	/// <summary>
	/// Stage size in units. The center properties below are derived on each read, so with 960 by
	/// 560 they give 480 and 280, and they follow any later change to these fields.
	/// </summary>
	public static float STAGE_WIDTH			= 960;
	public static float	STAGE_HEIGHT		= 560;
	public static float SCALE_MAX			= 1f;
	public static float SCALE_MIN			= 1f;
	public static float STAGE_CENTER_X		{get{return STAGE_WIDTH * .5f;}}
	public static float STAGE_CENTER_Y		{get{return STAGE_HEIGHT * .5f;}}
	public static float TOTAL_FISTS_PER_WORLD	= 24;
	public static int TOTAL_WORLDS	= 6;
	/// <summary>
	/// Static fields are initialized in textual order the first time the class is touched, and the
	/// build checks below read this value, so it must stay declared above them.
	/// </summary>
	public static readonly string BUNDLE_IDENTIFIER = "com.example.kartracer.goo";
	public static readonly string BUNDLE_VERSION = "1.5";
	/// <summary>
	/// Both checks are substring tests, so any identifier containing the text counts. With the
	/// value above, isGoogleBuild is true and isAmazonBuild is false.
	/// </summary>
	public static bool isGoogleBuild = BUNDLE_IDENTIFIER.Contains("goo");
	public static bool isAmazonBuild = BUNDLE_IDENTIFIER.Contains("ama");
	/// <summary>
	/// Runs once, during static initialization, so it sees the screen size at the moment the class
	/// is first accessed and is not updated afterwards.
	/// </summary>
	public static bool isAndroidTablet = _testForAndroidTablet();

	/// <summary>
	/// Treats a device as a tablet when its longer screen side exceeds 1000 pixels. For example,
	/// 1920 by 1080 gives 1920 and is true, while 960 by 640 gives 960 and is false.
	/// </summary>
	private static bool _testForAndroidTablet(){
		return Mathf.Max(Screen.width, Screen.height) > 1000;

	}
	
	/// <summary>
	/// Chooses the identifier from the build and device flags. The Google check comes first, so if
	/// both substrings matched, the Google branch would win; with neither, the result is empty.
	/// </summary>
	private static string _getTileXpromo(){
		if(isGoogleBuild){
			if(isAndroidTablet)
				return "YOUR_GOOGLE_TABLET_XPROMO_ID";
			else
				return "YOUR_GOOGLE_PHONE_XPROMO_ID";
		}else if(isAmazonBuild){
			if(isAndroidTablet)
				return "YOUR_AMAZON_TABLET_XPROMO_ID";
			else
				return "YOUR_AMAZON_PHONE_XPROMO_ID";
		}else{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Same build selection as the tile identifier, but independent of the device size.
	/// </summary>
	private static string _getHockeyAppId(){
		if(isGoogleBuild){
			return "YOUR_GOOGLE_HOCKEYAPP_ID";
		}else if(isAmazonBuild){
			return "YOUR_AMAZON_HOCKEYAPP_ID";
		}else{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// These initializers read isGoogleBuild and isAndroidTablet, which are declared above and
	/// therefore already set. Moving them higher would make them read false.
	/// </summary>
	public static string bannerMainMenu 		= isGoogleBuild ? "YOUR_GOOGLE_BANNER_MAIN_MENU_ID" : "YOUR_BANNER_MAIN_MENU_ID";
	public static string bannerTitleScreen		= isGoogleBuild ? "YOUR_GOOGLE_BANNER_TITLE_SCREEN_ID" : "YOUR_BANNER_TITLE_SCREEN_ID";
	public static string interstitialPregame	= isGoogleBuild ? "YOUR_GOOGLE_INTERSTITIAL_PREGAME_ID" : "YOUR_INTERSTITIAL_PREGAME_ID";
	public static string interstitialPostgame	= isGoogleBuild ? "YOUR_GOOGLE_INTERSTITIAL_POSTGAME_ID" : "YOUR_INTERSTITIAL_POSTGAME_ID";
	public static string tileXpromo				= _getTileXpromo(); 
	public static string hockeyAppId			= _getHockeyAppId(); 
	
	/// <summary>
	/// Starts empty and is reassigned elsewhere; nothing in this class reads it.
	/// </summary>
	public static string currentInterstitial = string.Empty;

	public static bool DO_BUTTON_RAYCAST = true;
	/// <summary>
	/// Changed only by _checkAspectRatio when a listed ratio matches, so it keeps DEFAULT or its
	/// last match otherwise.
	/// </summary>
	public static ASPECT_RATIO ASPECT = ASPECT_RATIO.DEFAULT;
	public static float RATIO = 0;
	
	public static bool acceptInput	= true;
	public static bool jumpEnabled	= true;
	public static bool powerEnabled	= true;
	public static bool worldEnabled	= true;

	/// <summary>
	/// Compile-time switches: code branching on these consts is decided at compile time.
	/// </summary>
	public const bool OPTION_SILENCE_AUDIO	= false;
	public const bool OPTION_EDITOR		= false;
	public const bool OPTION_SKIP_TUTORIAL	= false;
	public const bool OPTION_SKIP_SPLASH	= false;
	public const bool OPTION_SKIP_PICK_WORLD	= false;
	public const bool OPTION_SKIP_TO_GAME	= false;
	public const bool OPTION_LOG_PREFS		= false;
	public const bool OPTION_REFRESH_PREFS	= false;
	public const bool OPTION_REFRESH_SAVE_XML	= false;
	public const bool OPTION_LOAD_VIA_PREFS	= false;
	public const bool OPTION_UNLOCK_ALL	= false;
	public const bool OPTION_SIMULATE_SD	= false;
	public const bool OPTION_DO_SPAWN_AI	= true;
	public const bool OPTION_DO_TRANSITION	= true;
	public const bool OPTION_USE_ALL_WEAPONS	= true;
	public const bool OPTION_ADS			= true;
	public const bool OPTION_CAP_CARS		= true;
	public const bool OPTION_DO_TILES		= true;
	
	public const string INT_TIME_PLAYED				= "int_time_played";
	public const string INT_TOTAL_COINS				= "int_total_coins";
	public const string BOOL_CUP_1ST				= "bool_cup_1st";
	public const string BOOL_RACE_BEAT				= "bool_race_beat";
	public const string BOOL_ELIM_BEAT				= "bool_elim_beat";
	public const string BOOL_BEAT_ZONE				= "bool_beat_zone";
	public const string BOOL_SOUND_OFF				= "bool_sound_off";
	public const string BOOL_MUSIC_OFF				= "bool_music_off";
	public const string BOOL_TUT_EDIT_RACER			= "bool_tut_edit_racer";
	public const string BOOL_TUT_EDIT_RACER_RACE	= "bool_tut_edit_racer_race";
	public const string BOOL_TUT_EDIT_RACER_CUP		= "bool_tut_edit_racer_cup";
	public const string BOOL_TUT_RACE				= "bool_tut_race";
	public const string BOOL_TUT_ELIM				= "bool_tut_elim";
	public const string BOOL_TUT_COIN				= "bool_tut_coin";
	public const string BOOL_TUT_BOOST				= "bool_tut_boost";
	public const string BOOL_TUT_MISSILE			= "bool_tut_missile";
	public const string BOOL_TUT_GAMEPLAY			= "bool_tut_gameplay";
	
	//PREFIXES 
	public const string INT_FIST_PREFIX				= "int_fists_";
	public const string BOOL_LOCK_PREFIX			= "bool_locked_";
	public const string BOOL_ZONE_BEAT_PREFIX		= "bool_zone_beat_";
	public const string INT_RACE_FIST_PREFIX		= "int_race_fist_";
	public const string INT_CHAL_FIST_PREFIX		= "int_chal_fist_";
	
	/// <summary>
	/// Created on the first add rather than at declaration, so the query methods treat null the
	/// same as an empty queue.
	/// </summary>
	private static List<WorldQueue> _worldQueue;
	public static void addWorldToQueue(string pWorld, string pLevel){
		if(_worldQueue == null) _worldQueue = new List<WorldQueue>();
		_worldQueue.Add(new WorldQueue(pWorld, pLevel));
	}
	
	public static int worldQueueLength(){
		if(_worldQueue == null) return 0;
		return _worldQueue.Count;
	}
	
	/// <summary>
	/// Returns the oldest entry, or null when the queue is empty. Passing false only peeks, so
	/// repeated calls return the same entry until one call passes true.
	/// </summary>
	public static WorldQueue getNextQueuedWorld(bool pRemove){
		if(_worldQueue == null || _worldQueue.Count < 1) return null;
		WorldQueue wq = _worldQueue[0];
		if(pRemove) _worldQueue.RemoveAt(0);
		return wq;
	}
	
	/// <summary>
	/// Empties the list from the end but keeps the list object, so later adds reuse it.
	/// </summary>
	public static void clearWorldQueue(){
		if(_worldQueue == null) return;
		while(_worldQueue.Count > 0){
			_worldQueue.RemoveAt(_worldQueue.Count - 1);
		}
	}
	
	private static List<TutorialQueue> _tutorialQueue;
	public static void addTutorialQueue(TutorialQueue pQueue){
		if(_tutorialQueue == null) _tutorialQueue = new List<TutorialQueue>();
		_tutorialQueue.Add(pQueue);
	}
	
	public static int tutorialQueueLength(){
		if(_tutorialQueue == null) return 0;
		return _tutorialQueue.Count;
	}
	
	/// <summary>
	/// Unlike the world queue, this always dequeues: each call consumes the front entry or returns
	/// null when none remain.
	/// </summary>
	public static TutorialQueue getNextTutorialQueue(){
		if(_tutorialQueue == null || _tutorialQueue.Count < 1) return null;
		TutorialQueue tq = _tutorialQueue[0];
		_tutorialQueue.RemoveAt(0);
		return tq;
	}
	
	public static void clearTutorialQueue(){
		if(_tutorialQueue == null) return;
		while(_tutorialQueue.Count > 0){
			_tutorialQueue.RemoveAt(_tutorialQueue.Count - 1);
		}
	}
	
	/// <summary>
	/// Only dispatches the open request; it does not remove entries, and it does nothing when the
	/// queue is empty. pPause travels in the event under the key "pause".
	/// </summary>
	public static void showTutorial(bool pPause = true){
		if(tutorialQueueLength() > 0) RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_open_tutorial", "pause", pPause));
	}
	
	/// <summary>
	/// Sets all three feature flags together, for example false to lock jumping, powers and world
	/// use during a tutorial.
	/// </summary>
	public static void setTutorialFlags(bool pBool){
		jumpEnabled = pBool;
		powerEnabled = pBool;
		worldEnabled = pBool;
	}
	
	
	/// <summary>
	/// Cached view state. _viewW and _viewH hold half the visible width and height at depth 0 and
	/// stay 0 until setDefaultView runs.
	/// </summary>
	private static Camera _viewCamera = null;
	private static float _viewW = 0;
	private static float _viewH = 0;
	public static float VIEW_W { get{ return _viewW; } }
	public static float VIEW_H { get{ return _viewH; } }
	
	public static void setViewCamera(Camera pCamera){ _viewCamera = pCamera; }
	/// <summary>
	/// Needs setViewCamera first. The viewport's bottom-left corner at depth 0 is negated to give
	/// the half-extents, which assumes the camera is centered on x and y zero. For example, a
	/// corner at (-8.89, -5) gives 8.89 and 5, so RATIO is about 1.778.
	/// </summary>
	public static void setDefaultView(){
		Vector3 pos = viewAtDepth(0);
		_viewW = pos.x * -1;
		_viewH = pos.y * -1;
		RATIO = _viewW / _viewH;
		
		// Enum.GetValues returns members in ascending order of their underlying values. The loop
		// stops at the first success, and a DEFAULT member ends it without assigning ASPECT.
		Array list = Enum.GetValues(typeof(ASPECT_RATIO));
		foreach(ASPECT_RATIO ratio in list){
			if(_checkAspectRatio(_viewW, _viewH, ratio)) break;
		}
	}
	
	/// <summary>
	/// Viewport z is a distance from the camera, so the camera's z is subtracted. A camera at z -10
	/// and pDepth 0 samples 10 units in front of it. Without a camera, a zero vector is returned,
	/// which makes setDefaultView divide zero by zero.
	/// </summary>
	public static Vector3 viewAtDepth(float pDepth){
		if(_viewCamera == null) return new Vector3();
		return _viewCamera.ViewportToWorldPoint(new Vector3(0, 0, pDepth - _viewCamera.transform.position.z));
	}
	
	/// <summary>
	/// Maps a screen position to world units centered on the view. The viewport range 0 to 1 is
	/// shifted to -0.5 to 0.5 and scaled by the full width, so the screen center gives 0 and the
	/// right edge gives _viewW. Needs both setViewCamera and setDefaultView first, since the camera
	/// is used without a null check.
	/// </summary>
	public static Vector3 worldAtScreenPoint(float pX, float pY, float pZ){
		Vector3 pos = _viewCamera.ScreenToViewportPoint(new Vector3(pX, pY, pZ));
		pos.x -= .5f;
		pos.y -= .5f;
		pos.x *= _viewW * 2;
		pos.y *= _viewH * 2;
		return pos;
	}
	
	/// <summary>
	/// Accepts a ratio within 0.01 of the target. For example, 1.7778 matches 16 by 9, while 1.6
	/// matches none of the three, and a NaN ratio fails every comparison.
	/// </summary>
	private static bool _checkAspectRatio(float pW, float pH, ASPECT_RATIO pRatio){
		float r = 0f;
		switch(pRatio){
			case ASPECT_RATIO.ASPECT_16X9:
				r = 16.0f / 9.0f;
				break;
			case ASPECT_RATIO.ASPECT_3X2:
				r = 3.0f / 2.0f;
				break;
			case ASPECT_RATIO.ASPECT_4X3:
				r = 4.0f / 3.0f;
				break;
			// DEFAULT matches unconditionally but leaves ASPECT unchanged.
			case ASPECT_RATIO.DEFAULT:
				return true;
		}
		float ratio = pW / pH;
		if(ratio > r - 0.01 && ratio < r + 0.01){
			ASPECT = pRatio;
			Debug.Log("Aspect: " + ASPECT);
			return true;
		}
		
		return false;
	}
}

/// <summary>
/// Immutable world and level pair queued by addWorldToQueue.
/// </summary>
public class WorldQueue {
	private string _worldId;
	private string _levelId;
	public WorldQueue(string pWorld, string pLevel){
		_worldId = pWorld;
		_levelId = pLevel;
	}
	public string worldId { get{ return _worldId; } }
	public string levelId { get{ return _levelId; } }
}

/// <summary>
/// One tutorial step, built from a dictionary. Its fields are read-only after construction.
/// </summary>
public class TutorialQueue {
	private TUTORIAL_TYPE _type;
	private TUTORIAL_GOAL _goal;
	private TUTORIAL_DIR _dir;
	
	private string _text;
	private string _subtext;
	private string _image;
	
	private float _x;
	private float _y;
	private float _time;
	private float _delay;
	private float _closeDelay;
	
	private bool _flagClick;
	private bool _flagPause;
	private bool _flagUnpause;
	private bool _flagSplashClose;
	
	/// <summary>
	/// Every key is optional; an absent key gives the default assigned just before its check.
	/// Values are unboxed with direct casts, so enums need a boxed int, positions and times a boxed
	/// float, and flags a boxed bool. A boxed double or long throws InvalidCastException, as does a
	/// null dictionary.
	/// </summary>
	public TutorialQueue(Dictionary<string, object> pDict){
		_type = TUTORIAL_TYPE.BIG;
		if(pDict.ContainsKey("type")) _type = (TUTORIAL_TYPE)(int)pDict["type"];
		
		_goal = TUTORIAL_GOAL.CLICK;
		if(pDict.ContainsKey("goal")) _goal = (TUTORIAL_GOAL)(int)pDict["goal"];
		
		_dir = TUTORIAL_DIR.NONE;
		if(pDict.ContainsKey("dir")) _dir = (TUTORIAL_DIR)(int)pDict["dir"];
		
		_text = string.Empty;
		if(pDict.ContainsKey("text")) _text = (string)pDict["text"];
		
		_subtext = string.Empty;
		if(pDict.ContainsKey("subtext")) _subtext = (string)pDict["subtext"];
		
		_image = string.Empty;
		if(pDict.ContainsKey("image")) _image = (string)pDict["image"];
		
		_x = 0;
		if(pDict.ContainsKey("x")) _x = (float)pDict["x"];
		
		_y = 0;
		if(pDict.ContainsKey("y")) _y = (float)pDict["y"];
		
		// -1 is the default when no time is given, unlike the other timings, which default to 0.
		_time = -1f;
		if(pDict.ContainsKey("time")) _time = (float)pDict["time"];
		
		_delay = 0f;
		if(pDict.ContainsKey("delay")) _delay = (float)pDict["delay"];
		
		_closeDelay = 0f;
		if(pDict.ContainsKey("closeDelay")) _closeDelay = (float)pDict["closeDelay"];
		
		// Click and pause default to true; unpause and splash-close default to false.
		_flagClick = true;
		if(pDict.ContainsKey("flagClick")) _flagClick = (bool)pDict["flagClick"];
		
		_flagPause = true;
		if(pDict.ContainsKey("flagPause")) _flagPause = (bool)pDict["flagPause"];
		
		_flagUnpause = false;
		if(pDict.ContainsKey("flagUnpause")) _flagUnpause = (bool)pDict["flagUnpause"];
		
		_flagSplashClose = false;
		if(pDict.ContainsKey("flagSplashClose")) _flagSplashClose = (bool)pDict["flagSplashClose"];
		
	}
	
	public TUTORIAL_TYPE type { get{ return _type; } }
	public TUTORIAL_GOAL goal { get{ return _goal; } }
	public TUTORIAL_DIR dir { get{ return _dir; } }
	
	public string text { get{ return _text; } }
	public string subtext { get{ return _subtext; } }
	public string image { get{ return _image; } }
	
	public float x { get{ return _x; } }
	public float y { get{ return _y; } }
	public float time { get{ return _time; } }
	public float delay { get{ return _delay; } }
	public float closeDelay { get{ return _closeDelay; } }
	
	public bool flagClick { get{ return _flagClick; } }
	public bool flagPause { get{ return _flagPause; } }
	public bool flagUnpause { get{ return _flagUnpause; } }
	public bool flagSplashClose { get{ return _flagSplashClose; } }
}
