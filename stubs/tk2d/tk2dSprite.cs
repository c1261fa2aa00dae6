// Stand-in for 2D Toolkit's tk2dBaseSprite, tk2dSprite, tk2dAnimatedSprite and tk2dSpriteCollectionData:
// they keep what is set on them (sprite name or id, colour, sorting order, clip); nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = "";
	public int spriteId;
	public Color color = Color.white;
	public int SortingOrder;

	public void SetSprite(string name) { spriteName = name; }
	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public AnimationCompleteDelegate animationCompleteDelegate;
	public string clipName = "";

	// the stand-in holds no clip library
	public int GetClipIdByName(string name) { return -1; }
	public void Play(string name) { clipName = name; }
	public void Stop() { clipName = ""; }
	public void SetFrame(int currFrame) { }
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
