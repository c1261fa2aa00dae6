/*
 * An axis-aligned rectangle stored as left, top, width and height, with y growing downward because
 * bottom is y plus height. The edge setters move the rectangle and keep its size.
 */
using UnityEngine;

public class WMRect {
	protected float _x; 		// left
	protected float _y; 		// top
	protected float _width;
	protected float _height;

	public WMRect(float pX = 0, float pY = 0, float pWidth = 0, float pHeight = 0) {
		_x = pX; _y = pY;
		_width = pWidth;
		_height = pHeight;
	}

	public float x { get { return _x; } set { _x = value; } }
	public float y { get { return _y; } set { _y = value; } }
	public float width { get { return _width; } set { _width = value; } }
	public float height { get { return _height; } set { _height = value; } }

	public float left 		{ get { return _x; } 	set { _x = value; }}
	public float top 		{ get { return _y; }	set { _y = value; }}
	/// <summary>
	/// Setting right or bottom shifts x or y so the size stays the same: with width 10, setting
	/// right to 30 puts x at 20.
	/// </summary>
	public float right 		{ get { return _x+_width; } set { _x = value-_width; }}
	public float bottom 	{ get { return _y+_height; } set { _y = value-_height; }}

	/// <summary>
	/// The center setters move the rectangle so its middle lands on the given value.
	/// </summary>
	public float centerX		{ get { return _x+_width/2; }	set { _x = value-_width/2; }}
	public float centerY		{ get { return _y+_height/2; } 	set { _y = value-_height/2; }}

	public bool intersects(WMRect pRect) {
		// The comparisons are strict, so rectangles that only share an edge do not intersect.
		return left < pRect.right &&
                right > pRect.left &&
                top < pRect.bottom &&
                bottom > pRect.top;
	}

	public WMRect intersection(WMRect pRect) {
		WMRect rect = new WMRect();
		// With no overlap the result stays an empty rectangle at 0, 0. Otherwise (0,0,10,10) and
		// (5,5,10,10) give (5,5,5,5).
		if(intersects(pRect)) {
            rect.x = (left > pRect.left) ? left : pRect.left;
            rect.y = (top > pRect.top) ? top : pRect.top;

            var ri = (right < pRect.right) ? right : pRect.right;
            var bo = (bottom < pRect.bottom) ? bottom : pRect.bottom;

            rect.width = ri - rect.x;
            rect.height = bo - rect.y;
		}
		return rect;
	}

	public virtual bool containsWMPoint(WMPoint pPoint) {
		// Edges are inclusive, unlike intersects, and z is ignored.
		return (pPoint.x >= _x) && (pPoint.y >= _y) && (pPoint.x <= _x + _width) && (pPoint.y <= _y + _height);
	}

	public virtual bool containsVector3(Vector3 pPoint) {
		return (pPoint.x >= _x) && (pPoint.y >= _y) && (pPoint.x <= _x + _width) && (pPoint.y <= _y + _height);
	}

	public void toXY(float pX, float pY) {
		x = pX; y = pY;
	}
	public void toWH(float pW, float pH) {
		width = pW; height = pH;
	}

	public void toXYWH(float pX, float pY, float pW, float pH) {
		toXY(pX, pY);
		toWH(pW, pH);
	}

 	public override string ToString() {
 		return "[WMRect] { x: " + _x + " y: " + _y + " w: " + _width + " h: " + _height + " }";
 	}

}
