/*
 * Component holding the clip list that WMSound.loadSoundContainer reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class WMSoundContainer : MonoBehaviour {

	public List<AudioClip> sounds;
}
