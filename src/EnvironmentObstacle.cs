/*
 * A set-piece obstacle that affects each listed car once when the car touches it. Start adds a
 * CollisionDelegate whose enter event goes to _onCollision. That method finds the car whose
 * elementCollider matches, skips cars already in _hitList, and applies an effect chosen by the
 * type string, using speedMultiplier, time, bounceHeight and spinNumber. Contacts from a
 * player-controlled car also write a data log entry naming the current world and track. Nothing
 * happens until setCarArray supplies the cars, and reset or disabling the object clears the record
 * of cars already hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentObstacle : MonoBehaviour
{
    /// <summary>
    /// The values "spin", "squish" and "bounce" pick those effects; any other value gives the plain
    /// hit.
    /// </summary>
    public string type = "hit";
    /// <summary>
    /// Passed to every effect along with time; bounceHeight is used only by "bounce" and spinNumber
    /// only by "spin".
    /// </summary>
    public float speedMultiplier = 0.5f;
    public float time = 0.5f;
    public float bounceHeight = 1.5f;
    public int spinNumber = 1;

    private List<Car> _hitList = new List<Car>();
    private Car[] _allCars;

    void Start()
    {
        _hitList = new List<Car>();
        transform.gameObject.AddComponent<CollisionDelegate>().delegateOnCollision += _onCollision;
    }

    void OnDisable()
    {
        // Clearing here lets an obstacle that is enabled again hit every car once more.
        _hitList.Clear();
        _allCars = null;
    }

    /// <summary>
    /// Call this before reuse, so each car can be hit again.
    /// </summary>
    public void reset()
    {
        _hitList.Clear();
    }

    public void setCarArray(Car[] pAllCars)
    {
        _allCars = pAllCars;
    }

    private void _onCollision(Collider pCollider)
    {
        
        if(_allCars == null)
        {
            return;
        }
        for(int i = 0; i < _allCars.Length; i++)
        {
            if(_allCars[i].elementCollider == pCollider)
            {
                for (int j = 0; j < _hitList.Count; j++)
                {
                    if (_allCars[i] == _hitList[j])
                    {
                        // This return leaves the whole handler, so a car that was already hit gets
                        // no effect and no log entry.
                        return;
                    }
                }
                _hitList.Add(_allCars[i]);

                switch (type)
                {
                    case "spin":
                        _allCars[i].doSpinOut(spinNumber, speedMultiplier, time, false);
                        break;
                    case "squish":
                        _allCars[i].doSquish(speedMultiplier, time, false);
                        break;
                    case "bounce":
                        _allCars[i].doBounce(bounceHeight, speedMultiplier, time, false);
                        break;
                    // Covers the default "hit" type and any string that is not listed above.
                    default:
                        _allCars[i].doHit(speedMultiplier, time, false);
                        break;
                }

                if (_allCars[i].controlMode == CAR_CONTROL.PLAYER)
                {
                    DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Set Piece");
                }
            }
        }
    }
}
