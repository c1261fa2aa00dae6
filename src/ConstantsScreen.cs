/*
 * Defines the string identifiers for screens (SCREEN_) and for the flows that move between them
 * (FLOW_), plus the single FLOW_EVENT key. Every member is a public const string, so it is copied
 * into calling code at compile time and no instance is ever needed. Each value is the constant's
 * name in lower case, except FLOW_START_RACE. Code that compares against these strings therefore
 * has to go by the value, not by the name.
 */
using UnityEngine;

public class ConstantsScreen
{
	//UI Screens
	public const string FLOW_EVENT = "flow_event";

	/// <summary>
	/// Every SCREEN_ value starts with screen_ and every FLOW_ value with flow_, so the two groups
	/// never share a string even where names overlap, as with SCREEN_CONFIRM and FLOW_OPEN_CONFIRM.
	/// </summary>
	public const string SCREEN_GAMEPLAY = "screen_gameplay";
	public const string SCREEN_SPLASH = "screen_splash";
	public const string SCREEN_GAMEPLAY_MENU = "screen_gameplay_menu";
	public const string SCREEN_SELECT_WORLD = "screen_select_world";
	public const string SCREEN_SELECT_CUPS = "screen_select_cups";	
	public const string SCREEN_SELECT_RACE = "screen_select_race";
	public const string SCREEN_EDIT_RACER = "screen_edit_racer";	// This is the hub for Racers, they can tab over to the puppeteering and car screens from this screen
	public const string SCREEN_SELECT_CAR = "screen_select_car";	// Car Screen
	public const string SCREEN_SELECT_CHARACTER = "screen_select_character";	// Puppeteering Screen
	public const string SCREEN_SELECT_PERKS = "screen_select_perks";
	public const string SCREEN_TRANSITION = "screen_transition";
	public const string SCREEN_TUTORIAL = "screen_tutorial";
	public const string SCREEN_OPTIONS = "screen_options";
	public const string SCREEN_END_RACE = "screen_end_race";
	public const string SCREEN_END_COIN = "screen_end_coin";
	public const string SCREEN_END_TIME = "screen_end_time";
	public const string SCREEN_END_MISSILE = "screen_end_missile";
	public const string SCREEN_END_CUP = "screen_end_cup";
	/// <summary>
	/// This value extends SCREEN_END_CUP's value, so a prefix match on screen_end_cup would catch
	/// both screens.
	/// </summary>
	public const string SCREEN_END_CUP_FINAL = "screen_end_cup_final";
	
	/// <summary>
	/// Each screen from here to the end of the group has its own OPEN and CLOSE flow pair below,
	/// for example SCREEN_CONFIRM_RETRY with FLOW_OPEN_CONFIRM_RETRY and FLOW_CLOSE_CONFIRM_RETRY.
	/// </summary>
	public const string SCREEN_CONFIRM = "screen_confirm";
	public const string SCREEN_ABOUT = "screen_about";
	public const string SCREEN_POPUP = "screen_popup";
	public const string SCREEN_ELIM_MESSAGE = "screen_elim_message";
	public const string SCREEN_CONFIRM_RETRY = "screen_confirm_retry";
	public const string SCREEN_CONFIRM_END_ELIM = "screen_confirm_end_elim";
	public const string SCREEN_CONFIRM_SKIP_TUT = "screen_confirm_skip_tut";
	
	// UI Flows
	public const string FLOW_OPEN_GAMEPLAY_MENU = "flow_open_gameplay_menu";
	public const string FLOW_CLOSE_GAMEPLAY_MENU = "flow_close_gameplay_menu";
	public const string FLOW_CLOSE_SPLASH = "flow_close_splash";
	
	public const string FLOW_OPEN_SELECT_WORLD = "flow_open_select_world";
	
	// World to Racer Flows (and back)
	public const string FLOW_WORLD_TO_RACER = "flow_world_to_racer";
	public const string FLOW_RACER_TO_WORLD = "flow_racer_to_world";
		
	/// <summary>
	/// Each RACER_TO_ flow has a reverse _TO_RACER flow in the next group. The car flows say CARS,
	/// while the screen constant is SCREEN_SELECT_CAR.
	/// </summary>
	public const string FLOW_RACER_TO_PERKS = "flow_racer_to_perks";
	public const string FLOW_RACER_TO_CHARACTER = "flow_racer_to_character";
	public const string FLOW_RACER_TO_CARS = "flow_racer_to_cars";
	
	public const string FLOW_PERKS_TO_RACER = "flow_perks_to_racer";
	public const string FLOW_CHARACTER_TO_RACER = "flow_character_to_racer";
	public const string FLOW_CARS_TO_RACER = "flow_cars_to_racer";
	
	public const string FLOW_QUIT_GAME = "flow_quit_game";
	
	public const string FLOW_OPEN_OPTIONS = "flow_open_options";
	public const string FLOW_CLOSE_OPTIONS = "flow_close_options";
	
	public const string FLOW_RACE_COMPLETE = "flow_race_complete";

	public const string FLOW_RESET_DATA = "flow_reset_data";
	
	public const string FLOW_END_CUP = "flow_end_cup";
	
	public const string FLOW_OPEN_CONFIRM = "flow_open_confirm";
	public const string FLOW_CLOSE_CONFIRM = "flow_close_confirm";
	
	public const string FLOW_OPEN_ABOUT = "flow_open_about";
	public const string FLOW_CLOSE_ABOUT = "flow_close_about";
	
	public const string FLOW_OPEN_POPUP = "flow_open_popup";
	public const string FLOW_CLOSE_POPUP = "flow_close_popup";
	
	public const string FLOW_OPEN_ELIM_MESSAGE = "flow_open_elim_message";
	public const string FLOW_CLOSE_ELIM_MESSAGE = "flow_close_elim_message";
	
	/// <summary>
	/// CLOSE is listed before OPEN here and in the next pair; the order of const declarations has
	/// no effect.
	/// </summary>
	public const string FLOW_CLOSE_CONFIRM_RETRY = "flow_close_confirm_retry";
	public const string FLOW_OPEN_CONFIRM_RETRY = "flow_open_confirm_retry";
	
	public const string FLOW_CLOSE_CONFIRM_END_ELIM = "flow_close_confirm_end_elim";
	public const string FLOW_OPEN_CONFIRM_END_ELIM = "flow_open_confirm_end_elim";
	
	public const string FLOW_OPEN_CONFIRM_SKIP_TUT = "flow_open_confirm_skip_tut";
	public const string FLOW_CLOSE_CONFIRM_SKIP_TUT = "flow_close_confirm_skip_tut";
	
	public const string FLOW_OPEN_TUTORIAL = "flow_open_tutorial";
	public const string FLOW_CLOSE_TUTORIAL = "flow_close_tutorial";
	
	/// <summary>
	/// The value is flow_open_start_race, not flow_start_race as the name suggests, so compare
	/// against this constant rather than a string typed from the name.
	/// </summary>
	public const string FLOW_START_RACE = "flow_open_start_race";
}
