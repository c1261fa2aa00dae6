/*
 * A finish-line trigger that calls doCrossFinish once on each listed car that enters it. Start
 * gives the object a trigger box, a kinematic Rigidbody and a CollisionDelegate whose enter event
 * goes to _onCollision. Contacts are ignored until setCarArray supplies the cars, and a car that
 * is already in _hitList is skipped, so later passes through the box do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossFinish : MonoBehaviour
{
    private Transform _transform;

    private List<Car> _hitList;

    private Car[] _allCars;

    void Start()
    {
        _hitList = new List<Car>();
        _transform = transform;

        BoxCollider col = _transform.gameObject.AddComponent<BoxCollider>();
        Rigidbody rb = _transform.gameObject.AddComponent<Rigidbody>();
        // The handler is attached here, in Start, which runs only once for the component.
        _transform.gameObject.AddComponent<CollisionDelegate>().delegateOnCollision += _onCollision;

        col.isTrigger = true;
        // Kinematic without gravity keeps the box from moving while it still takes part in trigger
        // contacts.
        rb.isKinematic = true;
        rb.useGravity = false;

        col = null;
        rb = null;
    }

    void OnDisable()
    {
        _hitList = null;
        _transform = null;
        _allCars = null;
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
        for (int i = 0; i < _allCars.Length; i++)
        {
            // A car matches when its elementCollider is the exact collider that touched the box.
            if (_allCars[i].elementCollider == pCollider)
            {
                for (int j = 0; j < _hitList.Count; j++)
                {
                    if (_allCars[i] == _hitList[j])
                    {
                        return;
                    }
                }
                // The car is recorded before doCrossFinish runs, so the check above turns away any
                // contact after the first.
                _hitList.Add(_allCars[i]);

                _allCars[i].doCrossFinish();
            }
        }
    }
}
