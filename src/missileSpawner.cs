/*
 * Spawns scripted bottle rockets at a car at seeded-random intervals during a race. The
 * constructor maps the id to a seed and a difficulty level, and the level sets the wait range and
 * spawn chance. The spawner starts in INIT with a first wait drawn. event_start_race moves it to
 * NORMAL, where update counts that wait down, and event_cross_finish moves it to OFF. Each
 * listener removes itself after its first call.
 */
using UnityEngine;

public class MissileSpawner : Element
{	
	private Random				_random;
	private Car 				_car;
	
	private float			 	_spawnTimeMin = 0.5f;
	private float			 	_spawnTimeMax = 1;
	private float			 	_spawnChance = 0.6f;
	
	private SPAWNER_STATE		_state;
	private float				_spawnTimer;
	private	WMSeededRandom		_seededRandom;

	public MissileSpawner (Car pCar, string pId) : base (WMUtils.dictionaryFromStringsandValues("id", "missileSpawner"))
	{
		// An id matching no case keeps seed 0 and level 0.
		int seed = 0;
		int level = 0;
		
		switch(pId)
		{
			case "danville_missile_level_1":
				seed = 1;
			break;
			case "danville_missile_level_2":
				seed = 2;
				level = 1;
			break;
			case "gravity_falls_missile_level_1":
				seed = 3;
			break;
			case "gravity_falls_missile_level_2":
				seed = 4;
                level = 1;
			break;
			case "lab_rats_missile_level_1":
				seed = 5;
			break;
			case "lab_rats_missile_level_2":
				seed = 6;
                level = 1;
			break;
			case "kickin_it_missile_level_1":
				seed = 7;
			break;
			case "kickin_it_missile_level_2":
				seed = 8;
                level = 1;
			break;
			case "mighty_med_missile_level_1":
				seed = 9;
			break;
			case "mighty_med_missile_level_2":
				seed = 10;
                level = 1;
			break;
			case "lothal_missile_level_1":
				seed = 20;
                level = 2;
			break;
			case "lothal_missile_level_2":
				seed = 21;
                level = 3;
			break;
		}
		
		_seededRandom = new WMSeededRandom(seed);
		// Every level maps to a case, so the field initialisers are always replaced; level 3, for
		// example, waits 0.3 to 0.4 s and spawns on 80 % of rolls.
		switch(level)
		{
		    case 0: _spawnTimeMin = 0.75f; _spawnTimeMax = 1; _spawnChance = 0.6f; break;
		    case 1: _spawnTimeMin = 0.50f; _spawnTimeMax = 0.75f; _spawnChance = 0.7f; break;
		    case 2: _spawnTimeMin = 0.40f; _spawnTimeMax = 0.50f; _spawnChance = 0.75f; break;
		    case 3: _spawnTimeMin = 0.30f; _spawnTimeMax = 0.40f; _spawnChance = 0.80f; break;
		}
		
		_car						= pCar;
		// The state is set to OFF first so that INIT differs from it: _setState returns early on
		// an unchanged state and would then skip drawing the first wait.
		_state						= SPAWNER_STATE.OFF;
		
		_setState(SPAWNER_STATE.INIT);
		
		// Both handlers need this shared dispatcher, and dispose removes them in case the events
		// never arrive.
		RalnoTec.instance.dispatcher.addEventListener("event_start_race", _onRaceStart);
		RalnoTec.instance.dispatcher.addEventListener("event_cross_finish", _onCrossFinish);
	}
	
	public override void dispose ()
	{
		RalnoTec.instance.dispatcher.removeEventListener("event_start_race", _onRaceStart);
		RalnoTec.instance.dispatcher.removeEventListener("event_cross_finish", _onCrossFinish);
		_car				= null;
		base.dispose ();
	}
	
	public override void update (float dt)
	{		
		switch(_state)
		{
			case SPAWNER_STATE.INIT:
				_updateInit(dt);
			break;
			
			case SPAWNER_STATE.NORMAL:
				_updateNormal(dt);
			break;
			
			case SPAWNER_STATE.FAST:
				_updateFast(dt);
			break;
			
			case SPAWNER_STATE.OFF:
				_updateOff(dt);
			break;
		}
		
		base.update (dt);
	}

	private void _updateInit (float dt)
	{
	}
	
	private void _updateNormal (float dt)
	{
		_spawnTimer			-= dt;
		// The draws always come in the same order (spawn roll, direction if spawning, next wait),
		// so a given seed yields the same sequence of missiles; only their timing follows the
		// frame times.
		if (_spawnTimer <= 0)
		{
			float			rand	= _seededRandom.getRandomFloat(0, 1);
			// At level 0 a roll of 0.65 is not below 0.6, so no missile is fired, but a new wait
			// is still drawn.
			if (rand < _spawnChance)
			{
				_spawnMissile();
			}
			// The timer is set rather than added to, so any overshoot below zero in the last frame
			// is dropped.
			_spawnTimer			= _seededRandom.getRandomFloat(_spawnTimeMin, _spawnTimeMax);
		}
	}

	private void _updateFast (float dt)
	{
	}

	private void _updateOff (float dt)
	{
	}
	
	private void _setState (SPAWNER_STATE pState)
	{
		if (_state == pState)
		{
			return;
		}
		
		_state = pState;
		
		switch(_state)
		{
			case SPAWNER_STATE.INIT:
				_spawnTimer					= _seededRandom.getRandomFloat(_spawnTimeMin, _spawnTimeMax);
			break;
			
			case SPAWNER_STATE.NORMAL:
			break;
			
			case SPAWNER_STATE.FAST:
			break;
			
			case SPAWNER_STATE.OFF:
			break;
		}
	}
	
	private void _spawnMissile ()
	{
		ROCKET_DIRECTION	direction;
	
		// The 0 to 100 draw is split into four bands of 25, so a draw of 60 falls in the third
		// band and gives RIGHT.
		float randNumber	= _seededRandom.getRandomFloat(0f, 100f);
		if (randNumber < 25f)
		{
			direction		= ROCKET_DIRECTION.DOWN;
		}
		else if (randNumber < 50f)
		{
			direction		= ROCKET_DIRECTION.LEFT;
		}
		else if (randNumber < 75f)
		{
			direction		= ROCKET_DIRECTION.RIGHT;
		}
		else
		{
			direction		= ROCKET_DIRECTION.FRONT;
		}
		
		WeaponBottleRocketScripted rocket = new WeaponBottleRocketScripted(_car, direction);
		
		
		// The rocket becomes a child of this spawner.
		addElement(rocket);
	}
	
	private void _onRaceStart (WMEvent pEvent)
	{
		_setState(SPAWNER_STATE.NORMAL);
		
		RalnoTec.instance.dispatcher.removeEventListener("event_start_race", _onRaceStart);
	}

	private void _onCrossFinish (WMEvent pEvent)
	{
		_setState(SPAWNER_STATE.OFF);
		RalnoTec.instance.dispatcher.removeEventListener("event_cross_finish", _onCrossFinish);
	}
}
