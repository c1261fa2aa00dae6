using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of elements, one slot every deltaX from left; the element in slot 0 is in front. A spin
/// moves every element one slot, and the one pushed off an end comes round to the other end.
/// The elements stay children of their screen, which disposes them.
/// </summary>
public class Carousel
{
	private WMTweener _tween;
	private List<Element> _elements;
	private float _deltaX;
	private int _numTotal;
	private Vector3 _left;
	private Vector3 _outOffset;
	private int _front;
	private bool _flagReady;

	public Carousel(WMTweener pTween, Dictionary<string, object> pDict)
	{
		_tween = pTween;
		_elements = new List<Element>();
		_deltaX = Convert.ToSingle(pDict["deltaX"]);
		_numTotal = Convert.ToInt32(pDict["numTotal"]);
		_left = (Vector3)pDict["left"];
		_outOffset = (Vector3)pDict["outOffset"];
		_front = 0;
		_flagReady = true;
	}

	public void dispose()
	{
		_tween = null;
		_elements = null;
	}

	/// <summary>
	/// Cleared by a spin, so one swipe spins once and the press does not count as a click; the
	/// screen sets it again when the pointer is released.
	/// </summary>
	public bool flagReady
	{
		get{ return _flagReady; }
		set{ _flagReady = value; }
	}

	public void addElement(Element pElement)
	{
		_elements.Add(pElement);
	}

	/// <summary>
	/// Puts element pIndex in front and the others in order after it.
	/// </summary>
	public void startAt(int pIndex)
	{
		_front = pIndex;
		for(int i = 0; i < _elements.Count; i++)
		{
			_elements[i].pos.to(_slotX(_slot(i)), _left.y, _left.z);
		}
	}

	/// <summary>
	/// Every element slides in from its slot plus outOffset, one after another.
	/// </summary>
	public void tweenIn()
	{
		for(int i = 0; i < _elements.Count; i++)
		{
			int slot = _slot(i);
			_elements[i].pos.to(_slotX(slot) + _outOffset.x, _left.y + _outOffset.y, _left.z + _outOffset.z);
			_tween.tween(_elements[i].pos, 0.3f, WMTweener.tweenDict("x", _slotX(slot), "y", _left.y, "z", _left.z), true, "easeOut", slot * 0.04f, "def");
		}
	}

	public void tweenOut()
	{
		for(int i = 0; i < _elements.Count; i++)
		{
			int slot = _slot(i);
			_tween.tween(_elements[i].pos, 0.3f, WMTweener.tweenDict("x", _slotX(slot) + _outOffset.x, "y", _left.y + _outOffset.y, "z", _left.z + _outOffset.z), true, "easeIn", slot * 0.02f, "def");
		}
	}

	/// <summary>
	/// Brings the element before the front one into front; the elements move right and the last
	/// one comes round from the left.
	/// </summary>
	public void spinLeft(float pDelay)
	{
		_flagReady = false;
		_front = (_front + _numTotal - 1) % _numTotal;
		_elements[_front].pos.x = _slotX(-1);
		_spin(pDelay);
	}

	/// <summary>
	/// Brings the element after the front one into front; the elements move left and the front
	/// one leaves on the left to come round at the far end.
	/// </summary>
	public void spinRight(float pDelay)
	{
		_flagReady = false;
		int old = _front;
		_front = (_front + 1) % _numTotal;
		_spin(pDelay, old);
		_tween.tween(_elements[old].pos, 0.3f, WMTweener.tweenDict("x", _slotX(-1)), true, "quad", pDelay, "def").onComplete(_onWrapComplete, old);
	}

	private void _spin(float pDelay, int pSkip = -1)
	{
		for(int i = 0; i < _elements.Count; i++)
		{
			if(i != pSkip)
			{
				_tween.tween(_elements[i].pos, 0.3f, WMTweener.tweenDict("x", _slotX(_slot(i))), true, "quad", pDelay, "def");
			}
		}
	}

	private void _onWrapComplete(params object[] pParams)
	{
		int i = (int)pParams[0];
		_elements[i].pos.x = _slotX(_slot(i));
	}

	private int _slot(int pIndex)
	{
		return (pIndex - _front + _numTotal) % _numTotal;
	}

	private float _slotX(int pSlot)
	{
		return _left.x + pSlot * _deltaX;
	}
}
