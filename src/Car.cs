/*
 * Runs one racer on a three-lane track, steered either by player input or by AI goals drawn at
 * random from a shared weighted session. Each frame, update refreshes the AI goal, changes speed
 * (including boosts), spins the wheels and handles the CAR_STATE (PRE, IDLE, TURN, HIT, TWEEN,
 * WIN, ELIM, NONE). Unless a scripted tween path is running, it then runs the AIR_STATE cycle
 * (FLAT, JUMP, FALL, LAND), moves the position, renders and checks for tween-start zones. Other
 * game objects act on the car through the public do* methods for hits, boosts, pickups and jumps.
 * Cars share static state: the player car, which must be set with setPlayerCar before AI speed is
 * read, and the race speed setting. Only the car at index 0 sends the events routed through
 * _dispatchEvent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Element subclass whose root holds the car model, the seated player model and the shield effect
/// as child elements; _pos, _render, _velocity, _root and _rootTransform are inherited.
/// </summary>
public class Car : Element
{
    /// <summary>
    /// Per-point multipliers for the car's stat values in _calculateStats; each scaled stat is
    /// added to the matching _BASE_ value below.
    /// </summary>
    private const float _SCALE_MAX_SPEED = 0.1f;
    private const float _SCALE_ABS_MAX = 0.05f;
    private const float _SCALE_ACCEL = 1f;
    private const float _SCALE_JUMP_HEIGHT = 0.2f;
    private const float _SCALE_ROT_SPEED = 60f;
    private const float _SCALE_BOOST_DAMP = 0.5f;
    private const float _SCALE_BOOST_LENGTH = 0.05f;

    /// <summary>
    /// Base stats; only the max speed, absolute max and acceleration bases are also multiplied by
    /// the race speed setting.
    /// </summary>
    private const float _BASE_MAX_SPEED = 20f;
    private const float _BASE_ABS_MAX = 1.25f;
    private const float _BASE_ACCEL = 10f;
    private const float _BASE_JUMP_HEIGHT = 1f;
    private const float _BASE_ROT_SPEED = 270f;
    private const float _BASE_BOOST_DAMP = 10f;
    private const float _BASE_BOOST_LENGTH = 1.5f;

    /// <summary>
    /// Catch-up tuning for AI cars in maxSpeed: +0.2 top speed per unit of distance when more than
    /// 5 units behind the player, -0.05 per unit when ahead, and 0.25 per difficulty level.
    /// </summary>
    private const float _MAX_AI_SPEED_MOD_BEHIND = 0.2f;
    private const float _MAX_AI_SPEED_MOD_FRONT = 0.05f;
    private const float _AI_DIFFICULTY_MOD = 0.25f;
    private const float _PLAYER_NONSPEED_DIST = 5f;

    /// <summary>
    /// Shared by every Car. Each AI car's maxSpeed reads it, and moveToStart copies its speed.
    /// </summary>
    private static Car _playerCar;
    /// <summary>
    /// Also shared. Every car overwrites it with float_race_speed in _calculateStats, and TWEEN
    /// steps divide their durations by it.
    /// </summary>
    private static float _raceSpeedMod;

    public string debugString;
    private Track _track;
    private TileData _tileData;
    /// <summary>
    /// Child element holding the car model; its renderable carries pitch, spin and heading, apart
    /// from this element's own _render.
    /// </summary>
    private Element _car;
    private AnimatedElement3D _player;
    private WMPoint _lastPoint;
    private WMPoint _workPoint;
    private WMPoint _targetPoint;
    /// <summary>
    /// Travel per second while off the flat: update adds its y to _pos.x and its x to _pos.z, so
    /// _updateAir's (-_speed, 0, 0) moves the car toward negative z, which is forward.
    /// </summary>
    private WMPoint _vectorVelocity;
    private TrackPiece _lastSafePiece;
    /// <summary>
    /// Detached renderable used as the heading holder. Its tweened rotationY is the car's facing,
    /// which is copied onto _car.renderable after subtracting _render.rotationY.
    /// </summary>
    private Renderable _innerRender;
    private Car[] _cars;
    private Transform[] _wheels;
    private Vector3[] _wheelRot;
    private TweenStart[] _tweens;
    /// <summary>
    /// Current step of a scripted TWEEN path; each finished step moves on to nextStep, and null
    /// ends the path.
    /// </summary>
    private TweenControlStep _tweenStep;
    private Collider _elementCollider;
    private Collider _carCollider;
    private CAR_TYPE _type;
    private List<WEAPON_TYPE> _weaponQueue;
    private int _shieldValue;
    private Transform _cameraTransform;
    private Transform _shieldTransform;
    private AudioSource _engineSound;
    private AudioSource _boostSound;
    private CarCamera _camera;
    private ParticleSystem _smoke;
    private ParticleSystem _fire;
    private ParticleSystem _nitro;
    private ParticleSystem _spark;
    private ParticleSystem _pickup;
    private ParticleSystem _screech;
    private ParticleSystem _hitSmoke;
    private ParticleSystem _shield;
    private ParticleSystem _squish;
    private CAR_CONTROL _control;
    private CAR_STATE _state;
    private AIR_STATE _air;
    private AI_GOAL _goal;
    private string _playerName;
    private float _speed;
    /// <summary>
    /// Ground y recorded at the last flat or landing. Jump and bounce tweens aim relative to it.
    /// </summary>
    private float _floor;
    private float _lastY;
    /// <summary>
    /// Last heading in degrees; _updateTurn keeps it when the car has not moved since the previous
    /// frame.
    /// </summary>
    private float _carVector;
    private float _fallTime;
    /// <summary>
    /// Firing cooldown in seconds; _fireWeapon only fires at 0 or below.
    /// </summary>
    private float _weaponTimer;
    private float _playerDist;
    /// <summary>
    /// Current lane: -1, 0 or 1. _handleLaneInput clamps every requested lane into that range.
    /// </summary>
    private int _lane;
    /// <summary>
    /// Lane before the last turn. It starts at -5, outside the lane range, until _doTurn records a
    /// real lane.
    /// </summary>
    private int _lastLane;
    /// <summary>
    /// Lane the AI steers from; _doTurn keeps it equal to _lane.
    /// </summary>
    private int _aiLane;
    private int _index;
    private bool _allowJumpInput;
    private float _boostTimer;
    private float _nitroBoostTimer;
    /// <summary>
    /// Jump height multiplier from doBoostJump; update sets it back to 1 when _boostJumpTime runs
    /// out.
    /// </summary>
    private float _boostJump;
    private float _boostJumpTime;
    private float _boostMultiplier;
    private float _hitTimer;
    private float _currentJump;
    private float _sparkTime;
    private float _hitSmokeTime;
    private float _restartTime;
    private float _aiResetTime;
    private float _shieldTimer;
    /// <summary>
    /// Lane-change lockout. _doTurn refuses while it is above 0, and update counts it down until it
    /// drops just below 0.
    /// </summary>
    private float _turnTimer;
    /// <summary>
    /// Difficulty level, raised only for AI cars by increaseAIDifficulty; it stays 0 for the
    /// player.
    /// </summary>
    private int _aiDifficulty;
    /// <summary>
    /// Stats fixed once by _calculateStats; the protected accessors below add the difficulty bonus
    /// on top of them.
    /// </summary>
    private float _resultMaxSpeed;
    private float _resultAbsMax;
    private float _resultAccel;
    private float _resultJumpHeight;
    private float _resultRotSpeed;
    private float _resultBoostDamp;
    private float _resultBoostLength;
    /// <summary>
    /// Count of elimination segments this car has cleared; it indexes the track's per-segment
    /// counters.
    /// </summary>
    private int _currentSegment;

    /**
     Constructor for the Car class.
     */
    public Car(Track pTrack, int pIndex, CAR_CONTROL pControl, CAR_TYPE pType, PLAYER_TYPE pPlayer, Car[] pCars) : base(null)
    {
        // Needs a main-camera object carrying a CarCamera. Its transform is used later to keep the
        // shield effect between the car and the camera.
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        _camera = camera.GetComponent<CarCamera>();
        _cameraTransform = _camera.transform;
        // A straight tile at the origin, used only as a lane template: _initPos and the TURN state
        // ask it for a point in a given lane.
        _tileData = new TileData(TILE_TYPE.STRAIGHT, 0, 0);

        _speed = 0;
        _control = pControl;
        _cars =  pCars;

        _goal = AI_GOAL.IDLE;

        debugString = string.Empty;

        _index = pIndex;
        // _initPos reads _index and _tileData, so both are set before it runs.
        _initPos();
        _state = CAR_STATE.PRE;

        _innerRender = new Renderable();

        _lastPoint = new WMPoint(0, 0, 0);
        _workPoint = new WMPoint(0, 0, 0);
        _targetPoint = new WMPoint(0, 0, 0);
        _vectorVelocity = new WMPoint(0, 0, 0);
        _lastSafePiece = null;
        _allowJumpInput = true;
        _currentJump = 0;
        _playerDist = 0;
        _weaponTimer = -1;
        _restartTime = 0;
        _boostJump = 1;
        _sparkTime = -1;
        _boostJumpTime = -1;
        _hitSmokeTime = -1;

        _lastLane = -5;
        _floor = 0f;
        _carVector = 0;
        _lastY = 0;

        _hitTimer = 0f;
        _fallTime = 0f;
        _aiResetTime = 0;

        _tweenStep = null;

        _boostTimer = -1;
        _nitroBoostTimer = -1;
        _boostMultiplier = 1;
        _type = pType;
        _shieldValue = 0;
        _shieldTimer = -1;

        _currentSegment = 0;

        // Both loops live for the car's whole life; _updateSpeed and the boost methods change
        // their pitch and volume instead of starting new clips.
        _engineSound = RalnoTec.instance.sound.playClip("game_engine", 0, false, true, true);
        _boostSound = RalnoTec.instance.sound.playClip("elem_boost_loop", 0, false, true, true);

        _car = this.addElement(new AnimatedElement3D(WMUtils.dictionaryFromStringsandValues("asset", ConstantsGameplay.getAssetForCar(pType)))) as AnimatedElement3D;
        if(_car == null)
            Debug.LogError("[Car](new) Car element is null.");

        // The player model sits at the car's player_seat marker when the model has one. Its y is
        // negated because this element space counts y downward, so jumps tween toward negative y.
        Transform seat = _car.rootTransform.Find("player_seat");
        if(seat != null)
            _player = _car.addElement(new AnimatedElement3D(WMUtils.dictionaryFromStringsandValues("asset", ConstantsGameplay.getAssetForPlayer(pPlayer, pType), "x", seat.localPosition.x, "y", -seat.localPosition.y, "z", seat.localPosition.z))) as AnimatedElement3D;
        else
            _player = _car.addElement(new AnimatedElement3D(WMUtils.dictionaryFromStringsandValues("asset", ConstantsGameplay.getAssetForPlayer(pPlayer, pType)))) as AnimatedElement3D;
        _playerName = ConstantsGameplay.getNameFromPlayerType(pPlayer);

        _weaponQueue = new List<WEAPON_TYPE>();

        // _calculateStats fills _weaponQueue and primes the first weapon, so the list must exist
        // before it runs.
        _calculateStats();

        Transform collision = _car.root.transform.FindChild("collision");
        if(collision != null)
        {
            // col_element is the collider other cars compare against in _onCarCollision to
            // recognise this car.
            Transform element = collision.FindChild("col_element");
            if(element != null)
                _elementCollider = element.GetComponentInChildren<Collider>();
            else
                Debug.Log("[Car](new) No element collider found on car '" + pType.ToString() + "'");
            element = null;

            Transform car = collision.FindChild("col_car");
            if(car != null)
            {
                _carCollider = car.GetComponentInChildren<Collider>();

                // The car collider's delegate reports both first contact and continued contact to
                // _onCarCollision, so contact effects can repeat while two cars stay touching.
                CollisionDelegate del = car.GetComponentInChildren<CollisionDelegate>();
                if(del != null)
                {
                    del.delegateOnCollision += _onCarCollision;
                    del.delegateOnStay += _onCarCollision;
                }
                else
                    Debug.Log("[Car](new) No collision delegate found on car '" + pType.ToString() + "'");
                del = null;
            }
            else
                Debug.Log("[Car](new) No car collider found on car '" + pType.ToString() + "'");
            car = null;
        }
        else
            Debug.Log("[Car](new) No collision found on car '" + pType.ToString() + "'");
        collision = null;

        // Front wheels fill the first slots of _wheels and rear wheels follow, with a matching
        // Euler angle per wheel in _wheelRot starting at zero. Without a WheelTracker both arrays
        // are empty and _updateWheels does nothing.
        WheelTracker wheelTracker = _car.root.GetComponentInChildren<WheelTracker>();
        if(wheelTracker != null)
        {
            int front = wheelTracker.frontWheels.Count;
            int rear = wheelTracker.rearWheels.Count;
            int total = front + rear;
            _wheels = new Transform[total];
            _wheelRot = new Vector3[total];
            for(int i = 0; i < front; i++)
            {
                _wheels[i] = wheelTracker.frontWheels[i];
                _wheelRot[i] = Vector3.zero;
            }
            for(int i = 0; i < rear; i++)
            {
                _wheels[i + front] = wheelTracker.rearWheels[i];
                _wheelRot[i + front] = Vector3.zero;
            }
        }
        else
        {
            _wheels = new Transform[0];
            _wheelRot = new Vector3[0];
        }

        // Each particle system under the root is matched by name and then played. particle_pickup
        // is set to zero rate so that it only gives the bursts from doPickup.
        ParticleSystem [] pss = _root.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem ps in pss)
        {
            switch(ps.name)
            {
                case "particle_fire":
                    _fire = ps;
                    break;
                case "particle_nitro":
                    _nitro = ps;
                    break;
                case "particle_smoke":
                    _smoke = ps;
                    break;
                case "particle_spark":
                    _spark = ps;
                    break;
                case "particle_pickup":
                    _pickup = ps;
                    ps.emissionRate = 0;
                    break;
                case "particle_screech":
                    _screech = ps;
                    break;
                case "particle_hitsmoke":
                    _hitSmoke = ps;
                    break;
                case "particle_squish":
                    _squish = ps;
                    break;
                default:
                    break;
            }
            ps.Play();
        }
        // Squish stays off until doSquish plays it.
        _squish.Stop();

        // The shield effect is its own child element; its single particle's lifetime sets how long
        // doShield lasts.
        Element shield = this.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/Effects/ParticleShield")));
        _shield = shield.root.GetComponentInChildren<ParticleSystem>();
        _shieldTransform = _shield.transform;

        // All effect emitters start off; boosts and doShield turn them on later.
        _setBoostFireEnabled(false);
        _setNitroFireEnabled(false);
        _setShieldEnabled(false);

        // _initAirState sets FLAT without the landing thud. _setupAiWeight registers the shared AI
        // goal weights. _findTweens caches every TweenStart in the scene at this moment, so ones
        // created later are never tested.
        _initAirState();
        _setupAiWeight();
        _findTweens();

        // The race-start event moves the car from PRE to IDLE, and elimination events can move it
        // to WIN.
        RalnoTec.instance.dispatcher.addEventListener("event_start_race", _onRaceStart);
        RalnoTec.instance.dispatcher.addEventListener("event_eliminated", _onCarEliminated);
    }
    /// <summary>
    /// Must be set before moveToStart, doCrossFinish, testForAnimation or a fall off the track, all
    /// of which read _track.
    /// </summary>
    public Track track {set {_track = value;}}

    /// <summary>
    /// Lays the cars out on a grid: index % 3 gives lanes 0, 1, -1, each row of three sits 0.15
    /// further along the template tile, and side lanes get an extra 0.05. For example, index 4
    /// gives lane 1 at 0.15 + 0.05 = 0.2, and the final position is shifted 36 units back in z at y
    /// 0.
    /// </summary>
    private void _initPos()
    {
        int lane = _index % 3;
        if(lane > 1) lane = -1;
        float z = Mathf.Floor(_index / 3) * 0.15f;
        if(lane != 0) z += 0.05f;
        _lane = _aiLane = lane;
        WMPoint point = _tileData.collisionAtPer(z, _lane, 0f);
        _pos.to(point.x, 0, point.z - 36f);
    }
    /// <summary>
    /// Resets a car for the next lap of a looping track. It stops every named tween the car can
    /// run, restores scale and rotation, and puts the car back on its grid spot at the player car's
    /// current speed.
    /// </summary>
    public void moveToStart(float pOffsetZ)
    {
        if(_track.flagLooping)
        {
            World.tween.stop(_innerRender, "def");
            World.tween.stop(_render, "def");
            World.tween.stop(_render, "elimScale");
            World.tween.stop(_render, "squish");
            World.tween.stop(_car.renderable, "def");
            World.tween.stop(_car.renderable, "elimRot");
            World.tween.stop(_car.renderable, "spin");
            World.tween.stop(_pos, "def");

            _currentSegment = 0;

            _render.scaleX = _render.scaleY = _render.scaleZ = 1;
            _render.rotationX = _render.rotationY = _render.rotationZ = 0;
            _car.renderable.scaleX = _car.renderable.scaleY = _car.renderable.scaleZ = 1;
            _car.renderable.rotationX = _car.renderable.rotationY = _car.renderable.rotationZ = 0;
            _innerRender.scaleX = _innerRender.scaleY = _innerRender.scaleZ = 1;
            _innerRender.rotationX = _innerRender.rotationY = _innerRender.rotationZ = 0;

            _initPos();
            _stopBoost();
            _speed = _playerCar.speed;
            // Setting NONE directly first gets past the guard in _setState, which would otherwise
            // block IDLE for a car already in WIN or ELIM.
            _state = CAR_STATE.NONE;
            _setState(CAR_STATE.IDLE);
        }
    }
    /// <summary>
    /// Each level adds 0.25 to top speed, acceleration and boost length and 0.3 to boost damping;
    /// player cars ignore the call.
    /// </summary>
    public void increaseAIDifficulty()
    {
        if(_control == CAR_CONTROL.AI) _aiDifficulty++;
    }

    /// <summary>
    /// Detaches listeners and stops the car's tweens before dropping references, so no callback
    /// reaches a disposed car.
    /// </summary>
    public override void dispose()
    {
        RalnoTec.instance.dispatcher.removeEventListener("event_start_race", _onRaceStart);
        RalnoTec.instance.dispatcher.removeEventListener("event_eliminated", _onCarEliminated);

        World.tween.stop(_innerRender, "def");
        World.tween.stop(_render, "def");
        World.tween.stop(_render, "elimScale");
        World.tween.stop(_render, "squish");
        World.tween.stop(_car.renderable, "def");
        World.tween.stop(_car.renderable, "elimRot");
        World.tween.stop(_car.renderable, "spin");
        World.tween.stop(_pos, "def");

        _track = null;
        _car = null;
        _lastPoint.dispose(); _lastPoint = null;
        _workPoint.dispose(); _workPoint = null;
        _targetPoint.dispose(); _targetPoint = null;
        _vectorVelocity.dispose(); _vectorVelocity = null;
        _lastSafePiece = null;
        _innerRender.dispose(); _innerRender = null;
        _smoke = null;
        _fire = null;
        _nitro = null;
        _spark = null;
        _pickup = null;
        _screech = null;
        _shield = null;
        _tweens = null;
        _cars = null;
        _wheels = null;
        _wheelRot = null;
        _weaponQueue = null;
        _camera = null;
        // Sounds are unlooped and silenced rather than destroyed.
        _engineSound.loop = false;
        _engineSound.volume = 0;
        _engineSound = null;
        _boostSound.loop = false;
        _boostSound.volume = 0;
        _boostSound = null;

        base.dispose();
    }

    public static void setPlayerCar(Car pCar)
    {
        _playerCar = pCar;
    }

    public Element carElement {get {return _car;}}

    public WMPoint vectorVelocity {get {return _vectorVelocity;}}

    /// <summary>
    /// Returns the live list, so changes made by callers affect what _fireWeapon sends next.
    /// </summary>
    public List<WEAPON_TYPE> weaponQueue {get {return _weaponQueue;}}

    /*************************************************************************************/
    // editable methods

    protected virtual float _turnSpeed()
    {
        return _SCALE_MAX_SPEED;
    }

    protected virtual float _snapSpeed()
    {
        return _BASE_MAX_SPEED;
    }

    /// <summary>
    /// Added to _velocity.y each second while falling; positive y points down in this space.
    /// </summary>
    protected virtual float _gravity()
    {
        return 35;
    }

    /// <summary>
    /// Height of the landing bounce in _beginLand; the bounce takes 0.1333 s per unit of height.
    /// </summary>
    protected virtual float _bounceHeight()
    {
        return 1;
    }

    
    /*************************************************************************************/
    // private methods

    protected float __maxSpeed()
    {
        return _resultMaxSpeed + (_aiDifficulty * _AI_DIFFICULTY_MOD);
    }

    protected float _absMax()
    {
        return _resultAbsMax;
    }

    protected float _accel()
    {
        return _resultAccel + (_aiDifficulty * _AI_DIFFICULTY_MOD);
    }

    protected float _jumpHeight()
    {
        return _resultJumpHeight;
    }

    protected float _rotSpeed()
    {
        return _resultRotSpeed;
    }

    protected float _boostDamp()
    {
        return _resultBoostDamp + ((_aiDifficulty * _AI_DIFFICULTY_MOD) * 1.2f);
    }

    protected float _boostLength()
    {
        return _resultBoostLength + (_aiDifficulty * _AI_DIFFICULTY_MOD);
    }

    /// <summary>
    /// Gets a StatsData (random perks for AI cars, and for the player when no object_stats is
    /// stored), then folds it into the _result fields. For example, speed stat 50 at race speed 1.2
    /// gives max speed 20 × 1.2 + 50 × 0.1 = 29.
    /// </summary>
    private void _calculateStats()
    {
        string speedPerk = string.Empty;
        string extraPerk = string.Empty;
        StatsData stats = null;
        if(_control == CAR_CONTROL.AI)
        {
            speedPerk = ConstantsGameplay.getRandomPerkData().id;
            extraPerk = ConstantsGameplay.getRandomPerkData().id;
            stats = DataManager.calculateStats(ConstantsGameplay.carTypeToXmlString(_type), speedPerk, extraPerk);
        }
        else if(_control == CAR_CONTROL.PLAYER)
        {
            stats = RalnoTec.instance.getObject("object_stats") as StatsData;
            if(stats == null)
            {
                speedPerk = ConstantsGameplay.getRandomPerkData().id;
                extraPerk = ConstantsGameplay.getRandomPerkData().id;
                stats = DataManager.calculateStats(ConstantsGameplay.carTypeToXmlString(_type), speedPerk, extraPerk);
            }
        }

        _raceSpeedMod = RalnoTec.instance.getFloat("float_race_speed");

        // Rotation speed below is also driven by the jump stat, and boost damping and length by
        // the boost stat.
        _resultMaxSpeed = _BASE_MAX_SPEED * _raceSpeedMod + stats.speed * _SCALE_MAX_SPEED;
        _resultAbsMax = _BASE_ABS_MAX * _raceSpeedMod + stats.boost * _SCALE_ABS_MAX;
        _resultAccel = _BASE_ACCEL * _raceSpeedMod + stats.acceleration * _SCALE_ACCEL;
        _resultJumpHeight = _BASE_JUMP_HEIGHT + stats.jump * _SCALE_JUMP_HEIGHT;
        _resultRotSpeed = _BASE_ROT_SPEED + stats.jump * _SCALE_ROT_SPEED;
        _resultBoostDamp = _BASE_BOOST_DAMP + stats.boost * _SCALE_BOOST_DAMP;
        _resultBoostLength = _BASE_BOOST_LENGTH + stats.boost * _SCALE_BOOST_LENGTH;

        // Starting items come from the stats' extras, converted from their XML ids into weapon
        // types in order.
        foreach(string id in stats.extras)
            _weaponQueue.Add(ConstantsGameplay.getWeaponTypeFromXMLString(id));

        _primeWeapon();
    }

    /*************************************************************************************/
    // public methods

    public float speed {get {return _speed;}}

    public int lane {get {return _lane;}}

    public CAR_CONTROL controlMode {get {return _control;}}

    public Collider elementCollider {get {return _elementCollider;}}

    public Collider carCollider {get {return _carCollider;}}

    public bool primary {get {return _index == 0;}}

    public AIR_STATE airState {get {return _air;}}

    /// <summary>
    /// For AI cars this also stores the distance to the player in _playerDist. More than 5 units
    /// behind adds 0.2 per unit (15 behind at difficulty 0 gives +3), ahead subtracts 0.05 per
    /// unit, and the difficulty bonus is added both here and inside __maxSpeed.
    /// </summary>
    public float maxSpeed{get
    {
        if(_control == CAR_CONTROL.AI)
        {
            _playerDist = Mathf.Abs(_pos.z - _playerCar.pos.z);
            if(_pos.z > _playerCar.pos.z + _PLAYER_NONSPEED_DIST) return __maxSpeed() + (_playerDist * _MAX_AI_SPEED_MOD_BEHIND) + (_AI_DIFFICULTY_MOD * _aiDifficulty);
            if(_pos.z < _playerCar.pos.z) return __maxSpeed() - (_playerDist * _MAX_AI_SPEED_MOD_FRONT) + (_AI_DIFFICULTY_MOD * _aiDifficulty);
            return __maxSpeed() + (_AI_DIFFICULTY_MOD * _aiDifficulty);
        }
        return __maxSpeed();
    }}

    
    /*************************************************************************************/
    // private methods

    private void _onCarCollision(Collider pCollider)
    {
        if(pCollider == _elementCollider) return;

        foreach(Car c in _cars)
        {
            if(c.elementCollider == pCollider)
            {
                switch(_air)
                {
                    case AIR_STATE.FLAT:
                        // Rear-end hit: larger z means behind, so the trailing car within 3 units
                        // sideways loses 30% of its speed, while the car ahead only sparks, and
                        // both shake.
                        if(_pos.z > c.pos.z && Mathf.Abs(_pos.x - c.pos.x) < 3f)
                        {
                            doHit(0.7f, 0, true);
                            c.doSpark(30, 0);
                            c.doShake();
                            doShake();
                        }
                        // A car in mid-lane-change whose x differs from the other car's turns back
                        // toward the lane it came from, with a half-second lockout.
                        switch(_state)
                        {
                            case CAR_STATE.TURN:
                                if(_pos.x > c.pos.x) _doTurn(_lastLane, 0.5f);
                                else if(_pos.x < c.pos.x) _doTurn(_lastLane, 0.5f);
                                break;
                        }
                        if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("ran into an opponent", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
                        break;
                    case AIR_STATE.FALL:
                    case AIR_STATE.LAND:
                        // Smaller y is higher, so the car on top bounces up with a jump of 3 and a
                        // nitro boost. The car below drops to 1% of its speed and is stunned for
                        // 0.4 s if it is the player or 0.5 s if it is an AI.
                        if(_pos.y < c.pos.y)
                        {
                            doJump(3, false);
                            RalnoTec.instance.sound.playClip("game_jump", 0.4f, true);
                            doNitroBoost();
                            if(c.controlMode == CAR_CONTROL.PLAYER)
                            {
                                c.doSquish(0.01f, 0.4f, false);
                                DataLogger.addGameAction("got jumped on by an opponent", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
                            }
                            else c.doSquish(0.01f, 0.5f, false);
                            c.doShake();
                            doShake();
                            if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("jumped on an opponent", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Starts a lane change unless locked out. _turnTimer usually sits just below 0 after counting
    /// down, so adding 0.5 gives a little under half a second of lockout.
    /// </summary>
    private void _doTurn(int pLane, float pTimer = 0)
    {
        if(_turnTimer > 0) return;

        _lastLane = _lane;
        _lane = pLane;
        _aiLane = _lane;

        _turnTimer += pTimer;
        _setState(CAR_STATE.TURN);
    }
    private void _findTweens()
    {
        _tweens = UnityEngine.Object.FindObjectsOfType<TweenStart>();
        if(_tweens == null) _tweens = new TweenStart[0];
    }
    /// <summary>
    /// The aiweight session is shared across cars, so only the first car registers it: IDLE weighs
    /// 7 against 1 each for left, right and jump, and 0.2 for weapon.
    /// </summary>
    private void _setupAiWeight()
    {
        if(RalnoTec.instance.weight.getNumberOfObjectsInSession("aiweight") > 0) return;
        RalnoTec.instance.weight.addWeightToSession(AI_GOAL.TURNL, 1, true, "aiweight");
        RalnoTec.instance.weight.addWeightToSession(AI_GOAL.TURNR, 1, false, "aiweight");
        RalnoTec.instance.weight.addWeightToSession(AI_GOAL.JUMP, 1, false, "aiweight");
        RalnoTec.instance.weight.addWeightToSession(AI_GOAL.IDLE, 7, false, "aiweight");
        RalnoTec.instance.weight.addWeightToSession(AI_GOAL.WEAPON, 0.2f, false, "aiweight");
    }

    /// <summary>
    /// Same as the FLAT branch of _setAirState but without the thud sound; used at construction.
    /// </summary>
    private void _initAirState()
    {
        _air = AIR_STATE.FLAT;
        World.tween.stop(_render, "y");
        _velocity.y = 0;
        _floor = _pos.y;
        World.tween.tween(_car.renderable, 0.1f, WMTweener.tweenDict("rotationX", 0), true, "linear", 0, "def");
        _allowJumpInput = true;
    }

    /// <summary>
    /// Air cycle: JUMP and LAND run a height tween whose end calls _endJump and enters FALL. FALL
    /// adds gravity until the car reaches y 0, then enters LAND after a long fall or FLAT after a
    /// short one.
    /// </summary>
    private void _setAirState(AIR_STATE pNewState, bool pFlag = false)
    {
        _air = pNewState;
        switch(_air)
        {
            case AIR_STATE.FLAT:
                World.tween.stop(_render, "y");
                _velocity.y = 0;
                _floor = _pos.y;
                World.tween.tween(_car.renderable, 0.1f, WMTweener.tweenDict("rotationX", 0), true, "linear", 0, "def");
                RalnoTec.instance.sound.playClip("elem_generic_thud", 1f, true);
                _allowJumpInput = true;
                break;
            case AIR_STATE.JUMP:
                // _lastY seeds _calcVelocityFromRender so the first frame of the tween does not
                // read a jump from stale height.
                _lastY = _pos.y;
                _beginJump(pFlag);
                _allowJumpInput = false;
                break;
            case AIR_STATE.LAND:
                _lastY = _pos.y;
                _floor = _pos.y;
                _velocity.y = 0;
                _beginLand();
                _allowJumpInput = true;
                break;
            case AIR_STATE.FALL:
                _fallTime = 0;
                // Nose tips down 15 degrees, and vertical speed restarts from rest so gravity
                // builds it up.
                World.tween.tween(_car.renderable, 0.6f, WMTweener.tweenDict("rotationX", -15), true, "ease", 0, "def");
                _velocity.y = 0;
                break;
        }
    }

    /// <summary>
    /// Once ELIM, only WIN is accepted; once WIN, nothing more is. Entering a state runs its setup
    /// once, and per-frame behaviour lives in update.
    /// </summary>
    private void _setState(CAR_STATE pNewState)
    {
        if(_state == CAR_STATE.ELIM && pNewState != CAR_STATE.WIN || _state == CAR_STATE.WIN) return;
        _state = pNewState;
        switch(_state)
        {
            case CAR_STATE.PRE:
                break;
            case CAR_STATE.HIT:
                _player.setTrigger("hit");
                break;
            case CAR_STATE.WIN:
                _stopBoost();
                _restartTime = 3;
                break;
            // Follows a scripted path, one step per call. Position and rotation tween to the
            // step's values over its time divided by the race speed (2 s at 1.25 gives 1.6 s),
            // with the step's y negated for this space.
            case CAR_STATE.TWEEN:
                _stopBoost();
                _vectorVelocity.to(0, 0, 0);
                if(_tweenStep != null)
                {
                    // Fire rate scales inversely with step duration: a 0.5 s step at race speed 1
                    // gives 50 particles per second.
                    _setBoostFireEnabled(true, 25 / (_tweenStep.time / _raceSpeedMod));
                    World.tween.tween(_pos, _tweenStep.time / _raceSpeedMod, WMTweener.tweenDict("x", _tweenStep.position.x,
                                                                                                     "y", -_tweenStep.position.y,
                                                                                                     "z", _tweenStep.position.z),
                                                                                                     true, _tweenStep.getEase(), 0, "def"
                                                                                                     ).onComplete(_tweenStepComplete);
                    // Each axis moves by the normalized angle difference from the current
                    // rotation, so the car turns the short way round.
                    World.tween.tween(_car.renderable, _tweenStep.time / _raceSpeedMod, WMTweener.tweenDict("rotationX", WMUtils.normalizeAngle(_tweenStep.rotation.x - _car.renderable.rotationX) + _car.renderable.rotationX,
                                                                                                         "rotationY", WMUtils.normalizeAngle(_tweenStep.rotation.y - _car.renderable.rotationY) + _car.renderable.rotationY,
                                                                                                         "rotationZ", WMUtils.normalizeAngle(_tweenStep.rotation.z - _car.renderable.rotationZ) + _car.renderable.rotationZ),
                                                                                                         true, _tweenStep.getEase(), 0, "def");
                }
                else
                {
                    // End of the path: a boost, control back in IDLE, and a FALL to bring the car
                    // down to the track.
                    doBoost();
                    _setState(CAR_STATE.IDLE);
                    _setAirState(AIR_STATE.FALL);
                }
                break;
            case CAR_STATE.TURN:
                // Target x is the template tile's lane point halfway along. The tween uses id xz
                // so that it does not cancel the def tweens on _pos.
                _targetPoint.toPoint(_tileData.collisionAtPer(0.5f, _lane, 0));
                World.tween.tween(_pos, _turnSpeed(), WMTweener.tweenDict("x", _targetPoint.x), true, "linear", 0, "xz"
                                  ).onComplete(_turnComplete);
                break;
            case CAR_STATE.ELIM:
                _stopBoost();
                if(_control == CAR_CONTROL.AI)
                {
                    // AI cars spin six full turns (3 × 720 degrees) and shrink to 1% scale after a
                    // half-second delay; the player car keeps its model.
                    _car.renderable.rotationY = _car.renderable.rotationY % 360;
                    World.tween.tween(_car.renderable, 1f, WMTweener.tweenDict("rotationY", 3 * 720f), true, "quadOut", 0.5f, "elimRot");
                    World.tween.tween(_render, 1f, WMTweener.tweenDict("scaleX", 0.01f, "scaleY", 0.01f, "scaleZ", 0.01f), true, "quadOut", 0.5f, "elimScale");
                }
                RalnoTec.instance.modifyInt("int_cars", -1);
                // Sent directly rather than through _dispatchEvent, so every car's elimination is
                // broadcast, not only the primary car's.
                RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_eliminated", "index", _index, "character", _playerName));
                break;
        }
    }

    /// <summary>
    /// Player cars win with at least one int_fists. In a RACE, AI cars count how many cars from
    /// index 1 on are ahead (smaller z) and lose below third place; in ELIM, AI cars always win.
    /// </summary>
    public void testForAnimation(params object[] pParams)
    {
        if(_control == CAR_CONTROL.PLAYER)
        {
            if(RalnoTec.instance.getInt("int_fists") >= 1) _doWinAnimation();
            else _doLoseAnimation();
        }
        else if(_track.data.type == RACE_TYPE.RACE)
        {
            int place = 1;
            for(int i = 0; i < _cars.Length - 1; i++)
                if(_pos.z > _cars[i + 1].pos.z) place++;
            if(place > 3) _doLoseAnimation();
            else _doWinAnimation();
        }
        else if(_track.data.type == RACE_TYPE.ELIM) _doWinAnimation();
    }
    private void _doWinAnimation(params object[] pParams)
    {
        _player.setTrigger("win");
    }
    private void _doLoseAnimation(params object[] pParams)
    {
        _player.setTrigger("lose");
    }
    /// <summary>
    /// Ends both a lane change and a spin-out by returning to IDLE, which _setState ignores once
    /// the car is in WIN or ELIM.
    /// </summary>
    private void _turnComplete(params object[] pParams)
    {
        _setState(CAR_STATE.IDLE);
    }

    /// <summary>
    /// Advances the path and re-enters TWEEN; a null next step takes the end-of-path branch in
    /// _setState.
    /// </summary>
    private void _tweenStepComplete(params object[] pParams)
    {
        _tweenStep = _tweenStep.nextStep;
        _setState(CAR_STATE.TWEEN);
    }

    /// <summary>
    /// A rate of -1 means enable without changing the current rate.
    /// </summary>
    private void _setBoostFireEnabled(bool pEnabled, float pRate = -1)
    {
        if(_fire == null) return;
        if(pEnabled == false)
            _fire.emissionRate = 0;
        else
        {
            if(pRate != -1) _fire.emissionRate = pRate;
        }
    }

    /// <summary>
    /// Enabling nitro silences the regular fire emitter. The nitro emission rate itself is set each
    /// frame by _updateBoost.
    /// </summary>
    private void _setNitroFireEnabled(bool pEnabled)
    {
        if(_nitro == null) return;
        if(pEnabled)
            _fire.emissionRate = 0;
        else _nitro.emissionRate = 0;
    }

    /// <summary>
    /// Restarts the effect and emits exactly one particle; doShield times the shield to that
    /// particle's lifetime.
    /// </summary>
    private void _setShieldEnabled(bool pEnabled)
    {
        if(_shield == null) return;
        if(pEnabled)
        {
            _shield.Stop();
            _shield.Clear();
            _shield.Emit(0);
            _shield.Emit(1);
        }
        else _shield.Clear();
    }

    /// <summary>
    /// pRate is 1 minus the speed fraction, so a stopped car smokes at 20 and a car at full speed
    /// at 0. On the ground in IDLE or TURN, screech follows the speed fraction: half speed gives
    /// smoke 10 and screech 5, and boosting past max clamps to smoke 0 and screech 10.
    /// </summary>
    private void _setSmokeRate(float pRate)
    {
        if(_smoke == null) return;
        pRate = Mathf.Clamp(pRate, 0, 1);
        _smoke.emissionRate = pRate * _BASE_MAX_SPEED;
        if(_state == CAR_STATE.IDLE || _state == CAR_STATE.TURN)
        {
            if(_air == AIR_STATE.FLAT || _air == AIR_STATE.LAND) _screech.emissionRate = (1 - pRate) * 10;
            else _screech.emissionRate = 0;
        }
        else _screech.emissionRate = 0;
    }
    private void _setScreechRate(float pRate)
    {
        pRate = Mathf.Clamp(pRate, 0, 1);
        if(pRate != 0) _screech.emissionRate = (1 - pRate) * 10;
        else _screech.emissionRate = 0;
    }

    /**
     This method updates the Car.

     @param dt The time since last update.
     */
    public override void update(float dt)
    {
        base.update(dt);

        if(_weaponTimer > 0)
            _weaponTimer -= dt;
        if(_turnTimer >= 0)
            _turnTimer -= dt;

        _updateAI(dt);
        _updateSpeed(dt);
        _updateBoost();
        _updateWheels(dt);

        switch(_state)
        {
            case CAR_STATE.PRE:
                break;
            case CAR_STATE.HIT:
                _hitTimer -= dt;
                if(_hitTimer < 0)
                    _setState(CAR_STATE.IDLE);
                break;
            case CAR_STATE.IDLE:
                _testFireWeapon();
                break;
        }

        // During TWEEN the path tween moves the car, so air physics and lane input are skipped.
        switch(_state)
        {
            case CAR_STATE.TWEEN:
                break;
            default:
                _updateAir(dt);
                break;
        }

        // Airborne travel and vertical speed are added here, while FLAT ground travel was already
        // applied directly in _updateAir.
        _pos.x += _vectorVelocity.y * dt;
        _pos.z += _vectorVelocity.x * dt;
        _pos.y += _velocity.y * dt;
        _pos.clean();

        render();
        applyRenderable();
        _testBeginTween();

        // Three seconds after WIN, the primary car asks for a race restart.
        if(_state == CAR_STATE.WIN && _restartTime > 0 && primary)
        {
            _restartTime -= dt;
            if(_restartTime < 0)
            {
                _dispatchEvent("event_restart_race");
                return;
            }
        }

        if(_boostJumpTime > 0)
        {
            _boostJumpTime -= dt;
            if(_boostJumpTime <= 0) _boostJump = 1;
        }

        if(_shieldTimer > 0)
        {
            _shieldTimer -= dt;
            if(_shieldTimer <= 0)
                _doShieldBreak();
        }

        _updateParticles(dt);
        // The fraction can go negative while boosting above max speed; _setSmokeRate clamps it.
        _setSmokeRate(1f - (_speed / maxSpeed));
    }

    /// <summary>
    /// Elimination check at a segment line. The track counts cars past each segment, and the car
    /// that arrives when the count already equals that segment's limit is eliminated. Otherwise it
    /// is counted and moves on. Once _currentSegment reaches one less than the number of cars (3
    /// with 4 cars), no more checks run.
    /// </summary>
    private void _testCarEliminated(bool pFlagFinish)
    {
        if(_currentSegment >= _cars.Length - 1) return;
        
        if(_track.numberOfCarsPastSegment[_currentSegment] == _track.segmentCarLimit[_currentSegment])
            _setState(CAR_STATE.ELIM);
        else
        {
            _track.numberOfCarsPastSegment[_currentSegment]++;
            _currentSegment++;
            if(pFlagFinish)
                _dispatchEvent("event_cross_finish");
        }
    }
    /// <summary>
    /// Called only in IDLE. An AI fires when its goal is WEAPON and then clears the goal; the
    /// player fires on a fresh input_z press while powers are enabled.
    /// </summary>
    private void _testFireWeapon()
    {
        switch(_control)
        {
            case CAR_CONTROL.AI:
                switch(_goal)
                {
                    case AI_GOAL.WEAPON:
                        _fireWeapon();
                        _setGoalComplete();
                        break;
                }
                break;
            case CAR_CONTROL.PLAYER:
                if(RalnoTec.instance.input.getInputFresh("input_z") && ConstantsApp.powerEnabled)
                    _fireWeapon();
                break;
        }
    }
    /// <summary>
    /// The 0.5 s cooldown starts even with an empty queue. The spawn event carries this car and the
    /// head item, which is then removed and the next one is primed.
    /// </summary>
    private void _fireWeapon()
    {
        if(_weaponTimer <= 0)
        {
            _weaponTimer = 0.5f;
            if(_weaponQueue.Count > 0)
            {
                RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_spawn_weapon", "source", this, "type", _weaponQueue[0]));
                if(_control == CAR_CONTROL.PLAYER)
                    DataLogger.addGameAction("used an item", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(_weaponQueue[0]));
                _weaponQueue.RemoveAt(0);
            }
            _primeWeapon();
        }
    }
    /// <summary>
    /// Player cars only: publishes the head item, or NONE, to string_power and logs it.
    /// </summary>
    private void _primeWeapon()
    {
        if(_control != CAR_CONTROL.PLAYER) return;
        WEAPON_TYPE type = WEAPON_TYPE.NONE;
        if(_weaponQueue.Count > 0) type = _weaponQueue[0];
        RalnoTec.instance.setString("string_power", type.ToString());
        DataLogger.addGameAction("picked up an item while empty", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(type));
    }

    /// <summary>
    /// Outside TWEEN, any TweenStart zone containing the car starts that zone's path from its first
    /// step.
    /// </summary>
    private void _testBeginTween()
    {
        if(_state != CAR_STATE.TWEEN)
            for(int i = 0; i < _tweens.Length; i++)
                if(_tweens[i].testContainsPoint(_pos))
                {
                    _tweenStep = _tweens[i].next;
                    _setState(CAR_STATE.TWEEN);
                }
    }

    /// <summary>
    /// FLAT cars move along z directly and can turn, steer lanes and jump. Airborne cars move
    /// through _vectorVelocity at the same speed, and lane input still runs but only starts a turn
    /// from IDLE.
    /// </summary>
    private void _updateAir(float dt)
    {
        switch(_air)
        {
            case AIR_STATE.FLAT:
                _vectorVelocity.to(0, 0, 0);
                break;
            default:
                _vectorVelocity.to(-_speed, 0, 0);
                break;
        }

        switch(_air)
        {
            case AIR_STATE.FLAT:
                _handleLaneInput(dt);
                _pos.z -= _speed * dt;
                _testJump();
                _updateTurn(dt);
                break;
            case AIR_STATE.LAND:
                _calcVelocityFromRender(dt);
                _testJump();
                _handleLaneInput(dt);
                break;
            case AIR_STATE.JUMP :
                _calcVelocityFromRender(dt);
                _testJump();
                _handleLaneInput(dt);
                break;
            case AIR_STATE.FALL :
                _fallTime += dt;
                _velocity.y += _gravity() * dt;
                _testJump();
                _handleLaneInput(dt);
                // Predicts the next frame's height. For example, y -0.2 with velocity 10 and dt
                // 0.03 gives 0.1 > 0, so the car snaps to y 0 and lands.
                if(_pos.y + _velocity.y * dt > 0)
                {
                    _pos.y = 0;
                    _velocity.y = 0;
                    // A fall longer than 0.3 s earns the LAND bounce; a shorter one settles
                    // straight to FLAT.
                    if(_fallTime > 0.3f)
                        _setAirState(AIR_STATE.LAND);
                    else
                        _setAirState(AIR_STATE.FLAT);
                }
                break;
        }
        // Sinking more than 0.5 below the track means the car fell off. It is placed 2 units above
        // the centre of _lastSafePiece, facing along that piece, with zero speed, and falls from
        // there.
        if(_pos.y > 0.5f)
            {
                _setAirState(AIR_STATE.FALL);
                _dispatchEvent("event_fall_off_track");
                _carVector = _lastSafePiece.data.rotationVector;
                _workPoint.toPoint(_lastSafePiece.data.collisionAtPer(0.5f, 0, 0));
                _pos.y = _workPoint.y - 2;
                _pos.x = _workPoint.x;
                _pos.z = _workPoint.z;

                World.tween.stop(_innerRender, "def");
                _innerRender.rotationY = _carVector;
                _lastPoint.toPoint(_pos);

                _vectorVelocity.to(0, 0, 0);
                _speed = 0;
            }
    }

    /// <summary>
    /// Runs for every car once the race starts, but only AI cars act on _goal. A new goal is drawn
    /// every 0.2 to 0.8 s and stays until a handler consumes it or the next draw replaces it.
    /// </summary>
    private void _updateAI(float dt)
    {
        if(_state == CAR_STATE.PRE) return;

        _aiResetTime -= dt;
        if(_aiResetTime < 0)
        {
            _aiResetTime = WMUtils.getRandom(0.2f, 0.8f, true);
            _goal = (AI_GOAL)RalnoTec.instance.weight.getRandomObjectFromSession("aiweight");
        }
    }

    private void _setGoalComplete()
    {
        _goal = AI_GOAL.IDLE;
    }

    /// <summary>
    /// Only the primary car sends these events, so effects tied to them follow that car alone.
    /// </summary>
    private void _dispatchEvent(string pEvent, params object[] pData)
    {
        if(primary) RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects(pEvent, pData));
    }

    /// <summary>
    /// Lane steering in IDLE or TURN; a new turn begins only from IDLE. The player moves one lane
    /// per press direction, with left taking priority. An AI turn goal is consumed even when
    /// clamping keeps the lane unchanged, as with TURNL while already in lane 1.
    /// </summary>
    private void _handleLaneInput(float dt)
    {
        switch(_state)
        {
            case CAR_STATE.IDLE:
            case CAR_STATE.TURN:
                break;
            default:
                return;
        }

        int aLane = _lane;
        switch(_control)
        {
            case CAR_CONTROL.PLAYER:
                bool left = RalnoTec.instance.input.getInput("input_left");
                bool right = RalnoTec.instance.input.getInput("input_right");
                // With accelerometer steering switched on, this method never changes the player's
                // lane.
                if(!DataCloud.instance.getBool("bool_use_accel"))
                {
                    if(left) aLane++;
                    else if(right) aLane--;
                }
                aLane = Mathf.Clamp(aLane, -1, 1);
                break;
            case CAR_CONTROL.AI:
                aLane = _aiLane;
                switch(_goal)
                {
                    case AI_GOAL.TURNL:
                        aLane++;
                        _setGoalComplete();
                        break;
                    case AI_GOAL.TURNR:
                        aLane--;
                        _setGoalComplete();
                        break;
                }
                aLane = Mathf.Clamp(aLane, -1, 1);
                break;
        }

        if(aLane != _lane && _state == CAR_STATE.IDLE)
        {
            _doTurn(aLane);
            RalnoTec.instance.sound.playClip("game_turn", 0.3f, true);
        }
    }

    /// <summary>
    /// Spark and hit-smoke timers end their continuous emission. While a shield is up, its effect
    /// is placed 2 units from the car toward the camera and 0.5 up.
    /// </summary>
    private void _updateParticles(float dt)
    {
        if(_spark != null)
        {
            _sparkTime -= dt;
            if(_sparkTime <= 0) _spark.emissionRate = 0;
        }
        if(_hitSmoke != null)
        {
            _hitSmokeTime -= dt;
            if(_hitSmokeTime <= 0) _hitSmoke.emissionRate = 0;
        }
        if(_shield != null && _shieldValue > 0)
            _shieldTransform.position = _rootTransform.position + (_cameraTransform.position - _rootTransform.position).normalized * 2f + Vector3.up * 0.5f;
    }

    /// <summary>
    /// Points the car along its travel. The heading comes from the movement since last frame in (z,
    /// x) order, turned into an angle relative to the current facing. With no movement, the last
    /// heading is kept.
    /// </summary>
    private void _updateTurn(float dt)
    {
        switch(_state)
        {
            case CAR_STATE.IDLE:
            case CAR_STATE.TURN:
                break;
            default:
                return;
        }

        float angle = 0;
        if(!_lastPoint.equals(_pos))
        {
            _workPoint.to(_lastPoint.z, _lastPoint.x, 0);
            _workPoint.subtract(_pos.z, _pos.x, 0);
            angle = WMUtils.normalizeAngle(_workPoint.angle - _innerRender.rotationY);
        }
        else angle = WMUtils.normalizeAngle(_carVector - _innerRender.rotationY);
        _lastPoint.toPoint(_pos);

        _carVector = _innerRender.rotationY + angle;
        // The rounded turn delta drives the driver's turn animation.
        _player.setFloat("turn", Mathf.Round(angle));

        World.tween.tween(_innerRender, 0.075f, WMTweener.tweenDict("rotationY", _carVector), true, "linear", 0, "def");
        // The model's own rotation cancels _render's rotation so the model faces the _innerRender
        // heading.
        _car.renderable.rotationY = _innerRender.rotationY - _render.rotationY;
    }

    private void _handleFallInput(float dt)
    {
        switch(_state)
        {
            case CAR_STATE.IDLE:
                break;
            default:
                return;
        }

        World.tween.stop(_innerRender, "y");
        switch(_control)
        {
            case CAR_CONTROL.PLAYER:
                if(RalnoTec.instance.input.getInput("input_left"))
                    _innerRender.rotationY -= _rotSpeed() * dt;
                if(RalnoTec.instance.input.getInput("input_right"))
                    _innerRender.rotationY += _rotSpeed() * dt;
                break;
            case CAR_CONTROL.AI:
                break;
        }
        _innerRender.rotationY = WMUtils.normalizeAngle(_innerRender.rotationY);
        _car.renderable.rotationY = _innerRender.rotationY - _render.rotationY;
    }

    /// <summary>
    /// The shield lasts one particle lifetime. While _shieldTimer is above 0, doHit blocks item
    /// hits and doSpinOut is ignored.
    /// </summary>
    public void doShield()
    {
        if(_shield == null) return;
        RalnoTec.instance.sound.playClip("weapon_shield_use", 1f, true);
        _shieldTimer = _shield.startLifetime;
        _shieldValue = 1;
        _setShieldEnabled(true);
    }

    /// <summary>
    /// Called by update when _shieldTimer runs out; hits do not end the shield early.
    /// </summary>
    private void _doShieldBreak()
    {
        if(_shield == null) return;
        RalnoTec.instance.sound.playClip("weapon_shield_hit", 1f, true);
        _shieldTimer = -1;
        _setShieldEnabled(false);
    }

    /// <summary>
    /// Ignored outside active racing states. Nitro lasts half a normal boost (1 s when boost length
    /// is 2) and adds a 1.3 speed multiplier in _updateSpeed.
    /// </summary>
    public void doNitroBoost()
    {
        if(_state == CAR_STATE.WIN || _state == CAR_STATE.ELIM || _state == CAR_STATE.NONE || _state == CAR_STATE.PRE) return;

        _setNitroFireEnabled(true);
        _dispatchEvent("event_start_boost");

        _nitroBoostTimer = _boostLength() * 0.5f;
        // The hit sound plays only when the boost loop is silent, which means no boost was already
        // running.
        if(_boostSound.volume == 0) RalnoTec.instance.sound.playClip("elem_boost_hit", 0.1f, true);
        if(RalnoTec.instance.sound.mutedSfx == false && RalnoTec.instance.sound.isActive)
            _boostSound.volume = 0.1f;
    }

    /// <summary>
    /// Start effects and the start event fire only when no boost is running. A repeat boost
    /// refreshes the timer to full length without adding to it.
    /// </summary>
    public void doBoost()
    {
        if(_state == CAR_STATE.WIN || _state == CAR_STATE.ELIM || _state == CAR_STATE.NONE || _state == CAR_STATE.PRE) return;

        if(_boostTimer <= 0)
        {
            _setBoostFireEnabled(true);
            _dispatchEvent("event_start_boost");
        }

        _boostTimer = _boostLength();
        if(_boostSound.volume == 0) RalnoTec.instance.sound.playClip("elem_boost_hit", 0.1f, true);
        if(RalnoTec.instance.sound.mutedSfx == false && RalnoTec.instance.sound.isActive)
            _boostSound.volume = 0.1f;
    }

    /// <summary>
    /// Nitro takes priority over regular boost fire; both emit at 5 per unit of speed, so 100 at
    /// speed 20.
    /// </summary>
    private void _updateBoost()
    {
        switch(_state)
        {
            case CAR_STATE.TWEEN:
                break;
            default:
                if(_nitroBoostTimer > 0) _nitro.emissionRate = _speed * 5;
                else if(_boostTimer > 0) _fire.emissionRate = _speed * 5;
                break;
        }
    }

    /// <summary>
    /// Raises speed to at least 1.15 times the given amount (23 for 20) and never lowers it.
    /// </summary>
    public void doHitBoost(float pAmt)
    {
        if(_speed < pAmt * 1.15f)
            _speed = pAmt * 1.15f;
    }

    /// <summary>
    /// Height is scaled by any active boost-jump multiplier before the JUMP tween is built.
    /// </summary>
    public void doJump(float pHeight, bool pDoAnimation)
    {
        _currentJump = pHeight * _boostJump;
        _setAirState(AIR_STATE.JUMP, pDoAnimation);
    }

    /// <summary>
    /// Every pickup gives a burst of 20 pickup particles. Coins count only for the player.
    /// </summary>
    public void doPickup(GAME_ELEMENT_TYPE pType)
    {
        if(_pickup != null) _pickup.Emit(20);
        switch(pType)
        {
            case GAME_ELEMENT_TYPE.COIN :
                switch(_control)
                {
                    case CAR_CONTROL.PLAYER:
                        RalnoTec.instance.modifyInt("int_coins", 1);
                        break;
                    default:
                        break;
                }
                break;
            // Item boxes fill only an empty queue, so pickups hold one item at a time; a full
            // queue just logs for the player.
            case GAME_ELEMENT_TYPE.BOX_BOOST:
                if(_weaponQueue.Count < 1)
                {
                    _weaponQueue.Add(WEAPON_TYPE.NITRO_BOOST);
                    _primeWeapon();
                }
                else
                {
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("picked up an item while had an item", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.NITRO_BOOST));
                }
                break;
            case GAME_ELEMENT_TYPE.BOX_BOOT :
                if(_weaponQueue.Count < 1)
                {
                    _weaponQueue.Add(WEAPON_TYPE.THE_BOOT);
                    _primeWeapon();
                }
                else
                {
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("picked up an item while had an item", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.THE_BOOT));
                }
                break;
            case GAME_ELEMENT_TYPE.BOX_BANANA :
                if(_weaponQueue.Count < 1)
                {
                    _weaponQueue.Add(WEAPON_TYPE.BANANA);
                    _primeWeapon();
                }
                else
                {
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("picked up an item while had an item", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.BANANA));
                }
                break;
            case GAME_ELEMENT_TYPE.BOX_ROCKET :
                if(_weaponQueue.Count < 1)
                {
                    _weaponQueue.Add(WEAPON_TYPE.BOTTLE_ROCKET);
                    _primeWeapon();
                }
                else
                {
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("picked up an item while had an item", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.BOTTLE_ROCKET));
                }
                break;
            case GAME_ELEMENT_TYPE.BOX_SHIELD :
                if(_weaponQueue.Count <1)
                {
                    _weaponQueue.Add(WEAPON_TYPE.SHIELD);
                    _primeWeapon();
                }
                else
                {
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("picked up an item while had an item", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " " + ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.SHIELD));
                }
                break;
        }
    }

    /// <summary>
    /// With no duration and no timed smoke running, it gives a single burst. Otherwise it emits
    /// continuously until _updateParticles ends it after pTime.
    /// </summary>
    public void doHitSmoke(int pAmt, float pTime)
    {
        if(pTime <= 0 && _hitSmokeTime <= 0)
            _hitSmoke.Emit(pAmt);
        else
        {
            _hitSmoke.emissionRate = pAmt;
            _hitSmokeTime = pTime;
            _hitSmoke.Play();
        }
    }

    public void doBoostJump(float pBoostAmt, float pBoostTime)
    {
        _boostJump = pBoostAmt;
        _boostJumpTime = pBoostTime;
    }

    /// <summary>
    /// Ignored in WIN and TWEEN. With a shield, only car collisions still cost speed. Without one,
    /// boosts stop, HIT starts when pHitTime &gt; 0, the stun keeps the longer of the old and new
    /// times, and speed is scaled (0.7 turns 20 into 14).
    /// </summary>
    public void doHit(float pSpeedMult, float pHitTime, bool pIsCar = false)
    {
        switch(_state)
        {
            case CAR_STATE.WIN:
            case CAR_STATE.TWEEN:
                break;
            default:
                if(_shieldTimer > 0)
                {
                    if(pIsCar) _speed = pSpeedMult * _speed;
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("blocked an item with a shield", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Blocked a Hit");
                }
                else
                {
                    _stopBoost();
                    if(pHitTime > 0)
                        _setState(CAR_STATE.HIT);
                    if(pHitTime > _hitTimer)
                        _hitTimer = pHitTime;
                    _speed = pSpeedMult * _speed;
                }
                break;
        }
    }

    /// <summary>
    /// Sparks only while the lap timer runs; zero time with no sparks running gives a burst,
    /// otherwise sparks emit continuously for pTime.
    /// </summary>
    public void doSpark(int pCount, float pTime)
    {
        if(_state == CAR_STATE.WIN) return;
        if(RalnoTec.instance.getFloat("float_lap_time") > 0)
        {
            if(pTime <= 0 && _sparkTime <= 0)
                _spark.Emit(pCount);
            else
            {
                _spark.emissionRate = pCount;
                _sparkTime = pTime;
                _spark.Play();
            }
        }
    }

    /// <summary>
    /// Bounce then hit; a stun from doHit puts the car in HIT, which blocks lane steering and
    /// jumping until it ends.
    /// </summary>
    public void doBounce(float pBounceHeight, float pSpeedMult, float pHitTime, bool pIsCar = false)
    {
        switch(_state)
        {
            case CAR_STATE.WIN:
            case CAR_STATE.TWEEN:
                break;
            default:
                doJump(pBounceHeight, false);
                doHit(pSpeedMult, pHitTime, pIsCar);
                break;
        }
    }

    /// <summary>
    /// Flattens the body within 0.05 s, then a second squish tween eases it back to full scale, and
    /// the car takes a hit.
    /// </summary>
    public void doSquish(float pSpeedMult, float pHitTime, bool pIsCar = false)
    {
        switch(_state)
        {
            case CAR_STATE.WIN:
            case CAR_STATE.TWEEN:
                break;
            default:
                _squish.Play();
                World.tween.tween(_render, 0.05f, WMTweener.tweenDict("scaleY", 0.3f, "scaleX", 1.3f, "scaleZ", 1.4f), true, "bounceOut", 0, "squish");
                World.tween.tween(_render, 0.35f, WMTweener.tweenDict("scaleY", 1f, "scaleX", 1f, "scaleZ", 1f), false, "bounceOut", 0, "squish");
                doHit(pSpeedMult, pHitTime, pIsCar);
                break;
        }
    }

    /// <summary>
    /// Turns the model to its current angle minus 180, then spins it to 360 × pNumSpins over
    /// pHitTime / pNumSpins (2 spins in a 1 s hit take 0.5 s). The spin's end returns the car to
    /// IDLE.
    /// </summary>
    public void doSpinOut(int pNumSpins, float pSpeedMult, float pHitTime, bool pIsCar = false)
    {
        switch(_state)
        {
            case CAR_STATE.WIN:
            case CAR_STATE.TWEEN:
                break;
            default:
                if(_shieldTimer > 0)
                {
                    if(_control == CAR_CONTROL.PLAYER) DataLogger.addGameAction("blocked an item with a shield", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Blocked a Spin");
                }
                else
                {
                    _setBoostFireEnabled(false);
                    _car.renderable.rotationY = _car.renderable.rotationY % 360 - 180;
                    World.tween.tween(_car.renderable, pHitTime / pNumSpins, WMTweener.tweenDict("rotationY", 360f * pNumSpins), true, "quadOut", 0, "spin"
                                      ).onComplete(_turnComplete);
                    doHit(pSpeedMult, pHitTime, pIsCar);
                }
                break;
        }
    }

    /// <summary>
    /// Only the primary car sends shake events, and only while racing.
    /// </summary>
    public void doShake(float pDur = 0.1f, float pMag = 0.15f)
    {
        if(_state != CAR_STATE.PRE && _state != CAR_STATE.ELIM && _state != CAR_STATE.NONE && _state != CAR_STATE.WIN)
            _dispatchEvent("event_shake", "dur", pDur, "mag", pMag);
    }

    /// <summary>
    /// Speed changes only in IDLE, WIN/ELIM and PRE; TURN and HIT keep speed unchanged, and TWEEN
    /// returns before the engine sound update. Boost timers also tick only in IDLE.
    /// </summary>
    private void _updateSpeed(float dt)
    {
        switch(_state)
        {
            case CAR_STATE.TWEEN:
                return;
            case CAR_STATE.WIN:
            // Finished or eliminated cars brake at twice their acceleration down to 0.
            case CAR_STATE.ELIM:
                if(_speed > 0)
                {
                    _speed -= _accel() * 2 * dt;
                    if(_speed < 0) _speed = 0;
                }
                break;
            case CAR_STATE.IDLE:
                if(_boostTimer > 0 || _nitroBoostTimer > 0)
                {
                    if(_nitroBoostTimer > 0)
                    {
                        _nitroBoostTimer -= dt;
                        _boostMultiplier = 1.3f;
                        _setNitroFireEnabled(true);
                    }
                    else
                    {
                        _boostMultiplier = 1;
                        _setNitroFireEnabled(false);
                        _setBoostFireEnabled(true);
                    }

                    if(_boostTimer > 0)
                        _boostTimer -= dt;
                    // Player cars accelerate 10% faster while boosted.
                    if(_control == CAR_CONTROL.AI) _speed += _accel() * _boostMultiplier * dt;
                    else _speed += _accel() * 1.1f * _boostMultiplier * dt;
                    // Boosted speed is capped at maxSpeed × absMax × multiplier. For example, 25 ×
                    // 1.25 gives 31.25, or about 40.6 with nitro.
                    if(_speed > maxSpeed * _absMax() *_boostMultiplier)
                        _speed = maxSpeed * _absMax() * _boostMultiplier;
                    if(_boostTimer <= 0 && _nitroBoostTimer <= 0)
                        _stopBoost();
                }
                else if(_speed > maxSpeed)
                    _speed -= _boostDamp() * dt;
                else
                {
                    // Below top speed, plain acceleration climbs to maxSpeed and clamps. Above it
                    // after a boost, the branch before bleeds off _boostDamp per second instead:
                    // from 31.25 to 25 at damping 10 takes about 0.6 s.
                    _speed += _accel() * dt;
                    if(_speed > maxSpeed)
                        _speed = maxSpeed;
                }
                break;
            case CAR_STATE.PRE:
                _speed = 0;
                break;
            default:
                break;
        }
        _player.setBool("moving", _speed > 0);
        // Engine pitch rises with speed: 0.3 at rest and 2.3 at speed 15.
        _engineSound.pitch = 0.3f + _speed / 7.5f;
        if(RalnoTec.instance.sound.mutedSfx == false && RalnoTec.instance.sound.isActive)
        {
            if(_engineSound.isPlaying == false) _engineSound.Play();
            _engineSound.volume = 0.1f;
        }
    }

    /// <summary>
    /// Wheels turn 90 degrees per second per unit of speed around x, so 1800 degrees per second at
    /// speed 20.
    /// </summary>
    private void _updateWheels(float dt)
    {
        float rotAmt = 90 * _speed; // degrees per second
        Vector3 wheelRot;
        for(int i = 0; i < _wheels.Length; i++)
        {
            wheelRot = _wheelRot[i];
            wheelRot.x = WMUtils.normalizeAngle(wheelRot.x - rotAmt * dt);
            _wheels[i].transform.localRotation = Quaternion.Euler(wheelRot);
            _wheelRot[i] = wheelRot;
        }
    }

    /// <summary>
    /// Clears both boost timers, both fire emitters and the boost loop, then tells listeners.
    /// </summary>
    private void _stopBoost()
    {
        _setNitroFireEnabled(false);
        _setBoostFireEnabled(false);
        _boostTimer = -1;
        _nitroBoostTimer = -1;
        _boostSound.volume = 0;
        _dispatchEvent("event_stop_boost");
    }

    /// <summary>
    /// Turns the tweened _render height into a vertical speed that update adds to _pos.y; dt 0
    /// avoids a division by zero.
    /// </summary>
    private void _calcVelocityFromRender(float dt)
    {
        if(dt == 0)
        {
            _velocity.y = 0;
            return;
        }
        _velocity.y = (_render.y - _lastY) / dt;
        _lastY = _render.y;
    }

    /// <summary>
    /// Jumps only start from IDLE while jump input is allowed, which JUMP turns off until the car
    /// lands or goes flat.
    /// </summary>
    protected void _testJump()
    {
        switch(_state)
        {
            case CAR_STATE.IDLE:
                break;
            default:
                return;
        }

        if(_allowJumpInput == false) return;
        switch(_control)
        {
            case CAR_CONTROL.PLAYER:
                if(RalnoTec.instance.input.getInputFresh("input_space") && ConstantsApp.jumpEnabled)
                {
                    doJump(3f, true);
                    RalnoTec.instance.sound.playClip("game_jump", 1f, true);
                }
                break;
            case CAR_CONTROL.AI:
                switch(_goal)
                {
                    case AI_GOAL.JUMP:
                        doJump(3, true);
                        RalnoTec.instance.sound.playClip("game_jump", 0.4f, true);
                        _setGoalComplete();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Rise height is _currentJump × _jumpHeight() and the rise takes that height / 20 seconds. For
    /// example, a jump of 3 at jump height 1 rises 3 units in 0.15 s while the nose tilts up 15
    /// degrees in 0.06 s.
    /// </summary>
    protected void _beginJump(bool pDoAnimation)
    {
        if(pDoAnimation) _player.setTrigger("jump");
        World.tween.tween(_render, (_currentJump * _jumpHeight())/_BASE_MAX_SPEED, WMTweener.tweenDict("y", _floor - _currentJump * _jumpHeight()), true, "easeOut", 0, "def").onComplete(_endJump);
        World.tween.tween(_car.renderable, (_currentJump * _jumpHeight()) / 50f, WMTweener.tweenDict("rotationX", 15), true, "easeOut", 0, "def");
    }

    /// <summary>
    /// Landing throws 35 to 55 sparks and bounces 1 unit up over 0.1333 s; its end calls _endJump,
    /// and the brief fall that follows settles to FLAT.
    /// </summary>
    protected void _beginLand()
    {
        doSpark((int)WMUtils.getRandom(35f, 55f, true), 0);
        float time = _bounceHeight() * 0.1333f;
        World.tween.tween(_render, time, WMTweener.tweenDict("y", _floor - _bounceHeight()), true, "easeOut", 0, "def").onComplete(_endJump);
        World.tween.tween(_car.renderable, time, WMTweener.tweenDict("rotationX", 5), true, "easeOut", 0, "def");
        World.tween.tween(_innerRender, time, WMTweener.tweenDict("rotationX", 0), true, "easeOut", 0, "def");
    }

    /// <summary>
    /// Completion callback for both the jump rise and the landing bounce.
    /// </summary>
    protected void _endJump(params object[] pArgs)
    {
        _setAirState(AIR_STATE.FALL);
    }

    /// <summary>
    /// The listener removes itself, so only the first race start takes the car out of PRE.
    /// </summary>
    private void _onRaceStart(WMEvent pEvent)
    {
        _setState(CAR_STATE.IDLE);
        RalnoTec.instance.dispatcher.removeEventListener("event_start_race", _onRaceStart);
    }

    /// <summary>
    /// When the eliminated car is index 0, or the event carries no index, every listening car
    /// enters WIN, eliminated ones included.
    /// </summary>
    private void _onCarEliminated(WMEvent pEvent)
    {
        int index = 0;
        if(pEvent.data.ContainsKey("index"))
            index = (int)pEvent.data["index"];
        if(index == 0) _setState(CAR_STATE.WIN);
    }

    /// <summary>
    /// In ELIM races, crossings at segment lines run the elimination check without a finish event,
    /// and later crossings run it with one. In other races, a non-looping track ends in WIN.
    /// </summary>
    public void doCrossFinish()
    {
        if(_track.data.type == RACE_TYPE.ELIM && _currentSegment < _track.segmentFinishLines.Length) _testCarEliminated(false);
        else if(_track.data.type == RACE_TYPE.ELIM) _testCarEliminated(true);
        else
        {
            if(!_track.flagLooping) _setState(CAR_STATE.WIN);
            _dispatchEvent("event_cross_finish");
        }
    }
}
