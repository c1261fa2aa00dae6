/*
 * Base scene object pairing a GameObject root with a logical position, a velocity and a Renderable
 * snapshot. The constructor reads optional placement keys and an asset name from a dictionary.
 * render copies position into the Renderable, and applyRenderable writes it to the root transform
 * with y negated, so positive y moves down. Elements form a tree: update walks children in
 * reverse, disposing those flagged doDelete and rendering the rest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Element
{
	protected WMPoint _pos;
	protected WMPoint _velocity;
	protected Renderable _render;
	protected GameObject _root;
	protected Collider[] _colliders;
	protected List<Element> _children;
	protected WMPoint _rootBounds;
	protected Transform _rootTransform;
	protected bool _doDelete;

	public Element(Dictionary<string, object> pDict)
	{
		if(pDict == null) // if element is created from code, pDict is null
		{
			pDict = new Dictionary<string, object>(); // create dict to avoid exceptions
		}

		_pos = new WMPoint(0, 0, 0);
		_velocity = new WMPoint(0, 0, 0);
		_render = new Renderable();
		_children = new List<Element>();
		_rootBounds = new WMPoint(0, 0, 0);
		_root = null;
		_doDelete = false;
		
		// Retrieve data given on the data dictionary
		if(pDict.ContainsKey("x"))
		{
			_pos.x = Convert.ToSingle(pDict["x"]);
		}
		if(pDict.ContainsKey("y"))
		{
			_pos.y = Convert.ToSingle(pDict["y"]);
		}
		if(pDict.ContainsKey("z"))
		{
			_pos.z = Convert.ToSingle(pDict["z"]);
		}
		if(pDict.ContainsKey("rotX"))
		{
			_render.rotationX = Convert.ToSingle(pDict["rotX"]);
		}
		if(pDict.ContainsKey("rotY"))
		{
			_render.rotationY = Convert.ToSingle(pDict["rotY"]);
		}
		if(pDict.ContainsKey("rotZ"))
		{
			_render.rotationZ = Convert.ToSingle(pDict["rotZ"]);
		}

		if(pDict.ContainsKey("asset"))
		{
			_root = RalnoTec.instance.assets.getAsset(Convert.ToString(pDict["asset"]));
		}
		if(_root == null)
		{
			// A missing or unfound asset still yields an empty GameObject named by id, so _root is
			// never null after this.
			_root = new GameObject((pDict.ContainsKey("id") ? Convert.ToString(pDict["id"]) : "EmptyObject Object"));
		}

		if(pDict.ContainsKey("scale"))
		{
			// The uniform scale is applied first so per-axis keys override it: scale 2 with scaleY
			// 3 gives (2, 3, 2).
			_render.scaleX = _render.scaleY = _render.scaleZ = Convert.ToSingle(pDict["scale"]);
		}

		if(pDict.ContainsKey("scaleX"))
		{
			_render.scaleX = Convert.ToSingle(pDict["scaleX"]);
		}

		if(pDict.ContainsKey("scaleY"))
		{
			_render.scaleY = Convert.ToSingle(pDict["scaleY"]);
		}

		if(pDict.ContainsKey("scaleZ"))
		{
			_render.scaleZ = Convert.ToSingle(pDict["scaleZ"]);
		}
		
		// Get root colliders (if exist)
		_colliders = _root.GetComponentsInChildren<Collider>();

		// Cache root element transform
		_rootTransform = _root.transform;

		// This calls the virtual applyRenderable, so subclass overrides run before their own
		// constructor bodies. Colliders were collected once above, so colliders added later are
		// not in _colliders.
		render();
	}

	public virtual void dispose()
	{
		_pos = null;
		_velocity = null;
		_render = null;
		
		// Children are disposed recursively before the root is destroyed, and destroying the root
		// also removes their parented roots.
		foreach(Element child in _children)
		{
			child.dispose();
		}
		_children = null;
		
		this._destroyRoot();
	}

	public WMPoint pos
	{
		get{ return _pos; }
		set{ _pos = value; }
	}

	public Renderable renderable
	{
		get{ return _render; }
	}

	public bool doDelete
	{
		get{ return _doDelete; }
		set{ _doDelete = value; }
	}
	
	public GameObject root
	{
		get{ return _root; }
	}

	public Transform rootTransform
	{
		get{ return _rootTransform; }
	}

	public WMPoint rootBounds
	{
		// Recomputed from the renderers on every read.
		get{ _calcBounds(); return _rootBounds; }
	}

	public Collider[] colliders
	{
		get{ return _colliders; }
	}
	
	protected void _calcBounds()
	{
		_rootBounds.to(0, 0, 0);

		// Takes the largest world-space size per axis rather than a union: renderers 2x1 and 1x3
		// give (2, 3).
		Renderer[] a = _root.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in a)
		{
			_rootBounds.to(Mathf.Max(_rootBounds.x, r.bounds.size.x),
			               Mathf.Max(_rootBounds.y, r.bounds.size.y),
			               Mathf.Max(_rootBounds.z, r.bounds.size.z));
		}
	}

	protected void _destroyRoot()
	{
		UnityEngine.Object.Destroy(_root);
		_root = null;
	}

	public virtual void update(float dt)
	{
		int i = _children.Count;
		
		// Reverse order keeps indices valid when removeElementAtIndex drops the current child.
		while(i-- > 0)
		{
			_children[i].update(dt);
			
			// Remove element from play if element asked for it
			if(_children[i].doDelete)
			{
				// Flagged children are removed and disposed; the others are rendered after their
				// update.
				removeElementAtIndex(i, true);
			}
			else
			{			
				_children[i].render();
			}
		}
	}
	
	public virtual Element addElement(Element pElement)
	{
		_children.Add(pElement);
		pElement.root.transform.parent = _root.transform;
		return pElement;
	}
	
	public Element removeElement(Element pElement, bool pDispose = true)
	{
		int i = _children.Count;
		while(i-- > 0)
		{
			// Every occurrence is removed, not only the first.
			if(_children[i] == pElement)
			{
				removeElementAtIndex(i, pDispose);
			}
		}
		return pElement;
	}
	
	public Element removeElementAtIndex(int pIndex, bool pDispose = true)
	{
		Element e = _children[pIndex];
		_children.RemoveAt(pIndex);
		if(pDispose)
		{
			e.dispose();
		}
		return e;
	}
	
	protected void _updatePosFromVelocity(float dt)
	{
		_pos.x += _velocity.x*dt;
		_pos.y += _velocity.y*dt;
		_pos.z += _velocity.z*dt;
	}

	public virtual void render()
	{
		_render.x = _pos.x;
		_render.y = _pos.y;
		_render.z = _pos.z;
		applyRenderable();
	}

	public virtual void applyRenderable()
	{
		// The y axis is negated between logical and Unity space, and rotations are Euler degrees.
		_rootTransform.localPosition = new Vector3(_render.x, -_render.y, _render.z);
		_rootTransform.localRotation = Quaternion.Euler(new Vector3(_render.rotationX, _render.rotationY, _render.rotationZ));
		_rootTransform.localScale = new Vector3(_render.scaleX, _render.scaleY, _render.scaleZ);

		if(_root != null)
		{
			_root.SetActive(_render.visible);
		}
	}

	/// <summary>
	/// Renders the whole subtree, with deeper levels after their parents.
	/// </summary>
	public void renderChildren()
	{
		int i = _children.Count;
		while(i-- > 0)
		{
			_children[i].render();
			_children[i].renderChildren();
		}
	}

	protected void _setSpriteColors(Color pColor)
	{
		// Tints every 2D Toolkit base sprite under the root; ButtonBase uses this for its enabled
		// and disabled looks.
		Component[] a = _rootTransform.GetComponentsInChildren(typeof(tk2dBaseSprite));
		
		foreach(tk2dBaseSprite b in a)
		{
			b.color = pColor;
		}
	}
}
