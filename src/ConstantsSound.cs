/*
 * Defines the names of sound effects (SOUND_) and music tracks (MUSIC_) as public const strings,
 * so callers refer to a clip by constant. Several values differ from their constant names, so any
 * lookup goes by the value.
 */
using UnityEngine;

public class ConstantsSound
{
	public const string SOUND_BUBBLES = "bubbles";
	/// <summary>
	/// The value is spelled car_woosh, without the h in the constant's name.
	/// </summary>
	public const string SOUND_CAR_WHOOSH = "car_woosh";
	public const string SOUND_FAIRY = "fairy";
	public const string SOUND_FAN_GET = "fan_get";
	public const string SOUND_FAN_POWER = "fan_power";
	public const string SOUND_FIRE = "fire";
	public const string SOUND_HIT_BLOCK = "hit_block";
	public const string SOUND_HIT_GENERIC_1 = "hit_generic_1";
	public const string SOUND_HIT_GENERIC_2 = "hit_generic_2";
	public const string SOUND_HIT_GENERIC_3 = "hit_generic_3";
	public const string SOUND_SHING = "shing";
	public const string SOUND_WOOSH_1 = "woosh_1";
	public const string SOUND_WOOSH_2 = "woosh_2";
	public const string SOUND_ZAP = "zap";
	public const string SOUND_ZIP = "zip";
	public const string SOUND_BELL = "bell";
	/// <summary>
	/// The value is button_new, not button.
	/// </summary>
	public const string SOUND_BUTTON = "button_new";
	public const string SOUND_GONG = "gong";
	public const string SOUND_CHAR_BUTTON_OVER = "character_button_over";
	public const string SOUND_CHAR_SELECT = "character_select";
	/// <summary>
	/// The value is thunder_short, not thunder.
	/// </summary>
	public const string SOUND_THUNDER = "thunder_short";
	public const string SOUND_SPLAT = "splat";
	public const string SOUND_SPRAY = "spray";
	public const string SOUND_TAZER = "tazer";
	public const string SOUND_SUPER = "super";
	public const string SOUND_ROAR = "roar";
	
	public const string MUSIC_SB3_MENU = "superbrawl3_menu";
	public const string MUSIC_FIGHT = "music_fight";
}
