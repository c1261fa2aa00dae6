/*
 * Whenever something enters this trigger, moves the sibling "explosion" object here and plays its
 * particle system.
 */
using UnityEngine;

public class Lasers : MonoBehaviour {
	private ParticleSystem _laserExplosion;
	private Transform _explosion;
	
	public Lasers(){}
	
	private void Start(){
		_explosion = transform.parent.Find("explosion");
		_laserExplosion = _explosion.GetComponent<ParticleSystem>();
	}
	
	private void OnTriggerEnter (Collider collider) {
    _explosion.position = transform.position;
		_laserExplosion.Play();
  }
}
