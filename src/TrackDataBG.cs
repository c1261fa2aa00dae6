using UnityEngine;

/// <summary>
/// data container for background pieces
/// </summary>
public class BGData {
    private string _asset;
    
    /// <summary>
    /// the bare essentials for creating a background
    /// </summary>
    /// <param name="pAsset">
    /// the triple digit string of the asset id
    /// </param>
    public BGData(string pAsset) {
        // Kept as a string so leading digits are not lost.
        _asset = pAsset;
    }
    
    #region PROPERTIES
    public string asset {
        get { return _asset; }
    }
    #endregion
}

/// <summary>
/// Tween defition for background elements
/// </summary>
public struct TweenDef {
    /// <summary>
    /// These methods are never called by Unity on a struct.
    /// </summary>
    void Start() {
        
    }

    void Update() {
        
    }
}
