using System;
using System.Collections.Generic;

/// <summary>
/// Paged grid of items. Items fill a page row by row; the first page stands at pageInPosX and the
/// others wait at pageOutPosX until pageLeft or pageRight slides them in.
/// </summary>
public class Book : Element
{
	private WMTweener _tween;
	private List<Element> _pages;
	private int _perPage;
	private int _colsPerPage;
	private int _itemCount;
	private int _currentPage;
	private float _pageSpacing;
	private float _pageInPosX;
	private float _pageOutPosX;

	public Book(WMTweener pTween, Dictionary<string, object> pDict) : base(pDict)
	{
		_tween = pTween;
		_colsPerPage = Convert.ToInt32(pDict["colsPerPage"]);
		_perPage = Convert.ToInt32(pDict["rowsPerPage"]) * _colsPerPage;
		_pageSpacing = Convert.ToSingle(pDict["pageSpacing"]);
		_pageInPosX = Convert.ToSingle(pDict["pageInPosX"]);
		_pageOutPosX = Convert.ToSingle(pDict["pageOutPosX"]);
		float frameOffsetX = pDict.ContainsKey("frameOffsetX") ? Convert.ToSingle(pDict["frameOffsetX"]) : -0.1f;
		int numberOfItems = Convert.ToInt32(pDict["numberOfItems"]);
		_itemCount = 0;
		_currentPage = 0;
		_pages = new List<Element>();

		for(int p = 0; p * _perPage < numberOfItems; p++)
		{
			// Pages stand where the car and perk screens put their trays.
			_pages.Add(addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "page" + p, "x", p == 0 ? _pageInPosX : _pageOutPosX, "y", -ConstantsApp.VIEW_H + 4.25f))));

			// The arm hangs 1.5 below the page's last row.
			int lastRow = (Math.Min(_perPage, numberOfItems - p * _perPage) - 1) / _colsPerPage;
			_pages[p].addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_frames/UILongMechArm1", "x", frameOffsetX, "y", lastRow * _pageSpacing + 1.5f, "scaleX", -0.9f, "scaleY", 0.9f, "scaleZ", 0.9f)));
		}
	}

	public override void dispose()
	{
		_tween = null;
		_pages = null;
		base.dispose();
	}

	public int numberOfPages
	{
		get{ return _pages.Count; }
	}

	public bool isOnFirstPage()
	{
		return _currentPage == 0;
	}

	public bool isOnLastPage()
	{
		return _currentPage == _pages.Count - 1;
	}

	/// <summary>
	/// Places the item in the next free cell; the columns are centred on the page.
	/// </summary>
	public void addItem(Element pItem)
	{
		int n = _itemCount % _perPage;
		pItem.pos.x = (n % _colsPerPage - (_colsPerPage - 1) / 2f) * _pageSpacing;
		pItem.pos.y = (n / _colsPerPage) * _pageSpacing;
		_pages[_itemCount / _perPage].addElement(pItem);
		_itemCount++;
	}

	/// <summary>
	/// The current page leaves behind (z 1) and shrinks; the one before it slides in.
	/// </summary>
	public void pageLeft()
	{
		_tweenOutPage(1f, 0.9f);
		_tweenInPage(--_currentPage);
	}

	/// <summary>
	/// The current page leaves in front (z -1) and grows; the one after it slides in.
	/// </summary>
	public void pageRight()
	{
		_tweenOutPage(-1f, 1.1f);
		_tweenInPage(++_currentPage);
	}

	private void _tweenOutPage(float pZ, float pScale)
	{
		_tween.tween(_pages[_currentPage].pos, 0.3f, WMTweener.tweenDict("x", _pageOutPosX, "z", pZ), true, "quad", 0f, "def");
		_tween.tween(_pages[_currentPage].renderable, 0.3f, WMTweener.tweenDict("scaleX", pScale, "scaleY", pScale), true, "quad", 0f, "def");
	}

	private void _tweenInPage(int pIndex)
	{
		_tween.tween(_pages[pIndex].pos, 0.3f, WMTweener.tweenDict("x", _pageInPosX, "z", 0f), true, "quad", 0f, "def");
		_tween.tween(_pages[pIndex].renderable, 0.3f, WMTweener.tweenDict("scaleX", 1f, "scaleY", 1f), true, "quad", 0f, "def");
	}
}
