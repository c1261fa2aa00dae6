/***************************************************
 * 2D line is a two point line
 ***************************************************/
using UnityEngine;
using System;
 
public class WMLine {

	/** Geometric elements **/
	private WMPoint _p0;
	private WMPoint _p1;
	private WMPoint _normal;
	private WMPoint _vector;

	/** Cached values to optimize calculations **/
	private WMPoint _parametricDenom;
	private float _slope;
	private float _yIntercept;
	private float _length;

	/** Line testing caches **/
	private float _inverseDeterminate;
	private float _xSegmentResult;
	private float _ySegmentResult;

	public WMLine(float pX0 = 0, float pY0 = 0, float pX1 = 0, float pY1 =0) {
		_p0 = new WMPoint(0, 0, 0);
		_p1 = new WMPoint(0, 0, 0);
		_normal = new WMPoint(0, 0, 0);
		_vector = new WMPoint(0, 0, 0);
		_parametricDenom = new WMPoint(0, 0, 0);

		toFloats(pX0, pY0, pX1, pY1);
		_calcProperties();
	}

	public void dispose() {
		_p0 = null;
		_p1 = null;
		_normal = null;
		_vector = null;
		_parametricDenom = null;
	}

	public WMPoint p0 			{ get{ return _p0; }}
	public WMPoint p1 			{ get{ return _p1; }}
	public float slope 			{ get { return _slope; } }		
	public float yIntercept 	{ get { return _yIntercept; } }	
	public WMPoint normal       { get { return _normal; } }
	public WMPoint vector       {       get { return _vector; } }
	public WMPoint center       {       get { return new WMPoint(_p0.x + _vector.x/2, _p0.y + _vector.y/2, 0); } }
	public float centerX        {        get { return _p0.x + _vector.x/2; } }
	public float centerY        {        get { return _p0.y + _vector.y/2; } }
	public WMPoint parametricDenom { get { return _parametricDenom; } }
	public float length {
        get { return _length; }
        set {
            // A zero-length line has no direction and cannot be resized.
            if(length == 0) return;
            // Scales the vector by the ratio: going from length 5 to 10 doubles the offset of p1
            // from p0.
            _p1.to(p0.x + _vector.x*(value/length), p0.y + _vector.y*(value/length), 0);
			_calcProperties();
        }
    }


	public void recalculate() {
		_calcProperties();
	}

	public WMPoint getPointAtT(float t) {
		return new WMPoint(p0.x + _vector.x*t, p0.y + _vector.y*t, 0);
	}

	/**
	 * Compare to line to check if they're equal (line data exists at same place and same length **/
	public bool equals(WMLine pLine) {
		return pLine.p0.equals(p0) && pLine.p1.equals(p1);
	}

	public void flip() {
		WMPoint temp = _p0.copy();
		_p0.toPoint(_p1);
		_p1.toPoint(temp);
		temp = null;
		_calcProperties();
	}

	public void clean() {
		_p0.clean();
		_p1.clean();
		_calcProperties();
	}

	
/*********************************************************
 * SETTERS
 *********************************************************/

	public WMLine copy() 	{ return new WMLine(0,0,0,0).to(_p0, _p1);}

	/***  Convert line to match two point values  ***/
	public WMLine to(WMPoint tp0, WMPoint tp1) {
		_p0.toPoint(tp0); _p1.toPoint(tp1);
		_calcProperties();
		return this;
	}	
	public WMLine toLine(WMLine pLine) {
		_p0.toPoint(pLine.p0); _p1.toPoint(pLine.p1);
		_calcProperties();
		return this;
	}

	public WMLine toFloats(float p0x, float p0y, float p1x, float p1y) {
		_p0.to(p0x, p0y, 0); _p1.to(p1x, p1y, 0);
		_calcProperties();
		return this;
	}

	/***  Move line origin to given coordinates ***/
	public WMLine originTo(float pX, float pY, float pZ = 0) {
		_p0.to(pX, pY, pZ ); 
		_calcProperties(); 
		return this;
	}

	public void originToPoint(WMPoint pPoint) {
		_p0.toPoint(pPoint); 
		_calcProperties();
	}

