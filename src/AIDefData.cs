/*
 * Read-only pairing of a player string and a car string, set once by the constructor.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AIDefData
{
	private string _player;
	private string _car;
	
	public AIDefData(string pPlayer, string pCar)
	{
		_player = pPlayer;
		_car = pCar;
	}
	public string car
	{
		get {return _car;}
	}
	public string player
	{
		get {return _player;}
	}
}
