/*
 * Holds inspector-assigned lists of front and rear wheel transforms for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelTracker : MonoBehaviour
{
    public List<Transform> frontWheels;
    public List<Transform> rearWheels;
}
