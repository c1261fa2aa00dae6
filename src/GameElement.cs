/*
 * Base class for track elements: it loads the asset for its type, hooks the trigger callback of a
 * collision child, and sends car and other hits to virtual hooks that subclasses override.
 * Instances are reused through a per-type pool dictionary shared with the creator. initPool places
 * an instance from its GameElementData. dispose puts poolable types back into the pool under a
 * shared root, and destroy tears an instance down for good. Removal is requested through doDelete:
 * by distance from the first car, by the event_destroy_elements event, or by _onDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random=UnityEngine.Random;

public class GameElement : Element
{
    /// <summary>
    /// Shared pool lists by type; dispose appends this instance to its type's list.
    /// </summary>
    private Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> _return;
    private Transform _returnRoot;
    private CustomGameElementDispose _customDispose;
    protected Car[] _cars;
    /// <summary>
    /// One slot per car, filled in order of first contact and cleared by initPool.
    /// </summary>
    protected Car[] _hitCars;
    protected Collider _carCollider;
    protected Rigidbody _rigidbody;
    protected Transform _subAsset;
    protected GAME_ELEMENT_TYPE _type;
    protected bool _doDistanceDispose;
    private GameElementData _data;
    private bool _destroyed;
    private bool _carTriggered;
    private bool _genericTriggered;

    // INIT ////////////////////////////////////////////////////////////////////
    public GameElement(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot) : base(initData(pType))
    {
        _type = pType;
        _return = pReturn;
        _returnRoot = pReturnRoot;
        _cars = pCars;
        _hitCars = new Car[_cars.Length];
        _carTriggered = false;
        _genericTriggered = false;
        _destroyed = false;
        _doDistanceDispose = true;
        // The hit child is named "collision" or, failing that, "rocket". Its collider starts
        // disabled, and initPool enables the colliders when the instance is placed.
        Transform cCollider = _root.transform.FindChild("collision");
        if (cCollider == null) cCollider = _root.transform.FindChild("rocket");
        if (cCollider != null)
        {
            _carCollider = cCollider.GetComponent<Collider>();
            _carCollider.enabled = false;
            _rigidbody = cCollider.GetComponent<Rigidbody>();
            // CollisionDelegate forwards this child's collisions to _onCollision.
            cCollider.gameObject.AddComponent<CollisionDelegate>().delegateOnCollision += _onCollision;
            cCollider = null;
        }
        _customDispose = _root.GetComponentInChildren<CustomGameElementDispose>();
        _findSubAsset();
        // Only destroy removes this listener, so pooled instances keep receiving the event.
        RalnoTec.instance.dispatcher.addEventListener("event_destroy_elements", _eventForceDestroy);
    }

    /// <summary>
    /// Static so the base constructor call can build its data before any instance field exists.
    /// </summary>
    public static Dictionary<string, object> initData(GAME_ELEMENT_TYPE pType)
    {
        Dictionary<string, object> cData = new Dictionary<string, object>();
        cData.Add("asset", ConstantsGameplay.getAssetForGameplayElement(pType, (PROPERTY)RalnoTec.instance.getInt("int_map_property")));
        return cData;
    }
    
    /// <summary>
    /// Must run before each use. It re-enables colliders, clears hit and trigger state, and places
    /// the element at the tile's collision point for its fraction and lane, raised by offsetY.
    /// stringData is parsed as a Y rotation, and a failed parse gives 0.
    /// </summary>
    public void initPool(GameElementData pData)
    {
        foreach (Collider c in _colliders) c.enabled = true;
        for (int i = 0; i < _hitCars.Length; i++) _hitCars[i] = null;
        _data = pData;
        doDelete = false;
        _carTriggered = false;
        _genericTriggered = false;
        _doDistanceDispose = true;
        WMPoint cPoint = pData.parent.collisionAtPer(pData.per, pData.lane, 0f);
        _pos.to(cPoint.x, cPoint.y + pData.offsetY, cPoint.z);
        _render.scaleX = _render.scaleY = _render.scaleZ = 1f;
        float rot = 0f;
        float.TryParse(pData.stringData, out rot);
        _render.rotationY = rot;
        _refresh();
        render();
    }
    
    public override void dispose()
    {
        // The _destroyed flag stops a dispose after destroy from pooling or tearing down again.
        if (!_destroyed)
        {
            // Whether a type is pooled depends on the current map property; types that aren't
            // pooled are destroyed.
            if (ConstantsGameplay.doPoolElementType(_type, (PROPERTY)RalnoTec.instance.getInt("int_map_property")))
            {
                foreach (Collider c in _colliders) c.enabled = false;
                _pos.to(0f, 0f, 0f);
                _data = null;
                _return[_type].Add(this);
                _rootTransform.parent = _returnRoot;
                render();
            }
            else
            {
                destroy();
            }
        }
    }

    public void destroy()
    {
        RalnoTec.instance.dispatcher.removeEventListener("event_destroy_elements", _eventForceDestroy);
        _data = null;
        _return = null;
        _destroyed = true;
        _cars = null;
        _hitCars = null;
        _rigidbody = null;
        _subAsset = null;
        _carCollider = null;
        base.dispose();
    }
    
    // SET/GET ////////////////////////////////////////////////////////////////////
    public Collider carCollider { get { return _carCollider; } }
    public GameElementData data { get { return _data; } }
    public bool doDistanceDispose { get { return _doDistanceDispose; } set { _doDistanceDispose = value; } }
    
    // VIRTUALS ////////////////////////////////////////////////////////////////////
    protected virtual void _refresh() {}
    protected virtual void _findSubAsset() { }
    protected virtual void _runRepeatedCarCollision(Car pCar) { }
    protected virtual void _runCarCollision(Car pCar) { }
    protected virtual void _runGenericCollision() { }
    protected virtual bool _checkGenericCollision(Collider pCollider) { return true; }
    
    // HELPER ////////////////////////////////////////////////////////////////////
    protected void _onDestroy(params object[] pParams)
    {
        // A CustomGameElementDispose component can take over removal; the element is flagged only
        // when there is none or its function returns true.
        if (_customDispose == null || _customDispose.disposeFunction(this)) _doDestroy();
    }
     private void _doDestroy()
    {
        doDelete = true;
    }
    
    protected void _kick()
    {
        if (_rigidbody == null) return;
        // Uses VelocityChange so the random push and the spin about x ignore mass; without a
        // rigidbody nothing happens.
        _rigidbody.AddForce(new Vector3(WMUtils.getRandom(-3f, 3f, true), WMUtils.getRandom(3f, 5f, true), -WMUtils.getRandom(7f, 12f, true)), ForceMode.VelocityChange);
        _rigidbody.AddTorque(Vector3.right * 10f, ForceMode.VelocityChange);
    }
    
    // COLLISION //////////////////////////////////////////////////////////////////
    private void _onCollision(Collider pCollider)
    {
        // For each matching car, the per-car hook runs once per car and the car hook runs once per
        // placement. The generic hook runs once, if _checkGenericCollision accepts the collider.
        for (int i = 0; i < _cars.Length; i ++) if (_cars[i].elementCollider == pCollider) { _doRepeatedCarCollision(_cars[i]); _doCarCollision(_cars[i]); }
        if (_checkGenericCollision(pCollider)) _doGenericCollision();
    }
    
    private void _doRepeatedCarCollision(Car pCar)
    {
        if (_carHasHitBefore(pCar)) return;
        _runRepeatedCarCollision(pCar);
    }
    
    private void _doCarCollision(Car pCar)
    {
        if (_carTriggered) return;
        _carTriggered = true;
        _runCarCollision(pCar);
    }
    
    private void _doGenericCollision()
    {
        if (_genericTriggered) return;
        _genericTriggered = true;
        _runGenericCollision();
    }

    // EVT //////////////////////////////////////////////////////////////////////
    public override void update(float dt)
    {
        base.update(dt);
        // Flags deletion when the element's z is greater than the first car's and the gap exceeds
        // elementDistance; doDistanceDispose can turn this off.
        if (_doDistanceDispose && _cars.Length > 0 && _pos.z > _cars[0].pos.z && Mathf.Abs(_pos.z - _cars[0].pos.z) > ConstantsGameplay.elementDistance) { doDelete = true; }
    }

    private void _eventForceDestroy(WMEvent pEvent)
    {
        doDelete = true;
    }

    private bool _carHasHitBefore(Car pCar)
    {
        for (int i = 0; i < _hitCars.Length; i ++)
        {
            // Records a car on its first contact and returns false. A car already recorded returns
            // true, and so does a new car once all slots hold other cars.
            if (_hitCars[i] == null)     { _hitCars[i] = pCar; return false; }
            else if (pCar == _hitCars[i]) { return true; }
        }
        return true;
    }
}
