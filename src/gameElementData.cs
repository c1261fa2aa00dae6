/*
 * Holds one element placed on a track tile: its type, a position value, a lane, two offsets, a
 * free-form string and a settable parent tile. getSaveString first rounds the three float values
 * down to two decimals, writing them back into the fields, then emits one self-closing ged tag.
 */
using UnityEngine;

public class GameElementData
{
	private TileData			_parent;
	private	GAME_ELEMENT_TYPE	_type;
	private float				_per;
	private float				_offsetX;
	private float				_offsetY;
	private int					_lane;
	private string				_stringData;
	
	public GameElementData (GAME_ELEMENT_TYPE pType, float pPer, int pLane, float pOffsetX = 0, float pOffsetY = 0, string pStringData = "")
	{
		_per		= pPer;	
		_type		= pType;
		_offsetX	= pOffsetX;
		_offsetY	= pOffsetY;
		_lane 		= pLane;
		_parent		= null;
		
		_stringData	= pStringData;
	}

	public void dispose ()
	{
		// Only the parent link is cleared, and the other values stay readable.
		_parent		= null;
	}

	public string getSaveString ()
	{
		_normalizeValues();
		
		// The numbers are written with the invariant culture, as TrackData reads them, and the
		// string data is inserted without escaping.
		string		saveString		= "<ged t=\""+_type.ToString()+"\" p=\""+_per.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\" l=\""+_lane+"\" x=\""+_offsetX.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\" y=\""+_offsetY.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\" d=\""+_stringData+"\"/>\n";
		return saveString;
	}
	
	private void _normalizeValues ()
	{
		// Floor rounds toward negative infinity and overwrites the field, so each save changes the
		// stored value: 0.567 becomes 0.56, and -0.123 becomes -0.13.
		_per			= Mathf.Floor(_per*100)/100;
		_offsetX		= Mathf.Floor(_offsetX*100)/100;
		_offsetY		= Mathf.Floor(_offsetY*100)/100;
	}

	public GAME_ELEMENT_TYPE type
	{
		get {return _type;}
	}
	
	public float per
	{
		get {return _per;}
	}
	
	public float offsetX
	{
		get {return _offsetX;}
	}
	
	public float offsetY
	{
		get {return _offsetY;}
	}
	
	public int lane
	{
		get {return _lane;}
	}
	
	public TileData parent
	{
		get{return _parent;}
		set{_parent	= value;}
	}
	
	public string stringData
	{
		get{return _stringData;}
	}
}
