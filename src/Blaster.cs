/*
 * Fires a rotating pool of beam objects, one every shootDelay seconds, taken from child transforms
 * named "ammo0", "ammo1" and so on. Blaster owns the pool and the firing clock, and each
 * BlasterBeam wraps one child, counts down its lifetime and switches its GameObject on or off. In
 * each Update, Blaster moves the active beams forward and puts expired ones back at its own
 * position and rotation.
 */
using UnityEngine;

public class Blaster : MonoBehaviour {
	private Transform _transform;
	private BlasterBeam[] _blasterBeams;
	
	private int _loadedAmmoIndex;
	private bool _active;
	
	public float shootDelay;
	private float _shootTimer;
	public int numAmmo;
	
	public float beamLife;
	
	public Blaster(){}
	
	private void Start(){
		// A shootDelay of zero or less leaves the timer at or below zero, so the countdown branch
		// in Update never runs and nothing fires.
		_shootTimer = shootDelay;
		_loadedAmmoIndex = 0;
		_transform = transform;
		
		_blasterBeams = new BlasterBeam[numAmmo];
		for(int i=0;i<numAmmo;i++){
			_blasterBeams[i] = new BlasterBeam(_transform.FindChild("ammo"+i));
			_blasterBeams[i].transform.position = _transform.position;
			_blasterBeams[i].transform.rotation = _transform.rotation;
		}
	}
	
	private void Update(){
		if(_shootTimer > 0){
			_shootTimer -= Time.deltaTime;
			// The loop catches up on shots missed in a long frame. For example, with shootDelay
			// 0.1, timer 0.05 and deltaTime 0.25, the timer drops to -0.2, and three beams fire
			// before it returns to 0.1.
			while(_shootTimer <= 0){
				_blasterBeams[_loadedAmmoIndex].shoot(beamLife);
				_shootTimer += shootDelay;
				_loadedAmmoIndex ++;
				// Wrapping reuses the oldest beam even if it is still flying, because shoot simply
				// resets its lifetime.
				if(_loadedAmmoIndex == numAmmo)
					_loadedAmmoIndex = 0;
			}
		}
		for(int i=0;i<_blasterBeams.Length;i++){
			if(_blasterBeams[i].active){
				// Beams travel 100 units per second along their own forward (z) axis.
				_blasterBeams[i].transform.Translate(0,0,100*Time.deltaTime);
				
				if(!_blasterBeams[i].checkLife(Time.deltaTime)){
					_blasterBeams[i].transform.position = _transform.position;
					_blasterBeams[i].transform.rotation = _transform.rotation;
				}
			}
		}
	}
}

public class BlasterBeam : MonoBehaviour {
	private Transform _transform;
	private GameObject _gameObject;
	
	private float _lifetime;
	private bool _active;
	
	public BlasterBeam(Transform pTransform){
		_transform = pTransform;
		_gameObject = pTransform.gameObject;
		_active = false;
		_gameObject.active = false;
	}
	
	public float lifetime{
		get{ return _lifetime; }
		set{ _lifetime = value; }
	}
	
	public bool active{
		get{ return _active; }
		set{ _active = value; }
	}
	
	public Transform transform{
		get{ return _transform; }
	}
	
	public GameObject gameObject{
		get{ return _gameObject; }
	}
	
	public void shoot(float pLifetime){
		_lifetime = pLifetime;
		_active = true;
		_gameObject.active = true;
	}
	
	/// <summary>
	/// Subtracts dt from the remaining lifetime. On reaching zero, it clamps to zero, deactivates
	/// the beam and returns false, so the caller knows to move the beam back to the muzzle.
	/// </summary>
	public bool checkLife(float dt){
		_lifetime -= dt;
		if(_lifetime <= 0){
			_lifetime = 0;
			_active = false;
			_gameObject.active = false;
			return false;
		}
		return true;
	}
}
