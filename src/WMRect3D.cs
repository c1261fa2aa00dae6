/*
 * Extends WMRect with a front z and a depth, so containment also checks z. intersects and
 * intersection are inherited and still compare only x and y.
 */
using UnityEngine;

public class WMRect3D : WMRect {
	protected float _z; 	// front
	protected float _depth;

	public WMRect3D(float pX = 0, float pY = 0, float pZ = 0, float pWidth = 0, float pHeight = 0, float pDepth = 0) : base(pX, pY, pWidth, pHeight) {
		_z = pZ;
		_depth = pDepth;
	}

	public float z { get { return _z; } set { _z = value; } }
	public float depth { get { return _depth; } set { _depth = value; } }

	public float front 		{ get { return _z; } 	set { _z = value; }}
	/// <summary>
	/// Setting back moves z and keeps the depth: with depth 4, setting back to 10 gives z 6.
	/// </summary>
	public float back 		{ get { return _z+_depth; } set { _z = value-_depth; }}

	public float centerZ		{ get { return _z+_depth/2; } 	set { _z = value-_depth/2; }}

	public override bool containsWMPoint(WMPoint pPoint) {
		// The z range is inclusive at both ends, from front to front plus depth.
		return (pPoint.x >= _x) && (pPoint.y >= _y) && (pPoint.x <= _x + _width) && (pPoint.y <= _y + _height) && (pPoint.z >= _z) && (pPoint.z <= _z + _depth);
	}
	public override bool containsVector3(Vector3 pPoint) {
		return (pPoint.x >= _x) && (pPoint.y >= _y) && (pPoint.x <= _x + _width) && (pPoint.y <= _y + _height) && (pPoint.z >= _z) && (pPoint.z <= _z + _depth);
	}
	public void toXYZ(float pX, float pY, float pZ) {
		// The 3D setters reuse the 2D setters for x, y, width and height and then set the z-axis
		// value.
		toXY(pX, pY);
		z = pZ;
	}
	public void toWHD(float pW, float pH, float pD) {
		toWH(pW, pH);
		depth = pD;
	}

	public void toXYZWHD(float pX, float pY, float pZ, float pW, float pH, float pD) {
		toXYZ(pX, pY, pZ);
		toWHD(pW, pH, pD);
	}

 	public override string ToString() {
 		return "[WMRect3D] { x: " + _x + " y: " + _y + " z: " + _z + " w: " + _width + " h: " + _height + " d: " + _depth + " }";
 	}

}
