/*
 * Runs one race session: the constructor reads the queued world and track definitions, publishes
 * their ids and race type to the shared runtime store, loads the background and enters PRE, which
 * builds the track and cars. Each frame, update runs the countdown, spawns track elements ahead of
 * the player car, advances tweens, elements and the camera, applies shake, and refreshes placement
 * and lap time until the race ends. Dispatcher events feed back in: boosts and shakes drive the
 * camera, and falls, missile hits and boost pads bump counters. A finish or the player's
 * elimination calls _doFinish to score and move to the end flow, while on a looping track a finish
 * fades and passes through RESET back to IDLE for another lap.
 */
using LitJson;

using System;
using System.Collections.Generic;
using UnityEngine;

using Disney.DMOAnalytics;

using Random = UnityEngine.Random;

/// <summary>
/// Relies on the World base for _elementManager, the camera tween flags and the listener add/remove
/// hooks that it overrides.
/// </summary>
public class WorldGameplay : World
{
    private CarCamera				 _camera;
    /// <summary>
    /// Tween target holding named floats. "fov" is pushed to the camera every frame, and the camera
    /// vector, offset and distance keys are filled in _doFinish so end-of-race tweens can animate
    /// them.
    /// </summary>
    private WMData                   _cameraData;

    private TrackData			     _trackData;
    private Track				     _track;

    private Car[]				     _cars;
    private EditorCursor             _cursor;
    private Transform                _cameraParent;

    /// <summary>
    /// Chosen from the world dictionary by the queued world id; the track definition below is read
    /// from its tracks, and scoring writes fistsReq and fistsEarned back into it.
    /// </summary>
    private WorldDefData             _xmlWorldData;
    private TrackDefData             _xmlTrackData;

	private ParticleSystem			 _airParticles;

    /// <summary>
    /// Countdown seconds left before the race starts; PRE sets it to 5 and IDLE sets it to 0.
    /// </summary>
    private float				_preTimer		= 5;
    /// <summary>
    /// Starts as NONE so the first _setState(PRE) differs from it and is not skipped by the
    /// equality check.
    /// </summary>
    private WORLD_GAMEPLAY_STATE _state;

    /// <summary>
    /// Camera position captured at construction, so _destroyTrack can put the camera back where it
    /// began.
    /// </summary>
    private Vector3				 _cameraOrigin;
	private Vector3				 _cameraShake;
    /// <summary>
    /// Seconds of shake left; _doShake caps it at 0.5 and boosting pins it there each frame.
    /// </summary>
    private float                _shakeTime;
    private float                _shakeMag;

	/// <summary>
	/// While true, update refills _shakeTime every frame, so the shake lasts for the whole boost.
	/// </summary>
	private bool				 _boosting;
    /// <summary>
    /// Set once the countdown hands over to IDLE; lap time only accumulates after that.
    /// </summary>
    private bool                 _raceStarted;
    /// <summary>
    /// Stops placement and lap-time updates, and makes the death and boost counters ignore further
    /// hits.
    /// </summary>
    private bool                 _raceEnded;
    /// <summary>
    /// Set while a looping track fades between laps, so a second finish crossing in that window is
    /// ignored.
    /// </summary>
    private bool                 _raceRestarting;
    /// <summary>
    /// Highest track tile index whose elements have been spawned; -1 means none yet, so the first
    /// check spawns tile 0.
    /// </summary>
    private int                  _furthestSpawnedElements;
    /// <summary>
    /// Only filled for ELIM tracks; each obstacle is reset when a looping lap is crossed.
    /// </summary>
    private EnvironmentObstacle[]_environmentObstacles;
    /// <summary>
    /// One z position per car, in the same order as _cars; the array is placed in the runtime store
    /// and rewritten in place each frame.
    /// </summary>
    private float[]              _carPosArray;

