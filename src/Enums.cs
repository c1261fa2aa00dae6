/// <summary>
/// Declares the integer-backed enumerations for perks, players, races, screens, tweens, weapons and
/// other game states. The first member of each is 0, and every later member counts up by one from
/// the member before it.
/// </summary>
public enum PERK_TYPE
{
    NONE = 0,
    SPEED_1,
    ACCELERATION_1,
    JUMP_1,
    BOOST_1,
    KAZ,
    SKYLAR,
    OLIVER,
    JACK,
    JERRY,
    MILTON,
    ADAM,
    BREE,
    CHASE,
    LEO,
    MAJOR_MONOGRAM,
    BALJEET,
    BUFORD,
    MANOTAUR,
    OCTAVIA,
    GNOME,
    EMPEROR_AWESOME,
    PAPA_DOOM,
    PRINCE_CASHMERE,
    NINJA_JUMP,
    NINJA_BOOST,
    NINJA_NOMICON,
    METAL_POWER,
    ACCELERATION_2,
    SPEED_2,
    JUMP_2,
    BOOST_2,
    ACCELERATION_3,
    SPEED_3,
    JUMP_3,
    BOOST_3,
    ROCKET,
    BOOT,
    NITRO,
    SHIELD,
    /// <summary>
    /// BANANA is implicitly 40 because the values count up from NONE = 0. Inserting a member above
    /// any entry shifts every later value.
    /// </summary>
    BANANA
}

/// <summary>
/// Thirteen players are numbered 0 to 12, so an unset field of this type reads as PLAYER_AGENT_P.
/// </summary>
public enum PLAYER_TYPE
{
    PLAYER_AGENT_P = 0,
    PLAYER_SUMO,
    PLAYER_PHINEAS,
    PLAYER_RANDY,
    PLAYER_WADDLES,
    PLAYER_WANDER,
    PLAYER_SHARK,
    PLAYER_HATER,
    PLAYER_DIPPER,
    PLAYER_STEVE,
    PLAYER_EZRA,
    PLAYER_CHOPPER,
    PLAYER_STORM_TROOPER,
}

public enum POINTER_SWIPE
{
    NONE = 0,
    LEFT,
    RIGHT,
    UP,
    DOWN
}


public enum PROPERTY
{
    UNKNOWN = 0,
    PHINEAS_AND_FERB,
    GRAVITY_FALLS,
    LAB_RATS,
    KICKIN_IT,
    MIGHTY_MED,
    SW_LOTHAL,
}

public enum PauseCases
{
    INTERRUPT = 0,
    PAUSE_SCREEN,
    OPTIONS_SCREEN,
    TUTORIAL_SCREEN,
    MAIN,
    INTERSTITIAL,
    FOCUS
};

public enum RACE_TYPE
{
    RACE = 0,
    ELIM,
    BOOST,
    COIN_COLLECT,
    MISSILE,
    EXHIBITION_SPLASH,
    TUTORIAL,
    /// <summary>
    /// NONE is last, with value 7, so default(RACE_TYPE) is RACE, not NONE.
    /// </summary>
    NONE
};

public enum REQUIREMENT
{
    FISTS = 0,
    BEAT_RACE,
    BEAT_ELIM,
    BEAT_ZONE,
    COINS,
    CUP_1ST,
    UNLOCKED,
    PURCHASE,    
};

public enum ROCKET_DIRECTION
{
    DOWN = 0,
    LEFT,
    RIGHT,
    FRONT
}

/// <summary>
/// There is no access modifier, so this enum is internal to its assembly.
/// </summary>
enum ROCKET_STATE
{
    NONE = 0,
    FIRED,
    EXPLODE,
    SHRINK,
};

public enum SCREEN_STATE
{
    IN = 0,
    OPEN,
    CLOSE,
    /// <summary>
    /// NONE is 3, so the default state is IN.
    /// </summary>
    NONE
};

public enum SPAWNER_STATE
{
    INIT = 0,
    NORMAL,
    FAST,
    OFF
};

public enum SoundActiveCases
{
    INTERRUPT = 0,
    FOCUS,
    HEADPHONES,
    TUTORIAL_SCREEN,
    ABOUT_SCREEN,
    PAUSE_SCREEN,
    OPTION_SCREEN,
    GUIDED_ACCESS,
    INTERSTITIAL,
    ELIM_MESSAGE
}

public enum TILE_TYPE
{
    STRAIGHT = 0,
    FINISH
}

public enum TRACK_STATE
{
    /// <summary>
    /// There are no explicit values: CHALLENGE is 0 and RACE is 1.
    /// </summary>
    CHALLENGE,
    RACE
}

public enum TUTORIAL_DIR
{
    FORCE_RIGHT = 0,
    FORCE_LEFT,
    /// <summary>
    /// NONE is 2, after the two forced directions.
    /// </summary>
    NONE,
};

public enum TUTORIAL_GOAL
{
        CLICK = 0,
        SWIPE,
        JUMP,
        POWER      
};

public enum TUTORIAL_TYPE
{
        BIG = 0,
        POPUP
};

public enum TWEEN_CONTROL_EASE
{
    LINEAR = 0,
    OUT,
    IN
};

public enum TWEEN_DIR
{
    TOP = 0,
    TOP_RIGHT,
    RIGHT,
    BOTTOM_RIGHT,
    BOTTOM,
    BOTTOM_LEFT,
    LEFT,
    TOP_LEFT
};

public enum TWEEN_MONO
{
    LINEAR = 0,   
    OUT,
    IN,
    BOUNCE_OUT,
    BOUNCE_IN,
    QUAD
};

public enum WEAPON_TYPE
{
    BOTTLE_ROCKET = 0,
    NITRO_BOOST,
    BANANA,
    THE_BOOT,
    SHIELD,
    /// <summary>
    /// NONE is 5, after the five weapons, so a zeroed field means BOTTLE_ROCKET.
    /// </summary>
    NONE,
};

public enum WORLD_GAMEPLAY_STATE
{
    PRE = 0,
    IDLE,
    RESET,
    NONE
};
