/*
 * Element for a 2D Toolkit text mesh under the root. Each setter does nothing without a mesh, and
 * all but setSortingOrder call Commit after changing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextElement : Element
{
	private tk2dTextMesh _text;
	private TextAnchor _anchor;

	public TextElement(Dictionary<string, object> pDict) : base(pDict)
	{		
		_text = _root.GetComponentInChildren<tk2dTextMesh>();

		if(_text == null)
		{
			Debug.Log("[FontElement](new) No text in element '"+Convert.ToString(pDict.ContainsKey("asset") ? pDict["asset"] : null)+"'");
		}

		// As in SpriteElement, pDict must not be null here. Text defaults to empty, so any preset
		// text on the mesh is cleared.
		if(pDict.ContainsKey("text"))
		{
			setText((string)pDict["text"]);
		}
		else
		{
			setText(string.Empty);
		}

		if(pDict.ContainsKey("anchor"))
		{
			// Direct casts unbox, so anchor, order and wordWrap must be boxed ints and lineSpacing
			// a boxed float, or an InvalidCastException is thrown.
			setAnchor((TextAnchor)(int)pDict["anchor"]);
		}

		if(pDict.ContainsKey("order"))
		{
			setSortingOrder((int)pDict["order"]);
		}

		if(pDict.ContainsKey("lineSpacing"))
		{
			setLineSpacing((float)pDict["lineSpacing"]);
		}

		if(pDict.ContainsKey("wordWrap"))
		{
			setWordWrapWidth((int)pDict["wordWrap"]);
		}
	}

	public void setAnchor(TextAnchor a)
	{
		if(_text == null || a == _text.anchor)
		{
			return;
		}

		_text.anchor = a;
		_text.Commit();
	}

	public void setText(string pText)
	{
		// Unchanged text returns early to skip a Commit.
		if(_text == null || pText == _text.text)
		{
			return;
		}

		_text.text = pText;
		_text.Commit();
	}

	public void setWordWrapWidth(int pWidth)
	{
		if(_text == null)
		{
			return;
		}

		_text.formatting = true;
		_text.wordWrapWidth = pWidth;
		_text.Commit();
	}

	public void setSortingOrder(int pOrder)
	{
		if(_text == null)
		{
			return;
		}

		_text.SortingOrder = pOrder;
	}

	public void setLineSpacing(float pSpacing)
	{		
		if(_text == null)
		{
			return;
		}

		_text.LineSpacing = pSpacing;
		_text.Commit();
	}
}