    public WorldGameplay()
    {
        // The main camera object comes from the runtime store by key; its CarCamera component
        // drives the race view.
        GameObject rCamera             = (GameObject)RalnoTec.instance.getObject("object_main_camera");
        _camera				           = rCamera.GetComponent<CarCamera>();

        rCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;

        // Button raycasting is off for the whole session; dispose turns it back on.
        ConstantsApp.DO_BUTTON_RAYCAST = false;

        Debug.Log("DO RAYCAST: " + ConstantsApp.DO_BUTTON_RAYCAST);

        // The air particle system is a child of the camera and emits for the whole session.
        ParticleSystem rAirParticles    = rCamera.transform.GetComponentInChildren<ParticleSystem>();
        rAirParticles.enableEmission    = true;

        _cursor                         = null;

        _cameraData                     = new WMData();
        _cameraData.setFloat("fov", 60);
        // The parent is kept as well as the position, because _destroyTrack restores both.
        _cameraOrigin					= _camera.transform.position;
        _cameraParent                   = _camera.transform.parent;

        // Best lap and lap count are zeroed once per session; _setTrackStats leaves them alone, so
        // laps keep counting across looping resets.
        RalnoTec.instance.setFloat("float_best_lap", 0);
        RalnoTec.instance.setInt("int_laps", 0);

        WorldQueue rNext                = ConstantsApp.getNextQueuedWorld(true);
        // The world definition is found by the queued world id, then the track by the queued level
        // id inside that world.
        _xmlWorldData                   = (RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>)[rNext.worldId];
        _xmlTrackData                   = _xmlWorldData.tracks[rNext.levelId];

        // The property enum is stored as an int so other code can read the current map without the
        // definition objects.
        RalnoTec.instance.setInt("int_map_property", (int)ConstantsGameplay.xmlStringToProperty(_xmlWorldData.id));
        RalnoTec.instance.setInt("int_race_type", (int)_xmlTrackData.type);
        RalnoTec.instance.setString("string_que_track", _xmlTrackData.id);
        RalnoTec.instance.setString("string_que_world", _xmlWorldData.id);

        string rWorldPath = "Prefabs/BG/";
        // Builds the background prefab path as "Prefabs/BG/" plus a per-property folder plus
        // "/background". An unmatched id only logs and leaves the path as
        // "Prefabs/BG//background".
        switch (ConstantsGameplay.xmlStringToProperty(_xmlWorldData.id))
        {
            case PROPERTY.PHINEAS_AND_FERB : { rWorldPath += "danville"; break; }
            case PROPERTY.GRAVITY_FALLS : { rWorldPath += "gravity_falls"; break; }
            case PROPERTY.KICKIN_IT : { rWorldPath += "kickin_it"; break; }
            case PROPERTY.LAB_RATS : { rWorldPath += "lab_rats"; break; }
            case PROPERTY.MIGHTY_MED : { rWorldPath += "mighty_med"; break; }
            case PROPERTY.SW_LOTHAL : { rWorldPath += "lothal"; break; }
            default:
                Debug.LogError("[WorldGameplay](new) Unrecognized scene id."); break;
        }
        rWorldPath += "/background";

        // The background is added as a plain Element built from an "asset" dictionary entry.
        _elementManager.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] { "asset", rWorldPath })));

        // Challenge and tutorial tracks destroy the scene object tagged "Gameplay"; ELIM keeps it
        // and gathers its EnvironmentObstacle children so they can be reset each looping lap.
        switch (_xmlTrackData.type)
        {
            case RACE_TYPE.BOOST :
            case RACE_TYPE.COIN_COLLECT :
            case RACE_TYPE.MISSILE :
            case RACE_TYPE.TUTORIAL      : { UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("Gameplay")); break; }
            case RACE_TYPE.ELIM          : { _environmentObstacles = GameObject.FindGameObjectWithTag("Gameplay").GetComponentsInChildren<EnvironmentObstacle>(); break; }
            default                      :
                break;
        }

        // Passes false only on the tutorial track and true for every other race type.
        ConstantsApp.setTutorialFlags(_xmlTrackData.type != RACE_TYPE.TUTORIAL);

        // Emitters and the race speed are set before entering PRE, because PRE builds the track
        // and cars at once.
        _setupEmitters();
        _setRaceSpeed();

        _state = WORLD_GAMEPLAY_STATE.NONE;
        // Entering PRE builds the track, resets stats and spawns the first tiles, so this must run
        // after the definitions above are loaded.
        _setState(WORLD_GAMEPLAY_STATE.PRE);
    }

    public override void dispose()
    {
        // Restores the button raycasting that the constructor turned off.
        ConstantsApp.DO_BUTTON_RAYCAST = true;

        _camera = null;
        _cameraData.dispose();
        _cameraData = null;

        // The track data is disposed before the reference is dropped; the Track and cars are only
        // released here.
        _trackData.dispose();
        _trackData = null;
        _track = null;

        _cars = null;
        _cursor = null;

        _cameraParent = null;

        _xmlWorldData = null;
        _xmlTrackData = null;

        _carPosArray = null;

        _environmentObstacles = null;

        base.dispose();
    }

    //-------------------------------- PRIVATE METHODS --------------------------------//

    private void _setTrackStats()
    {
        // Resets every per-run counter and flag; called on PRE and on each RESET, so a looping lap
        // starts with placement 1 and no coins, deaths or fists.
        RalnoTec.instance.setInt("int_placement",1);
		RalnoTec.instance.setInt("int_coins",0);
        RalnoTec.instance.setInt("int_boosts_hit",0);
        RalnoTec.instance.setInt("int_deaths",0);
        RalnoTec.instance.setInt("int_fists",0);
        RalnoTec.instance.setInt("int_coin_reward",0);
        RalnoTec.instance.setFloat("float_lap_time",0);
        // Reads _cars, so on PRE this must come after _buildTrack has created the cars.
        RalnoTec.instance.setInt("int_cars", _cars.Length);
        // -1 makes the next _testSpawnElements call start spawning again from tile 0.
        _furthestSpawnedElements = -1;

        _shakeTime = 0;
        _shakeMag = 0;

        _raceStarted = false;
        _raceEnded = false;
        // Clearing _raceEnded and _raceRestarting here is what lets a RESET lap score and finish
        // again.
        _raceRestarting = false;

        _boosting = false;

        _camera.resetCamera();
    }

    private void _setRaceSpeed()
    {
        // Default speed multiplier is 1.0; only ELIM tracks start faster, at 1.10.
        float rSpeed = 1.0f;

        switch (_xmlTrackData.type)
        {
            case RACE_TYPE.ELIM : { rSpeed = 1.10f; break; }
            default             : break;
        }

        RalnoTec.instance.setFloat("float_race_speed", rSpeed);
    }

    /// <summary>
    /// Multiplies the stored race speed by pPercent and passes the product to modifyFloat. Example:
    /// a stored 1.10 with pPercent 0.10 passes 0.11.
    /// </summary>
    private void _modifyRaceSpeed(float pPercent)
    {
        float rSpeed = RalnoTec.instance.getFloat("float_race_speed");

        float rNewSpeed = rSpeed * pPercent;

        RalnoTec.instance.modifyFloat("float_race_speed", rNewSpeed);
    }

    private void _destroyTrack()
    {
        // Restores the camera position and parent saved by the constructor before the track is
        // torn down.
        _camera.transform.position = _cameraOrigin;
        _camera.transform.parent = _cameraParent;

        // Stops every running tween, so no tween touches the track or cars after they are
        // disposed.
        World.tween.stopAllTweens();

        _elementManager.removeElement(_track);
        _track.dispose();
        _track = null;
        _trackData = null;

        // Cars are disposed and removed from the element manager from the last index down to 0,
        // and each slot is then nulled.
        int rLen = _cars.Length;
        while(rLen-- > 0)
        {
            _cars[rLen].dispose();
            _elementManager.removeElement(_cars[rLen]);
            _cars[rLen] = null;
        }
    }

    private void _buildTrack()
    {
        // Track layout comes from an XML resource at "Data/Levels/" + dataRoot + "/" + data,
        // parsed into a new TrackData of the track's race type.
        _trackData = new TrackData(_xmlTrackData.type, string.Empty);
        string rXml = "Data/Levels/" + _xmlWorldData.dataRoot + "/" + _xmlTrackData.data;
        _trackData.parseSaveXML(WMUtils.createXml(RalnoTec.instance.assets.loadResourceText(rXml)));

        // Car 0 is normally player controlled; on the exhibition splash track it is an AI, so the
        // splash plays without input.
        CAR_CONTROL rFirstCar = CAR_CONTROL.PLAYER;
        if (_xmlTrackData.type == RACE_TYPE.EXHIBITION_SPLASH) { rFirstCar = CAR_CONTROL.AI; }

        // One car per AI entry plus car 0. Example: 5 AI entries give 6 cars, cut to 3 when
        // isStandardDevice returns true.
        int rCarCount  = _xmlTrackData.ai.Count + 1;
        if (WMUtils.isStandardDevice() && rCarCount > 3) { rCarCount = 3; }

        _carPosArray = new float[rCarCount];

        _cars = new Car[rCarCount];

        int rCt = 0;
        // Car 0 uses the car and character saved in the persisted preferences.
        _addCar(rCt, rFirstCar, ConstantsGameplay.xmlStringToCarType(DataCloud.instance.getString("string_pref_car")), ConstantsGameplay.xmlStringToPlayerType(DataCloud.instance.getString("string_pref_char")));

        // The camera follows car 0 from the start.
        _camera.setTarget(_cars[rCt].root);
        _carPosArray[rCt] = _cars[rCt].pos.z;

        // Pool of character ids for AI cars; picks are removed as they are used, so no two cars in
        // a race share one.
        List<string> rChars = new List<string>{
            "id_character_sumo",
            "id_character_agent_p",
            "id_character_phineas",
            "id_character_randy_cunningham",
            "id_character_wander",
            "id_character_waddles",
            "id_character_lord_hater",
            "id_character_shark",
            "id_character_dipper",
            "id_character_steve"
        };

        List<string> rCars = new List<string>{
            "id_car_mighty_med_humvee",
            "id_car_pf_roller_coaster",
            "id_car_rocket_powered_bus",
            "id_car_golf_cart",
            "id_car_kickin_it",
            "id_car_lab_rats",
            "id_car_sylvia",
            "id_car_tank"
        };

        // Removes the player's own car and character from the pools; List.Remove does nothing if
        // the id is not listed.
        rCars.Remove(DataCloud.instance.getString("string_pref_car"));
        rChars.Remove(DataCloud.instance.getString("string_pref_char"));

        // Walks the AI entries only to count them; each new car gets a random car and character
        // from what is left in the pools. The loop stops once rCt reaches rCarCount, so extra
        // entries are skipped when the count was capped.
        foreach (AIDefData rData in _xmlTrackData.ai)
        {
            rCt++;
            if (rCt >= rCarCount) { break; }

            int rCharIndex = Random.Range(0, rChars.Count);
            int rCarIndex = Random.Range(0, rCars.Count);

            _addCar(rCt, CAR_CONTROL.AI, ConstantsGameplay.xmlStringToCarType(rCars[rCarIndex]), ConstantsGameplay.xmlStringToPlayerType(rChars[rCharIndex]));
            _carPosArray[rCt] = _cars[rCt].pos.z;

            rChars.RemoveAt(rCharIndex);
            rCars.RemoveAt(rCarIndex);
        }

        // Makes the position array available to other code through the runtime store under
        // "object_car_pos_array".
        RalnoTec.instance.setObject("object_car_pos_array", _carPosArray);

        // Marks car 0 as the player car for the Car class.
        Car.setPlayerCar(_cars[0]);

        // The Track is created after all cars exist and receives the full _cars array; its pool is
        // built straight away.
        _track = _elementManager.addElement(new Track(_trackData, _cars)) as Track;
        _track.buildPool();

		// The finish line z is published so other code can read it.
		RalnoTec.instance.setFloat("float_finish_z", _track.finishLine);
    }

    /// <summary>
    /// Registers one TravellingEmitter per effect id with its particle prefab path.
    /// </summary>
    private void _setupEmitters()
    {
        _setupEmitter("tape", "Prefabs/Effects/ParticleTape");
        _setupEmitter("splinters", "Prefabs/Effects/ParticleSplinter");
        _setupEmitter("splintersDark", "Prefabs/Effects/ParticleSplinterDark");
        _setupEmitter("door1", "Prefabs/Effects/ParticleDoor1");
        _setupEmitter("door2", "Prefabs/Effects/ParticleDoor2");
        _setupEmitter("door3", "Prefabs/Effects/ParticleDoor3");
        _setupEmitter("hay1", "Prefabs/Effects/ParticleHay1");
        _setupEmitter("hay2", "Prefabs/Effects/ParticleHay2");
        _setupEmitter("crate", "Prefabs/Effects/ParticleCrate");
    }

    private void _setupEmitter(string pId, string pAsset)
    {
        _elementManager.addElement(new TravellingEmitter(pId, pAsset));
    }

    private void _testSpawnElements()
    {
        // Tile index is the distance past the element threshold divided by 18 and floored, with
        // lower z counting as further along. Example: if car 0's z minus elementDistance is -40,
        // the tile is floor(40 / 18) = 2, so tiles 0, 1 and 2 spawn when starting from -1.
        int rTestElement = Mathf.FloorToInt((-(_cars[0].pos.z - ConstantsGameplay.elementDistance)) / 18f);

        // Spawns every tile between the last spawned one and the target, so a big jump in one
        // frame still fills each tile in order.
        while (_furthestSpawnedElements < rTestElement)
        {
            _furthestSpawnedElements++;
            _track.spawnElementsAtTile(_furthestSpawnedElements);
        }
    }

    private Car _addCar(int pIndex, CAR_CONTROL pControl, CAR_TYPE pCar, PLAYER_TYPE pPlayer)
    {
        // The Car is built through Activator with the track reference as it stands now, its index,
        // control mode, car and player type, and the shared car array.
        _cars[pIndex] = Activator.CreateInstance(typeof(Car), _track, pIndex, pControl, pCar, pPlayer, _cars) as Car;
        _elementManager.addElement(_cars[pIndex]);

        return _cars[pIndex];
    }

    //-------------------------- SETTERS/GETTERS/FORCED METHODS ------------------------//

    public void _setState(WORLD_GAMEPLAY_STATE pState)
    {
        // Re-entering the current state is ignored, so each state's setup runs only on an actual
        // change.
        if (_state == pState) { return; }
        _state = pState;

        switch (_state)
        {
            case WORLD_GAMEPLAY_STATE.PRE :
            {
                // PRE builds the track and cars, resets stats in that order, and spawns the first
                // tiles before update runs.
                _preTimer = 5.0f;

                _buildTrack();
                _setTrackStats();

                _testSpawnElements();
                break;
            }
            case WORLD_GAMEPLAY_STATE.IDLE :
            {
                // Entering IDLE ends the countdown and lets lap time start accumulating.
                _preTimer = 0.0f;
                _raceStarted = true;
                break;
            }
            case WORLD_GAMEPLAY_STATE.RESET :
            {
                // RESET resets stats, rebuilds the track and moves every car back to the start; on
                // ELIM it also raises each car's AI difficulty and scales the speed.
                _setTrackStats();
                _track.rebuildTrack();

                for (int i = 0; i < _cars.Length; i++)
                {
                    _cars[i].moveToStart(0f);
                    if (_xmlTrackData.type == RACE_TYPE.ELIM) { _cars[i].increaseAIDifficulty(); }
                }

                if (_xmlTrackData.type == RACE_TYPE.ELIM) { _modifyRaceSpeed(0.10f); }

                // RESET is transient: it changes straight to IDLE, so update never sees the RESET
                // state.
                _setState(WORLD_GAMEPLAY_STATE.IDLE);
                break;
            }
            default : break;
        }
    }

    //---------------------------------- OVERRIDES -------------------------------//

    public override void update(float dt)
    {
        // While paused nothing advances, including tweens, elements, the camera and the lap timer.
        if (Main.isPaused) { return; }

        switch (_state)
        {
            case WORLD_GAMEPLAY_STATE.PRE:
            {
                // The countdown waits while the world is disabled, so the timer holds at its
                // current value.
                if (!ConstantsApp.worldEnabled) { break; }

                float rCount = _preTimer;
                _preTimer -= dt;

                // Fires one countdown event each time the timer crosses a whole second at or below
                // 3, carrying the floor of the previous value. Example: 3.01 to 2.99 sends 3, then
                // 2, then 1, and 0.01 to -0.01 sends 0 in the same frame the race starts. A frame
                // that skips several whole seconds sends only one event.
                if (_preTimer <= 3.0f && Mathf.Floor(rCount) > Mathf.Floor(_preTimer))
                {
                    RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_countdown", "time", Mathf.Floor(rCount)));
                }

                // When the timer runs out the start event is sent, the tutorial steps are queued
                // on the tutorial track, and the state moves to IDLE.
                if (_preTimer <= 0.0f)
                {
                    RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_start_race"));
                    if (_trackData.type == RACE_TYPE.TUTORIAL) { _doGameplayTutorial(); }
                    _setState(WORLD_GAMEPLAY_STATE.IDLE);
                }

                break;
            }
            case WORLD_GAMEPLAY_STATE.IDLE : break;
            case WORLD_GAMEPLAY_STATE.RESET : break;
            default : break;
        }

        // Spawning runs every frame in every state, following car 0 as it moves.
        _testSpawnElements();

        World.tween.update(dt);
        _elementManager.update(dt);
        _camera.timedUpdate(dt);
        // The fov is read from _cameraData each frame, so the boost tweens on "fov" show up here.
        _camera.setFov(_cameraData.getFloat("fov"));

		// While boosting the shake timer is refilled every frame; after the boost it runs down for
		// up to 0.5 seconds.
		if (_boosting) { _shakeTime = 0.50f; }

        if (_shakeTime > 0)
        {
            _shakeTime -= dt;
            // Each axis gets its own random value times the current magnitude, and the shake goes
            // back to zero once the timer runs out.
            _cameraShake.x = (WMUtils.randomFloat() * _shakeMag);
            _cameraShake.y = (WMUtils.randomFloat() * _shakeMag);
            _cameraShake.z = (WMUtils.randomFloat() * _shakeMag);
        }
        else
        {
            _cameraShake.x = 0;
            _cameraShake.y = 0;
            _cameraShake.z = 0;
        }

        _camera.setShake(_cameraShake);

        if (!_raceEnded)
        {
            // Placement starts at last place and drops by one for each other car with a greater z
            // than car 0. Example: 4 cars, car 0 at z -50 and others at -60, -40 and -30 give 3 -
            // 2 = 1, so placement 2.
            int rPlacement = _cars.Length - 1;
            for (int i = 0; i < _cars.Length; i++)
            {
                _carPosArray[i] = _cars[i].pos.z;

                if ((i + 1 < _cars.Length) && (_cars[0].pos.z < _cars[i + 1].pos.z)) { rPlacement--; }
            }

            // The store is written only when the placement changes.
            if (RalnoTec.instance.getInt("int_placement") != (rPlacement + 1)) { RalnoTec.instance.setInt("int_placement", (rPlacement + 1)); }
            // Lap time grows by dt each frame, but only after the race has started.
            if (_raceStarted) { RalnoTec.instance.modifyFloat("float_lap_time", dt); }
        }
        else if (_flagCameraTweening || (!_flagCameraTweening && _flagDoLastUpdate))
        {
            // After the race ends, the tweened camera values are copied onto the camera while the
            // tween runs, plus once more after it stops if _flagDoLastUpdate is set, so the final
            // values land.
            _camera.cameraVector.x = _cameraData.getFloat("cameraX");
            _camera.cameraVector.y = _cameraData.getFloat("cameraY");
            _camera.cameraVector.z = _cameraData.getFloat("cameraZ");

            _camera.cameraOffset.x = _cameraData.getFloat("offsetX");
            _camera.cameraOffset.y = _cameraData.getFloat("offsetY");
            _camera.cameraOffset.z = _cameraData.getFloat("offsetZ");

            _camera.distance = _cameraData.getFloat("distance");

            // Clears the extra-update flag once it has been used, so the copying stops.
            if (!_flagCameraTweening) { _flagDoLastUpdate = false; }
        }

        // The debug log string is rebuilt every frame.
        _buildConstantLog();
    }

    //---------- TUTORIALS ----------//

    private void _checkTutorial(WMEvent pEvent)
    {
        // Each race type shows its intro card only while its persisted flag is true, then clears
        // the flag, so the card appears once. A cleared flag returns at once.
        switch (_xmlTrackData.type)
        {
            case RACE_TYPE.RACE : if (!DataCloud.instance.getBool("bool_tut_race")) { return; }
                ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
					                               "type", TUTORIAL_TYPE.BIG,
					                               "goal", TUTORIAL_GOAL.CLICK,
					                               "text", "RACE MODE!\n\nRace to first place!",
					                               "flagUnpause", true,
					                               "image", "Steer"
				                               })));
                ConstantsApp.showTutorial(true);
                DataCloud.instance.setBool("bool_tut_race", false);
                break;
            case RACE_TYPE.ELIM : if (!DataCloud.instance.getBool("bool_tut_elim")) { return; }
                ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
					                               "type", TUTORIAL_TYPE.BIG,
					                               "goal", TUTORIAL_GOAL.CLICK,
					                               "text", "ELIMINATION MODE!\n\nRace until you fall behind\nand get eliminated.",
					                               "flagUnpause", true,
					                               "image", "Steer"
				                               })));
                ConstantsApp.showTutorial(true);
                DataCloud.instance.setBool("bool_tut_elim", false);
                break;
            case RACE_TYPE.COIN_COLLECT : if (!DataCloud.instance.getBool("bool_tut_coin")) { return; }
                ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
					                               "type", TUTORIAL_TYPE.BIG,
					                               "goal", TUTORIAL_GOAL.CLICK,
					                               "text", "COIN CHALLENGE!\n\nGrab as many coins\nas you can.",
					                               "flagUnpause", true,
					                               "image", "CoinCollect"
				                               })));
                ConstantsApp.showTutorial(true);
                DataCloud.instance.setBool("bool_tut_coin", false);
                break;
            case RACE_TYPE.BOOST : if (!DataCloud.instance.getBool("bool_tut_boost")) { return; }
                ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
					                               "type", TUTORIAL_TYPE.BIG,
					                               "goal", TUTORIAL_GOAL.CLICK,
					                               "text", "BOOST CHALLENGE!\n\nHit as many boosts\nas you can.",
					                               "flagUnpause", true,
					                               "image", "Boost"
				                               })));
                ConstantsApp.showTutorial(true);
                DataCloud.instance.setBool("bool_tut_boost", false);
                break;
            case RACE_TYPE.MISSILE : if (!DataCloud.instance.getBool("bool_tut_missile")) { return; }
                ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
                                                    "type", TUTORIAL_TYPE.BIG,
                                                    "goal", TUTORIAL_GOAL.CLICK,
                                                    "text", "MISSILE MANIA\nCHALLENGE!\n\nAvoid the missiles as you\nrace to the finish.",
                                                    "flagUnpause", true,
                                                    "image", "Missile"
                })));
                ConstantsApp.showTutorial(true);
                DataCloud.instance.setBool("bool_tut_missile", false);
                break;
            default : break;
        }
    }

    /// <summary>
    /// Queues the five tutorial steps in order and shows them; it returns at once on any track that
    /// is not the tutorial.
    /// </summary>
    private void _doGameplayTutorial()
    {
        if (_xmlTrackData.type != RACE_TYPE.TUTORIAL) { return; }

        ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
			"type", TUTORIAL_TYPE.BIG,
			"goal", TUTORIAL_GOAL.CLICK,
			"text", "Welcome to\nCytera XD Grand Prix!\n\nLet's begin the tutorial.",
			"image", "Logo",
			"flagUnpause", true,
			"delay", 2f
		})));
        // The swipe step sits at x -2 and forces the right direction.
        ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
			"type", TUTORIAL_TYPE.POPUP,
			"goal", TUTORIAL_GOAL.SWIPE,
			"x", -2f,
			"text", "Swipe up to steer left\nand down to steer right. ",
			"subtext", "Swipe to Continue",
			"flagUnpause", true,
			"delay", 2f,
            "dir", TUTORIAL_DIR.FORCE_RIGHT
		})));
        // The jump and item steps are placed relative to the view size near opposite edges;
        // flagClick false leaves them to their goal actions.
        ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
			"type", TUTORIAL_TYPE.POPUP,
			"goal", TUTORIAL_GOAL.JUMP,
			"x", ConstantsApp.VIEW_W - 2f,
			"y", ConstantsApp.VIEW_H - 2f,
			"text", "Click this button to jump!",
			"subtext", "Tap the Button",
			"flagClick", false,
			"flagUnpause", true,
			"delay", 2f
		})));
        ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
			"type", TUTORIAL_TYPE.POPUP,
			"goal", TUTORIAL_GOAL.POWER,
			"x", -ConstantsApp.VIEW_W + 2f,
			"y", ConstantsApp.VIEW_H - 2f,
			"text", "When you have an item,\nTap this button to use it!",
			"subtext", "Tap the Button",
			"flagClick", false,
			"flagUnpause", true,
			"delay", 2f
		})));
        // The last step closes the splash with no close delay.
        ConstantsApp.addTutorialQueue(new TutorialQueue(WMUtils.dictionaryFromStringsandValues(new object[]{
			"type", TUTORIAL_TYPE.BIG,
			"goal", TUTORIAL_GOAL.CLICK,
			"text", "GREAT JOB!\n\nGet ready to race!",
			"image", "Logo",
			"flagUnpause", true,
			"delay", 2f,
			"flagSplashClose", true,
			"closeDelay", 0f
		})));
        ConstantsApp.showTutorial(true);
    }

    /// <summary>
    /// Builds a multi-line debug text of laps, track time and best time, plus the debug strings of
    /// car 0, the cursor and the track when each exists.
    /// </summary>
    private void _buildConstantLog()
    {
        string rLog = string.Empty;
        rLog += ("Laps: " + RalnoTec.instance.getInt("int_laps") + "\n" +
                "Track Time: " + WMUtils.convertFloatToTimeString(RalnoTec.instance.getFloat("float_lap_time")) + "\n" +
				"Best Time: " + WMUtils.convertFloatToTimeString(RalnoTec.instance.getFloat("float_best_lap")));

        // Checks for a non-empty array and a non-null car 0, since cars may not have been created
        // or may have been disposed.
        if (_cars.Length > 0 && _cars[0] != null) { rLog += (_cars[0].debugString + "\n"); }
        if (_cursor != null) { rLog += (_cursor.debugString + "\n"); }
        if (_track != null) { rLog += (_track.debugString + "\n"); }

        RalnoTec.instance.setString("string_const_log", rLog);
    }

    //----------------------------------- EVENT LISTENERS -----------------------------------//

    protected override void _addEventListeners()
    {
        // Each event is paired one-to-one with a removal below; the two lists must be kept in
        // step.
        RalnoTec.instance.dispatcher.addEventListener("event_cross_finish",    _onEventCrossFinish   );
        RalnoTec.instance.dispatcher.addEventListener("event_fall_off_track",  _onEventFallOffTrack  );
        RalnoTec.instance.dispatcher.addEventListener("event_start_boost",     _onEventStartBoost    );
        RalnoTec.instance.dispatcher.addEventListener("event_stop_boost",      _onEventStopBoost     );
        RalnoTec.instance.dispatcher.addEventListener("event_shake",           _onEventShake         );
        RalnoTec.instance.dispatcher.addEventListener("event_restart_race",    _onEventRestartRace   );

        RalnoTec.instance.dispatcher.addEventListener("event_spawn_weapon",    _onEventSpawnWeapon   );

        RalnoTec.instance.dispatcher.addEventListener("event_missile_hit",     _missileHitPlayer     );
        RalnoTec.instance.dispatcher.addEventListener("event_hit_boost_pad",   _boostHitPlayer       );

        RalnoTec.instance.dispatcher.addEventListener("event_do_game_tut",     _checkTutorial        );

        RalnoTec.instance.dispatcher.addEventListener("event_eliminated",      _onEventEliminated    );

        RalnoTec.instance.dispatcher.addEventListener("event_end_fade",        _onEventEndFade       );
    }

    protected override void _removeEventListeners()
    {
        RalnoTec.instance.dispatcher.removeEventListener("event_cross_finish",    _onEventCrossFinish   );
        RalnoTec.instance.dispatcher.removeEventListener("event_fall_off_track",  _onEventFallOffTrack  );
        RalnoTec.instance.dispatcher.removeEventListener("event_start_boost",     _onEventStartBoost    );
        RalnoTec.instance.dispatcher.removeEventListener("event_stop_boost",      _onEventStopBoost     );
        RalnoTec.instance.dispatcher.removeEventListener("event_shake",           _onEventShake         );
        RalnoTec.instance.dispatcher.removeEventListener("event_restart_race",    _onEventRestartRace   );

        RalnoTec.instance.dispatcher.removeEventListener("event_spawn_weapon",    _onEventSpawnWeapon   );

        RalnoTec.instance.dispatcher.removeEventListener("event_missile_hit",     _missileHitPlayer     );
        RalnoTec.instance.dispatcher.removeEventListener("event_hit_boost_pad",   _boostHitPlayer       );

        RalnoTec.instance.dispatcher.removeEventListener("event_do_game_tut",     _checkTutorial        );

        RalnoTec.instance.dispatcher.removeEventListener("event_eliminated",      _onEventEliminated    );

        RalnoTec.instance.dispatcher.removeEventListener("event_end_fade",        _onEventEndFade       );
    }

    //--------------- EVENT HANDLERS ---------------//

    private void _onEventSpawnWeapon(WMEvent pEvent)
    {
        // The weapon type comes from the event as a number and is cast to the enum.
        WEAPON_TYPE rType = (WEAPON_TYPE)Convert.ToInt32(pEvent.data["type"]);

        switch (rType)
        {
            // Bottle rockets and bananas become weapons in the world's element manager, built by
            // type through Activator with the cars and the firing car.
            case WEAPON_TYPE.BOTTLE_ROCKET :
            case WEAPON_TYPE.BANANA :
                Car rSource = (Car)pEvent.data["source"];
                _elementManager.addElement(Activator.CreateInstance(ConstantsGameplay.getTypeFromWeaponType(rType), _cars, rSource) as Weapon);
            break;

            // The boot is attached to the source car's own element instead of the world.
            case WEAPON_TYPE.THE_BOOT :
                rSource = (Car)pEvent.data["source"];
                rSource.carElement.addElement(Activator.CreateInstance(ConstantsGameplay.getTypeFromWeaponType(rType), _cars, rSource) as Weapon);
            break;

            // Nitro and shield spawn nothing; they only call methods on the source car. Unlisted
            // types are ignored.
            case WEAPON_TYPE.NITRO_BOOST :
                rSource = (Car)pEvent.data["source"];
                rSource.doNitroBoost();
            break;

            case WEAPON_TYPE.SHIELD :
                rSource = (Car)pEvent.data["source"];
                rSource.doShield();
            break;

            default : break;
        }
    }

    /// <summary>
    /// Only the exhibition splash track reacts to a restart, by sending the flow event that closes
    /// the splash.
    /// </summary>
    private void _onEventRestartRace(WMEvent pEvent)
    {
        switch (_xmlTrackData.type)
        {
            case RACE_TYPE.EXHIBITION_SPLASH :
                RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_close_splash"));
                break;
            default : break;
        }
    }

    /// <summary>
    /// Durations stack but are capped at 0.5 seconds; the magnitude is replaced, not added.
    /// Example: 0.3 then 0.4 gives 0.5.
    /// </summary>
    private void _doShake(float pDur, float pMag)
    {
        _shakeTime += pDur;
        if (_shakeTime > 0.50f) { _shakeTime = 0.50f; }
        _shakeMag = pMag;
    }

    private void _onEventShake(WMEvent pShake)
    {
        _doShake(Convert.ToSingle(pShake.data["dur"]), Convert.ToSingle(pShake.data["mag"]));
    }

    /// <summary>
    /// Only acts if a boost is running: stops the shake at once, sets a small magnitude and eases
    /// the fov back to 60 over 0.6 seconds.
    /// </summary>
    private void _onEventStopBoost(WMEvent pEvent)
    {
        if (_boosting)
		{
			_boosting = false;
            _shakeTime = 0;
            _doShake(0, 0.05f);
            World.tween.tween(_cameraData, 0.6f, WMTweener.tweenDict("fov", 60), true, "ease", 0, "def");
		}
    }

    private void _onEventStartBoost(WMEvent pEvent)
    {
        // Setting _boosting keeps the shake going each frame; the fov eases out to 70 over 0.3
        // seconds.
        _boosting = true;

        _doShake(0, 0.075f);
		World.tween.tween(_cameraData, 0.3f, WMTweener.tweenDict("fov", 70), true, "ease", 0, "def");
    }

    private void _onEventFallOffTrack(WMEvent pEvent)
    {
        // A fall counts as a death only while the race is live and not restarting.
        if (!_raceEnded && !_raceRestarting) { RalnoTec.instance.modifyInt("int_deaths", 1); }
    }

    private void _missileHitPlayer(WMEvent pEvent)
    {
        // A missile hit counts as a death under the same live-race rule as a fall.
        if (!_raceEnded && !_raceRestarting) { RalnoTec.instance.modifyInt("int_deaths", 1); }
    }

    private void _boostHitPlayer(WMEvent pEvent)
    {
        // Boost pad hits are counted under the same live-race rule and feed the boost challenge
        // score.
        if (!_raceEnded && !_raceRestarting) { RalnoTec.instance.modifyInt("int_boosts_hit", 1); }
    }

    private void _onEventEliminated(WMEvent pEvent)
    {
        // An event without "index" is treated as car 0; eliminations of any other car are ignored.
        int rIndex = 0;
        if (pEvent.data.ContainsKey("index")) { rIndex = (int)pEvent.data["index"]; }

        if (rIndex != 0) { return; }

        bool rDidQuit = false;
        // A quit flag skips fist scoring and unlock checks in _doFinish.
        if (pEvent.data.ContainsKey("didQuit")) { rDidQuit = (bool)pEvent.data["didQuit"]; }

        _raceEnded = true;

        _doFinish(rDidQuit);
    }

    private void _onEventCrossFinish(WMEvent pEvent)
    {
        // Ignores repeat crossings once the race has ended or while a looping restart is under
        // way.
        if (_raceEnded || _raceRestarting) { return; }

        _raceEnded = true;

        // The lap count rises by one on every counted crossing, including looping laps.
        RalnoTec.instance.modifyInt("int_laps", 1);

        // On a looping track the race is not finished: a fade runs with _loopFadeComplete as its
        // callback, and the environment obstacles are reset for the next lap.
        if (_track.flagLooping)
        {
            _raceRestarting = true;

            WMTweenDef.TweenCompleteDelegate rEndClosure = _loopFadeComplete;
            RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_do_fade", "onComplete", rEndClosure));

            for (int i = 0; i < _environmentObstacles.Length; i++) { _environmentObstacles[i].reset(); }
        }
        else if (_xmlTrackData.type == RACE_TYPE.TUTORIAL)
        {
			// On the tutorial track a timing event is logged with the player id and elapsed time,
			// then the splash is closed without scoring.
			Dictionary<string, object> rData = new Dictionary<string, object>();
			string rPlayerId = DataLogger.playerId;
			rData.Add("player_id", rPlayerId);
			rData.Add("location", "Tutorial");
			// Elapsed time is the whole seconds since startup plus the stored play time. Example:
			// 125.8 seconds and 3000 stored give 3125.
			rData.Add("elapsed_time", (int)Time.realtimeSinceStartup + DataCloud.instance.getInt("int_time_played"));

			DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("timing", rData);

            RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_close_splash"));
        }

		else { _doFinish(); }
    }

    private void _doFinish(bool pDidQuit = false)
    {
		// Reads the run's counters from the runtime store; fists stay 0 and unlocks are not
		// checked when the player quit.
		int rCoins		 = RalnoTec.instance.getInt("int_coins");
        int rDeaths      = RalnoTec.instance.getInt("int_deaths");
        int rPlace       = RalnoTec.instance.getInt("int_placement");
        int rBoosts      = RalnoTec.instance.getInt("int_boosts_hit");
        int rLaps        = RalnoTec.instance.getInt("int_laps");
        int rFists       = 0;
        if (!pDidQuit)
        {
            rFists           = _calculateFistsEarned(_xmlTrackData.type, rPlace, rCoins, rDeaths, rBoosts, rLaps);
            _checkUnlockValues();
        }

        // Cars are asked to play their animations 0.7 seconds after the finish.
        World.tween.timer(0.7f).onComplete(_doCarAnimations);

        // The camera's current vector, offset and distance are copied into _cameraData so the
        // tween starts from the present view.
        _flagCameraTweening = true;
		_cameraData.setFloat("cameraX", _camera.cameraVector.x);
		_cameraData.setFloat("cameraY", _camera.cameraVector.y);
        _cameraData.setFloat("cameraZ", _camera.cameraVector.z);
        
		_cameraData.setFloat("offsetX", _camera.cameraOffset.x);
        _cameraData.setFloat("offsetY", _camera.cameraOffset.y);
        _cameraData.setFloat("offsetZ", _camera.cameraOffset.z);

        _cameraData.setFloat("distance", _camera.distance);

        // The end camera framing depends on whether any fists were earned and on whether the
        // aspect is 16x9; every branch tweens for 0.5 seconds with the same completion callback.
        if (rFists > 0)
        {
            switch(ConstantsApp.ASPECT)
            {
                case ASPECT_RATIO.ASPECT_16X9 :
        			World.tween.tween(_cameraData, 0.5f, WMTweener.tweenDict("distance", 3.0f, "cameraX", -1.25f, "cameraY", 1.5f, "cameraZ", -2.0f, "offsetX", 0.5f, "offsetY", 1.95f, "offsetZ", -1.0f), true, "quad", 0, "cxyz").onComplete(_cameraTweenComplete);
                    break;
                default : 
                    World.tween.tween(_cameraData, 0.5f, WMTweener.tweenDict("distance", 3.0f, "cameraX", -1.25f, "cameraY", 1.3f, "cameraZ", -2.0f, "offsetX", 0.2f, "offsetY", 1.75f, "offsetZ", -1.0f), true, "quad", 0, "cxyz").onComplete(_cameraTweenComplete);
                    break;
            }
        }
        else
        {
            switch(ConstantsApp.ASPECT)
            {
                case ASPECT_RATIO.ASPECT_16X9 :
        			World.tween.tween(_cameraData, 0.5f, WMTweener.tweenDict("distance", 3.0f, "cameraX", -1.25f, "cameraY", 1.0f, "cameraZ", -2.0f, "offsetX", 0.8f, "offsetY", 0.8f, "offsetZ", -1.0f), true, "quad", 0, "cxyz").onComplete(_cameraTweenComplete);
                    break;
                default : 
                    World.tween.tween(_cameraData, 0.5f, WMTweener.tweenDict("distance", 3.0f, "cameraX", -1.25f, "cameraY", 1.0f, "cameraZ", -2.0f, "offsetX", 0.5f, "offsetY", 0.8f, "offsetZ", -1.0f), true, "quad", 0, "cxyz").onComplete(_cameraTweenComplete);
                    break;
            }
        }

		// The race-complete flow event follows 2 seconds after the finish, whatever the tween is
		// doing.
		World.tween.timer(2.0f).onComplete(_continueToEnd);
    }

    private void _doCarAnimations(params object[] pParams)
    {
        for (int i = 0; i < _cars.Length; i++) { _cars[i].testForAnimation(); }
    }

    /// <summary>
    /// Called when the looping fade ends: resets the meter and opens the elimination message; the
    /// later end-fade event triggers RESET.
    /// </summary>
    private void _loopFadeComplete(params object[] pParams)
    {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_reset_meter"));
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_open_elim_message"));
    }

    /// <summary>
    /// The end of the fade resets the track and cars and goes back to IDLE through RESET.
    /// </summary>
    private void _onEventEndFade(WMEvent pEvent) { _setState(WORLD_GAMEPLAY_STATE.RESET); }

    private void _doEndFanfare(params object[] pParams)
    {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_end_fanfare"));
    }

    private void _continueToEnd(params object[] pParams)
    {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_race_complete"));
    }

    //----------------- REWARDS/UNLOCKS -----------------//

    private int _calculateFistsEarned(RACE_TYPE pType, int pPlacement, int pCoins, int pHits, int pBoosts, int pLaps)
    {
        // Scores 0 to 3 fists by race type and adds a coin reward of 3000, 2000, 1000 or 250 plus
        // the coins collected; unlisted types score 0 and add nothing.
        int rFists = 0;

        switch(pType)
        {
            case RACE_TYPE.COIN_COLLECT :
                // Coin thresholds are 70, 80 and 90 percent of the track's coins, truncated.
                // Example: 50 coins give 35, 40 and 45, so 42 coins earn 2 fists and a 2042
                // reward.
                _xmlTrackData.fistsReq[0] = (int)(_track.numCoins * 0.70f);
                _xmlTrackData.fistsReq[1] = (int)(_track.numCoins * 0.80f);
                _xmlTrackData.fistsReq[2] = (int)(_track.numCoins * 0.90f);

                if (pCoins >= _xmlTrackData.fistsReq[2])       { rFists = 3; RalnoTec.instance.modifyInt("int_coin_reward", 3000 + pCoins); }
                else if (pCoins >= _xmlTrackData.fistsReq[1])  { rFists = 2; RalnoTec.instance.modifyInt("int_coin_reward", 2000 + pCoins); }
                else if (pCoins >= _xmlTrackData.fistsReq[0])  { rFists = 1; RalnoTec.instance.modifyInt("int_coin_reward", 1000 + pCoins); }
                else                            { RalnoTec.instance.modifyInt("int_coin_reward", 250 + pCoins); }
                break;

            case RACE_TYPE.MISSILE :
                // Missile scoring is reversed: fewer hits is better, using the thresholds from the
                // track definition as loaded.
                if (pHits <= _xmlTrackData.fistsReq[2])       { rFists = 3; RalnoTec.instance.modifyInt("int_coin_reward", 3000 + pCoins); }
                else if (pHits <= _xmlTrackData.fistsReq[1])  { rFists = 2; RalnoTec.instance.modifyInt("int_coin_reward", 2000 + pCoins); }
                else if (pHits <= _xmlTrackData.fistsReq[0])  { rFists = 1; RalnoTec.instance.modifyInt("int_coin_reward", 1000 + pCoins); }
                else                            { RalnoTec.instance.modifyInt("int_coin_reward", 250 + pCoins); }
                break;

            case RACE_TYPE.BOOST :
                // Boost thresholds use the same 70, 80 and 90 percent rule on the track's boost
                // pads.
                _xmlTrackData.fistsReq[0] = (int)(_track.numBoosts * 0.70f);
                _xmlTrackData.fistsReq[1] = (int)(_track.numBoosts * 0.80f);
                _xmlTrackData.fistsReq[2] = (int)(_track.numBoosts * 0.90f);

                if (pBoosts >= _xmlTrackData.fistsReq[2])      { RalnoTec.instance.modifyInt("int_coin_reward", 3000 + pCoins); rFists = 3; }
                else if (pBoosts >= _xmlTrackData.fistsReq[1]) { RalnoTec.instance.modifyInt("int_coin_reward", 2000 + pCoins); rFists = 2; }
                else if (pBoosts >= _xmlTrackData.fistsReq[0]) { RalnoTec.instance.modifyInt("int_coin_reward", 1000 + pCoins); rFists = 1; }
                else                            { RalnoTec.instance.modifyInt("int_coin_reward", 250 + pCoins); }
                break;

            case RACE_TYPE.RACE :
                // Race scoring goes by placement: first, second and third earn 3, 2 and 1 fists.
                if (pPlacement == 1)            { rFists = 3; RalnoTec.instance.modifyInt("int_coin_reward", 3000 + pCoins); }
                else if (pPlacement == 2)       { rFists = 2; RalnoTec.instance.modifyInt("int_coin_reward", 2000 + pCoins); }
                else if (pPlacement == 3)       { rFists = 1; RalnoTec.instance.modifyInt("int_coin_reward", 1000 + pCoins); }
                else                            { RalnoTec.instance.modifyInt("int_coin_reward", 250 + pCoins); }
                break;

            case RACE_TYPE.ELIM :
                // Elimination thresholds are fixed at 1, 2 and 3 laps. Example: 2 laps earn 2
                // fists.
                _xmlTrackData.fistsReq[0] = 1;
                _xmlTrackData.fistsReq[1] = 2;
                _xmlTrackData.fistsReq[2] = 3;

                if (pLaps >= _xmlTrackData.fistsReq[2])         { RalnoTec.instance.modifyInt("int_coin_reward", 3000 + pCoins); rFists = 3; }
                else if (pLaps >= _xmlTrackData.fistsReq[1])    { RalnoTec.instance.modifyInt("int_coin_reward", 2000 + pCoins); rFists = 2; }
                else if (pLaps >= _xmlTrackData.fistsReq[0])    { RalnoTec.instance.modifyInt("int_coin_reward", 1000 + pCoins); rFists = 1; }
                else                               { RalnoTec.instance.modifyInt("int_coin_reward", 250 + pCoins); }
                break;

            default : break;
        }

        DataLogger.logGameAction("race complete", _xmlWorldData.name + " " + _xmlTrackData.name + " " + pPlacement + " " + pCoins, "gameplay ended");

        RalnoTec.instance.setInt("int_fists", rFists);

        // The stored best only goes up; a worse run leaves the track's fistsEarned unchanged.
        if (rFists > _xmlTrackData.fistsEarned)
        {
            _xmlTrackData.fistsEarned = rFists;
            DataLogger.logGameAction("unlock trophies", _xmlWorldData.name + " " + _xmlTrackData.name, "reward");
        }

        return rFists;
    }

    private void _checkUnlockValues()
    {
        // Reads every unlock flag up front; each check below runs only while its flag is still
        // false.
        bool rCup1st  = DataCloud.instance.getBool("bool_cup_1st");
        bool rRace    = DataCloud.instance.getBool("bool_race_beat");
        bool rElim    = DataCloud.instance.getBool("bool_elim_beat");
        bool rZone    = DataCloud.instance.getBool("bool_zone_beat_" + _xmlWorldData.id);
        bool rAllZone = DataCloud.instance.getBool("bool_beat_zone");

        if (!rCup1st)
        {
            int rPoints = RalnoTec.instance.getInt("int_cup_points");
            // The cup flag is set once the stored cup points reach the perfect cup goal.
            if (rPoints >= ConstantsGameplay.getPerfectCupGoal()) { DataCloud.instance.setBool("bool_cup_1st", true); }
        }

        if (!rZone)
        {
            bool rBeat = true;

            // The zone counts as beaten only if every track in the world passes the fistsEarned
            // check; the loop stops at the first failure.
            foreach (TrackDefData rTrack in _xmlWorldData.tracks.Values)
            {
                rBeat = (rBeat && rTrack.fistsEarned >= 0);
                if (!rBeat) { break; }
            }

            if (rBeat)
            {
                // Marks this zone and the general zone flag as beaten, and logs a timing event
                // named after the world.
                DataCloud.instance.setBool("bool_zone_beat_" + _xmlWorldData.id, true);
                if (!rAllZone) { DataCloud.instance.setBool("bool_beat_zone", true); }

                Dictionary<string, object> sEventData = new Dictionary<string, object>();
                string rPlayerId = DataLogger.playerId;
                sEventData.Add("player_id", rPlayerId);
                sEventData.Add("location", _xmlWorldData.name);
                sEventData.Add("elapsed_time", (int)Time.realtimeSinceStartup + DataCloud.instance.getInt("int_time_played"));

                DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("timing", sEventData);
            }
        }

        switch (_xmlTrackData.type)
        {
            case RACE_TYPE.RACE :
                if (!rRace)
                {
                    // Race mode counts as beaten when the fist entries with suffix "_1" for ids 1
                    // to 6 are all above 0.
                    rRace = DataCloud.instance.getInt("int_fists_id_race_" + 1 + "_1") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 2 + "_1") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 3 + "_1") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 4 + "_1") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 5 + "_1") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 6 + "_1") > 0;
                    if (rRace) {
                        DataCloud.instance.setBool("bool_race_beat", rRace);
                        DataLogger.logGameAction("unlocked cup mode", "Grand Prix", "item unlocked");
                    }
                }
            break;

            case RACE_TYPE.ELIM :
                if (!rElim)
                {
                    // Elimination uses the suffix "_2" entries for ids 1 to 6 and writes the
                    // result to the elim flag.
                    rElim = DataCloud.instance.getInt("int_fists_id_race_" + 1 + "_2") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 2 + "_2") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 3 + "_2") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 4 + "_2") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 5 + "_2") > 0 &&
                            DataCloud.instance.getInt("int_fists_id_race_" + 6 + "_2") > 0;
                        DataCloud.instance.setBool("bool_elim_beat", rElim);
                }
            break;

            default : break;
        }
    }
}
