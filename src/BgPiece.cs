using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// a sub-class of Element used for creating background pieces
/// </summary>
public class BgPiece : Element {
    private float _originZ;
    
    /// <summary>
    /// I need to keep track of where my origin Z is, because I get moved on the Z axis when we travel in the Z axis
    /// </summary>
    /// <param name="pParams">
    /// A <see cref="Dictionary<System.String, System.Object>"/> just for handing off constructor for Element
    /// </param>
    public BgPiece(Dictionary<string, object> pParams) : base(pParams) {
        // Captured once at construction; later changes to _pos.z other than through setOffsetZ are
        // overwritten on the next call.
        _originZ = _pos.z;
    }
    
    /// <summary>
    /// call this when I need to be moved on the Z axis
    /// </summary>
    public void setOffsetZ(float pZ) {
        // Sets an absolute offset from the start position, not a delta, so pass the total distance
        // travelled.
        _pos.z = _originZ + pZ;
    }
}
