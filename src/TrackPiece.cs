/*
 * Places one tile at its parent node's origin and rotation and measures its renderer bounds. It
 * then answers spatial queries: point containment, nearest lane, and cached collider heights.
 * enableBasedOnIndex toggles colliders as an index window moves, and calcPer stores the tile
 * percentage that per reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackPiece : Element {
	private const float _BOX_SPREAD = 3.0f;
	private TileData 	_data;
	
	private Renderer[] _renderers;
	private float _boundsOX;
	private float _boundsOZ;
	private float _boundsX;
	private float _boundsZ;
	private float _per;
	private float _top;
	private float _bottom;
	private bool _enabled;
	
	public TrackPiece(TileData pData):base(_buildDictionary(pData)) {
		_enabled = true;
		_data = pData;
		_per = 0;
		_renderers = _root.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in _renderers) {
			// Keeps the widest renderer's size rounded to whole units and its x center rounded to
			// one decimal, e.g. 3.14 becomes 3.1.
			if(rend.bounds.size.x > _boundsX) {
				_boundsX = Mathf.Round(rend.bounds.size.x);
				_boundsOX = Mathf.Round(rend.bounds.center.x * 10) / 10f;
			}
			if(rend.bounds.size.z > _boundsZ) {
				_boundsZ = Mathf.Round(rend.bounds.size.z);
				_boundsOZ = 0;
			}
		}
		
		// Quarter turns swap the x and z extents and offsets; at 90 the new z offset is negated,
		// and at 180 the x offset is negated.
		if(_render.rotationY == 90 || _render.rotationY == 270) {
			float tmpOX = _boundsOX;
			float tmpX = _boundsX;
			_boundsOX = _boundsOZ;
			_boundsX = _boundsZ;
			_boundsOZ = tmpOX;
			
			if(_render.rotationY == 90) {
				_boundsOZ *= -1;
			}
			
			_boundsZ = tmpX;
		}
		else if(_render.rotationY == 180) {
			_boundsOX *= -1;
		}
		// -99999 marks top and bottom as not yet computed.
		_top = -99999;
		_bottom = -99999;
		
		
		_boundsX *= 0.5f;
		_boundsZ *= 0.5f;
	}
	
	public override void dispose ()
	{
		_data = null;
		_renderers = null;
		base.dispose ();
	}
	
	
#region Utility
	
	///Percentage used to tell where the center of the track is nearby
	public float per {
		get {
			return _per;
		}
	}
	
	private static Dictionary<string, object> _buildDictionary(TileData pData) {
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("asset", pData.asset);
		
		// A tile with no parent sits at the origin and gets no rotY key.
		if(pData.parent == null) {
			//if this is the first tile, set all co-ordinates to 0
			dict.Add("x", 0);
			dict.Add("y", 0);
			dict.Add("z", 0);
		}
		else {
			dict.Add("x", pData.parent.origin.x);
			dict.Add("y", pData.parent.origin.y);
			dict.Add("z", pData.parent.origin.z);
			dict.Add("rotY", pData.parent.rotationVector);
		}
		return dict;
	}
	
	public bool containsPoint(WMPoint pPoint) {
		foreach(Renderer rend in _renderers) {
			if(Mathf.Abs(rend.bounds.center.x - pPoint.x) <= (rend.bounds.size.x * 0.5f)) {
				if(Mathf.Abs(rend.bounds.center.z - pPoint.z) <= (rend.bounds.size.z * 0.5f)) {
					return true;
				}
			}
		}
		return false;
	}
	
	private static WMPoint _closeLanePoint = new WMPoint(0, 0, 0);
	public int getClosestLane(WMPoint pPoint, float pPer) {
		int lane = -1;
		float distance = 999999;
		for(int i = -1; i <= 1; i++) {
			// Each of lanes -1, 0 and 1 is sampled at pPer, and a shared static point is reused to
			// hold its offset from pPoint. Ties keep the earlier lane.
			_closeLanePoint.toPoint(_data.collisionAtPer(pPer, i, 0));
			_closeLanePoint.subtractPoint(pPoint);
			if(_closeLanePoint.length < distance) {
				lane = i;
				distance = _closeLanePoint.length;
			}
		}
		return lane;
	}
	
	public float top {
		get {
			// Without colliders, both top and bottom report 100.
			if(_colliders == null) {
				return 100f;
			}
			if(_top == -99999) {
				_top = _colliders[0].bounds.center.y - (_colliders[0].bounds.size.y * 0.5f);
			}
			return _top;
		}
	}
	
	public float bottom {
		get {
			if(_colliders == null) {
				return 100f;
			}
			if(_bottom == -99999) {
				_bottom = _colliders[0].bounds.center.y + (_colliders[0].bounds.size.y * 0.5f);
			}
			return _bottom;
		}
	}
	
	//Optimization
	public void enableBasedOnIndex(int pIndex) {
		if(_colliders != null) {
			// Tiles are bucketed every 18 units along -z; colliders stay on for index pIndex-6
			// through pIndex.
			int index = Mathf.FloorToInt(-_pos.z / 18f);
			// Example: a tile at z -90 has index 5, so its colliders are on while pIndex is 5
			// through 11. _enabled skips re-toggling when the state already matches.
			if(index <= pIndex && index >= pIndex - 6) {
				if(!_enabled) {
					foreach(Collider col in _colliders) {
						col.enabled = true;
					}
					_enabled = true;
				}
			}
			else {
				if(_enabled) {
					foreach(Collider col in _colliders) {
						col.enabled = false;
					}
					_enabled = false;
				}
			}
		}
	}
	
	public void calcPer(WMPoint pPoint, int pLane) {
		_per = data.getPercentageAtLane(pLane, pPoint);
	}
	
	#endregion
	
	#region Higher Abstraction Function
	
	public void interact(Car pCar) {
	}
	
	public void setDebugScale(float pScale) {
		_render.scaleY = pScale;
	}
	
	#endregion
	
	public TileData data {
		get {
			return _data;
		}
	}
}
