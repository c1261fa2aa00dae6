/*
 * Centered counter showing int_boosts_hit that pops larger and shrinks back each time it redraws.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayBoosts : DisplayBase
{
	private TextElement _text;
	
	private float _baseScaleX;
	private float _baseScaleY;
	
	public DisplayBoosts(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", string.Empty))) as TextElement;
		_text.setAnchor(TextAnchor.MiddleCenter);
		
		// The resting scale is captured before the first refresh, so every pop tweens back to it.
		_baseScaleX = _render.scaleX;
		_baseScaleY = _render.scaleY;
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "int_boosts_hit";
	}

	protected override void _refresh()
	{
		_text.setText(RalnoTec.instance.getInt(_updateValue()).ToString());
		
		// Adds 0.2 rather than multiplying: a resting scale of 1 jumps to 1.2 and tweens back to 1
		// over 0.1 seconds with quad easing.
		_render.scaleX = _baseScaleX + 0.2f;
		_render.scaleY = _baseScaleY + 0.2f;
		
		_tween.tween(_render, 0.1f, WMTweener.tweenDict("scaleX", _baseScaleX, "scaleY", _baseScaleY), true, "quad", 0.0f, "scale");
	}
}
