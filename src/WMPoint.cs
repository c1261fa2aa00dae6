/*
 * A three-component point or vector whose coordinates and cached length are read and written
 * through WMData float storage. Most mutators recompute the cached length after changing
 * components, and multiply and divide also round to thousandths. Every new point is rounded in its
 * constructor, so copies are rounded while the in-place results of to and addTo are not. The dot
 * product, rotation and angle use only x and y.
 */
using UnityEngine;
using System;

public class WMPoint : WMData {

	public WMPoint(float pX =0, float pY =0, float pZ =0) {
		_x = pX;
		_y = pY;
		_z = pZ;
		// Because rounding happens here, every WMPoint built by a copy method is held to
		// thousandths: 1.23456 becomes 1.235.
		clean();
		calculateLength();
	}

	private float _x { get { return getFloat("x"); } set { setFloat("x", value); }}
	private float _y { get { return getFloat("y"); } set { setFloat("y", value); }}
	private float _z { get { return getFloat("z"); } set { setFloat("z", value); }}
	private float _length { get { return getFloat("length"); } set { setFloat("length", value); }}

	public float x 		{ get{ return _x; } 		set { _x = value; } }
	public float y 		{ get{ return _y; } 		set { _y = value; } }
	public float z 		{ get{ return _z; } 		set { _z = value; } }
	/// <summary>
	/// Gives degrees from the positive x axis through Atan2, in the range -180 to 180: (0, 1) gives
	/// 90.
	/// </summary>
	public float angle 	{ get{ return Mathf.Atan2(y,x)*(180/Mathf.PI); } }

	public WMPoint clean() {
		_x = Mathf.Round(_x*1000)/1000;
		_y = Mathf.Round(_y*1000)/1000;
		_z = Mathf.Round(_z*1000)/1000;
		return this;
	}

	/** ASSIGN POINT VALUES **/
	public WMPoint to(float pX, float pY, float pZ = 0) {
		_x = pX; _y = pY;
		_z = pZ;
		calculateLength();
		return this;
	}
	public WMPoint toPoint(WMPoint pPoint) {
		_x = pPoint.x; _y = pPoint.y;
		_z = pPoint.z;
		calculateLength();
		return this;
	}
	
    public WMPoint toVector3(Vector3 pPoint) {
        _x = pPoint.x; _y = pPoint.y;
        _z = pPoint.z;
        calculateLength();
        return this;
    }

    public Vector3 vector3 {
        get { return new Vector3(_x, _y, _z); }
    }

	/** ADD POINT VALUES **/
	public WMPoint addTo(float pX, float pY, float pZ = 0) { 
		_x += pX; _y += pY;
		_z += pZ;
		calculateLength();
		return this; 
	}

    public WMPoint addVector3(Vector3 pVec) {
        _x += pVec.x;
        _y += pVec.y;
        _z += pVec.z;
        calculateLength();
        return this;
    }

	public WMPoint addPoint(WMPoint pPoint) {
		addTo(pPoint.x, pPoint.y, pPoint.z);
		return this;
	}

	public WMPoint addCopy(float pX, float pY, float pZ = 0) { return new WMPoint(_x + pX, _y + pY, _z + pZ);}
	public WMPoint addPointCopy(WMPoint pPoint) { return addCopy(pPoint.x, pPoint.y, pPoint.z);}

/** SUBTRACT POINT VALUES **/
	public WMPoint subtract(float pX, float pY, float pZ = 0) { 
		_x -= pX; _y -= pY;
		_z -= pZ;
		calculateLength();
		return this; 
	}

	public WMPoint subtractPoint(WMPoint pPoint) {
		subtract(pPoint.x, pPoint.y, pPoint.z);
		return this;
	}

	public WMPoint subtractCopy(float pX, float pY, float pZ = 0) { return new WMPoint(_x - pX, _y - pY, _z - pZ);}
	public WMPoint subtractPointCopy(WMPoint pPoint) { return subtractCopy(pPoint.x, pPoint.y, pPoint.z);}

/** MULTIPLY **/
	public WMPoint multiply(float pScalar) {
		_x *= pScalar; _y *= pScalar;
		_z *= pScalar;
		clean(); calculateLength();
		return this;
	}