	/***  Move line end to given coordinates ***/
	public void endTo(float pX, float pY, float pZ = 0) {
		_p1.to(pX, pY, pZ); 
		_calcProperties();
	}

	public void endToPoint(WMPoint pPoint) {
		_p1.toPoint(pPoint); 
		_calcProperties();
	}

	public void rotate(float pAngle) {
		_vector.rotate(pAngle);
		_p1.toPoint(_p0.addPointCopy(_vector));
		_calcProperties();
	}
	public void rotateTo(float pAngle) {
		_vector.rotateTo(pAngle);
		_p1.toPoint(_p0.addPointCopy(_vector));
		_calcProperties();
	}

	public void shiftOrigin(float pDist) {
		WMPoint temp = _vector.reverseCopy();
		temp.length = pDist;

		_p0.addPoint(temp);
		temp = null;

		_calcProperties();
	}

	public void shiftEnd(float pDist) {
		length = length + pDist;
	}

	private void _calcProperties() {
		// The length is rounded to 3 decimal places; for example, 1.41421 becomes 1.414.
		_length = Mathf.Round( Mathf.Sqrt((_p0.x - _p1.x)*(_p0.x-_p1.x) + (_p0.y-_p1.y)*(_p0.y-_p1.y))*1000)/1000;
		_vector.to( p1.x-p0.x, p1.y-p0.y, 0);
		_slope = _vector.y / _vector.x;

		// For vertical lines, the slope is fixed at 100000 rather than infinity, so the intercept
		// stays finite.
		if(vector.x == 0) { 	_slope = 100000; } 
		_yIntercept = p0.y - _slope*p0.x;

		_parametricDenom.to( p1.x-p0.x, p1.y-p0.y, 0);

		// The normal is the vector (y, -x), the direction vector turned a quarter-turn clockwise
		// and then normalised. For a vector of (1, 0), the normal is (0, -1).
		_vector.pseudoCross(_normal);
		_normal.normalize();

	}

	/********************************************************
	 * Testing relationship between a line and another corner
	 ********************************************************/
	 public float testLineDot(WMLine pLine) {
	 	return _vector.dot(pLine.normal);
	 }

	 public WMLine projectOntoLine(WMLine pLine) {
	 	float proj = pLine.vector.dot( vector.normalizeCopy() );
		// Moves the end of pLine along this line's normal by the component of pLine that lies off
		// this line. Length and proj are both rounded, so on a parallel line the difference can fall
		// below zero; it is clamped there, so the root is never taken of a negative.
		return new WMLine(0,0,0,0).to( pLine.p0, pLine.p1.addPointCopy( _normal.copyAndResize( Mathf.Sqrt( Mathf.Max( 0, pLine.length*pLine.length - proj*proj ) ) ) ) );
	 }

	public bool testPointSegmentIntercept(WMPoint pPoint, bool pDebug = false) {

		// An axis with no extent counts as 0, so a point on a horizontal or vertical segment
		// passes on that axis.
		if(_parametricDenom.x == 0)	{
			_xSegmentResult = 0;
		} else {
			_xSegmentResult = (pPoint.x - p0.x)/ _parametricDenom.x;
		}

		if(_parametricDenom.y == 0)	{
			_ySegmentResult = 0;
		} else {
			 _ySegmentResult = (pPoint.y - p0.y)/_parametricDenom.y;
		}

		if(pDebug) Debug.Log("Seg : " +_xSegmentResult +  " , " + _ySegmentResult);

		// The point passes when both parameters are in [0, 1]. The two parameters are not checked
		// against each other, so a point inside the segment's bounding box also passes.
		if(_xSegmentResult >= 0 && _xSegmentResult <= 1 && _ySegmentResult >= 0 && _ySegmentResult <= 1) return true;

		return false;
	}
	 
 	public override String ToString() {
 		return "[SolterexLine] { (" + _p0.x + ", " + _p0.y + ", " + _p0.z + ") ~> (" + _p1.x + ", " + _p1.y + ", " + _p1.z + ") / Len: " + _length + " ) }";
 	}

}
