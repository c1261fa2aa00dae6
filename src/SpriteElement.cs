/*
 * Element for a 2D Toolkit sprite found under the root. It applies dictionary keys for sprite
 * name, sorting order and alpha, and pushes Renderable alpha into the sprite color on every
 * applyRenderable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteElement : Element
{
	private tk2dSprite _sprite;

	public SpriteElement(Dictionary<string, object> pDict) : base(pDict)
	{		
		_sprite = _root.GetComponentInChildren<tk2dSprite>();

		// Unlike Element, this constructor reads pDict directly, so pDict must not be null.
		if(_sprite == null)
		{
			Debug.Log("[SpriteElement](new) No sprite in element '"+Convert.ToString(pDict.ContainsKey("asset") ? pDict["asset"] : null)+"'");
		}
		
		if(pDict.ContainsKey("sprite"))
		{
			setSprite(Convert.ToString(pDict["sprite"]));
		}
		
		if(pDict.ContainsKey("order"))
		{
			setSortingOrder(Convert.ToInt32(pDict["order"]));
		}
		
		if(pDict.ContainsKey("alpha"))
		{
			_render.alpha = Convert.ToSingle(pDict["alpha"]);
		}
		else if(_sprite != null)
		{
			// Without an alpha key the sprite keeps its current alpha instead of being forced to
			// 1.
			_render.alpha = _sprite.color.a;
		}
	}
	
	public void setSprite(string pName)
	{
		if(_sprite == null || pName == _sprite.name)
		{
			return;
		}
		
		_sprite.SetSprite(pName);
	}
	
	public void setSprite(int pIndex)
	{
		_sprite.SetSprite(pIndex);
	}
	
	public void setSortingOrder(int pOrder)
	{
		if(_sprite == null)
		{
			return;
		}

		_sprite.SortingOrder = pOrder;
	}

	public void setColor(Color pColor)
	{
		// Its alpha is replaced by _render.alpha on the next applyRenderable.
		_sprite.color = pColor;
	}

	public override void applyRenderable()
	{
		if(_sprite != null)
		{
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _render.alpha );
		}

		base.applyRenderable();
	}
}
