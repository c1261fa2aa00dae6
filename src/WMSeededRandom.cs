using UnityEngine;

/// <summary>
/// Deterministic generator: the same seed always gives the same sequence.
/// </summary>
class WMSeededRandom
{
	private int	_seed;
	
	public WMSeededRandom(int pSeed = 1)
	{
		_seed = pSeed;
	}
	
	public int seed
	{
		get{ return _seed; }
		set{ _seed = value; }
	}
	
	/// <summary>
	/// Multiplier 16807 with modulus int.MaxValue; the product overflows int before the modulus is
	/// taken.
	/// </summary>
	private int _randomInt()
	{
		// Constants for generation
		seed = seed * 16807 % int.MaxValue;
		return seed & 0x3fffffff; // Keep the lower 30 bits
	}
	
	private float _random()
	{
		return (float)(_randomInt() / (double) 0x3fffffff);
	}
	
	public float getRandomFloat(float pMin, float pMax)
	{
		// Range widens by 1 so that flooring in getRandomInt can reach pMax; with 0 and 9 the
		// floats fall in 0 to 10.
		return pMin + _random() * (pMax + 1 - pMin);
	}
	
	public int getRandomInt(int pMin, int pMax)
	{		
		// A draw of 1.0 (the largest 30-bit value, or one rounded up as a float) would floor to
		// pMax + 1.
		return Mathf.FloorToInt(Mathf.Min(getRandomFloat(pMin, pMax), pMax));
	}
	
	public string getRandomString(int pLen, string pChars = "")
	{
		// An empty pChars means the built-in alphanumeric set.
		if(pChars == string.Empty) pChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		
		string s = string.Empty;
		
		for(int i=0; i<pLen; i++)
		{
			s += pChars[getRandomInt(0, pChars.Length - 1)];
		}
		
		return s;
	}
}
