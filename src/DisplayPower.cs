using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Name of the item the player holds; string_power holds a WEAPON_TYPE name.
/// </summary>
public class DisplayPower : DisplayBase
{
	private TextElement _text;
	
	public DisplayPower(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "text", string.Empty))) as TextElement;
		_text.setAnchor(TextAnchor.MiddleCenter);
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "string_power";
	}

	protected override void _refresh()
	{
		// A name that is no WEAPON_TYPE shows nothing.
		string s = string.Empty;
		foreach(WEAPON_TYPE type in System.Enum.GetValues(typeof(WEAPON_TYPE)))
		{
			if(type.ToString() == RalnoTec.instance.getString(_updateValue()))
			{
				s = ConstantsGameplay.getStringFromWeaponType(type);
			}
		}
		_text.setText(s);
	}
}
