/*
 * Top-level owner of Elements. It puts their roots under one container GameObject and updates them
 * each frame, disposing and dropping any flagged doDelete.
 */
using System.Collections.Generic;
using UnityEngine; 

public class ElementManager
{
	private List<Element> _elements;
	
	private string _id;
	private int _i;

	private GameObject _container;

	public ElementManager (string pId)
	{
		_id = pId;
		_container = new GameObject("ElementManager "+_id);
		_elements = new List<Element>();
	}
	
	public void dispose()
	{
		foreach(Element a in _elements)
		{
			a.dispose();
		}
		_elements = null;
		UnityEngine.Object.Destroy(_container);
		_container = null;
	}
	
	public void update(float dt)
	{
		_i = _elements.Count;
		while(_i-- > 0)
		{
			// Runs in reverse so RemoveAt keeps earlier indices valid. render already ends in
			// applyRenderable, so the transform is written twice.
			_elements[_i].update(dt);
			if(_elements[_i].doDelete)
			{
				_elements[_i].dispose();
				_elements.RemoveAt(_i);
			}
			else
			{
				_elements[_i].render();
				_elements[_i].applyRenderable();
			}
		}
	}
	
	public Element addElement(Element pElement)
	{
		_elements.Add(pElement);
		pElement.root.transform.parent = _container.transform;

		return pElement;
	}
	
	public Element removeElement(Element pElement)
	{
		_i = _elements.Count;
		while(_i-- > 0)
		{
			if(_elements[_i] == pElement)
			{
				removeElementAt(_i);
			}
		}
		return pElement;
	}
	
	public Element removeElementAt(int pIndex)
	{
		// Only detaches the element from the list; it is neither disposed nor reparented.
		Element retVal = _elements[pIndex];
		_elements.RemoveAt(pIndex);
		return retVal;
	}
}
