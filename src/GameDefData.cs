/*
 * Data class with a parameterless constructor and empty Start and Update methods.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GameDefData
{
	public GameDefData()
	{

	}
	
	void Start()
	{

	}
	
	void Update()
	{

	}
}