	public WMPoint multiplyCopy(float pScalar) {
		return new WMPoint(_x*pScalar, _y*pScalar, _z*pScalar);
	}

/** DIVIDE **/
	public WMPoint divide(float pScalar) {
		_x /= pScalar; _y /= pScalar;
		_z /= pScalar;
		clean(); calculateLength();
		return this;
	}

	public WMPoint divideCopy(float pScalar) {
		return new WMPoint(_x/pScalar, _y/pScalar, _z/pScalar);
	}


	/** DIRECTION RELATED METHODS */
	public WMPoint reverse() {
		_x = -_x; _y = -_y;
		_z = -_z;
		// Negation keeps the magnitude, so the cached length needs no update.
		return this;
	}

	public WMPoint copy() 	{ 
		return new WMPoint(_x, _y, _z);
	}

	public WMPoint copyAndResize(float pLen) { 
		if(pLen == 0) return new WMPoint(0,0,0);
		// Scales by pLen over the cached length: (3, 4) has length 5, so a length of 10 gives (6,
		// 8).
		return multiplyCopy(pLen/_length);
	}

	public bool equals(WMPoint pPoint) { return (_x == pPoint.x && _y == pPoint.y && _z == pPoint.z); }
	public bool equalsNumber(float pX, float pY) { return (_x == pX && _y == pY);}
	public bool equalsNumber(float pX, float pY, float pZ) { return (_x == pX && _y == pY && _z == pZ);}

	public float length { 
		get { return _length; }
		set {
			// A zero vector has no direction to scale, so both zero cases collapse to the origin.
			if(_length == 0 || value == 0) {
				to(0,0,0);
			} else{ 
				// Setting (3, 4) to length 10 multiplies by 2 and gives (6, 8), rounded by
				// multiply.
				multiply(value / _length);
			}
		}
	}

	public WMPoint reverseCopy() { return new WMPoint(_x*-1, _y*-1, _z*-1);}

	/** Simple Methods **/
	public WMPoint normalize() {
		// A zero vector is returned unchanged instead of being divided by zero. Otherwise (3, 4)
		// becomes (0.6, 0.8).
		if(_length == 0) return this;
		_x = _x / _length;
		_y = _y / _length;
		_z = _z / _length;
		calculateLength();
		return this;
	}

	public WMPoint normalizeTo(float pLen) {
		length = pLen;
		return this;
	}

	public WMPoint normalizeCopy() {
		if(_length == 0) return new WMPoint(0, 0, 0);
		return new WMPoint(_x / _length, _y / _length, _z / _length);
	}

    public void pseudoCross(WMPoint pPoint) {
        // Writes into the given point, not this one. (1, 0) gives (0, -1), a clockwise quarter
        // turn, and z is copied.
        pPoint.to(_y, -_x, _z);
    }

	/** Expensive functions, avoid unless needed **/
	public WMPoint calculateLength() { _length = Mathf.Sqrt(_x*_x + _y*_y + _z*_z); return this; }

	public void rotate(float pAngle) {
		// Degrees are converted to radians. Rotation in the plane keeps the magnitude, so the
		// cached length is not recomputed, and rotating (1, 0) by 90 gives roughly (0, 1).
		pAngle = pAngle * (Mathf.PI / 180f);

		float tx = x * Mathf.Cos(pAngle) - y * Mathf.Sin(pAngle);
		float ty = y * Mathf.Cos(pAngle) + x * Mathf.Sin(pAngle);

		x = tx;
		y = ty;
	}

	public void rotateTo(float pAngle) {
		// Turns by the difference from the current angle, so (1, 0) with rotateTo(90) rotates by
		// 90.
		rotate(pAngle - angle);
	}

	public float getAngleBetween(WMPoint pPoint) {
		// Zero-length input returns 0. Otherwise the result is unsigned, between 0 and 180
		// degrees.
		if(pPoint.length == 0 || length == 0) return 0;
		return 180.0f/Mathf.PI* (Mathf.Acos( (pPoint.x*x + pPoint.y*y) / (pPoint.length*length)));
	}

    public float dot(WMPoint pVector) {
        return x*pVector.x + y*pVector.y;
    }

 	public override String ToString() {
 		return "[SolterexPoint] { x: " + _x + " y: " + _y + " z: " + _z + " }";
 	}
}
