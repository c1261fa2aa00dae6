using UnityEngine;

public enum AIR_STATE { FLAT, JUMP, FALL, LAND };

enum AI_GOAL { TURNL, TURNR, JUMP, IDLE, WEAPON };

public enum ASPECT_RATIO {
	ASPECT_3X2 = 0,
	ASPECT_4X3 = 1,
	ASPECT_16X9 = 2,
	DEFAULT = 3
};

public enum AdType { BANNER, TILE, INTERSTITIAL };

enum BANANA_STATE { NONE, AIR, IDLE, HIT, SHRINK }

enum BUTTON_STATE { UP, DOWN, OVER, CLICK };

public enum CAR_CONTROL { PLAYER, AI };

enum CAR_STATE { PRE, IDLE, HIT, WIN, TWEEN, TURN, ELIM, NONE };

public enum CAR_TYPE { HUMVEE_MIGHTY_MED = 0, ROLLER_PHINEAS, BUS_NINJA, GOLF_CART, KICKIN_IT, LAB_RATS, SYLVIA, TANK, BIKE };

public enum GAME_ELEMENT_TYPE {
	BOOST_PAD = 0,
	RAMP,
	RAMP_1,
	RAMP_LARGE,
	TRAMPOLINE,
	BOX,
	BOX_1,
	BOX_2,
	BOX_STACK,
	BARREL,
	CONE,
	FENCE,
	SLICK,
	SPIKE,
	TAPE,
	ROCK,
	TOTEM,
	COIN,
	BOX_ROCKET,
	BOX_BOOST,
	BOX_BANANA,
	BOX_BOOT,
	BOX_SHIELD,
	MISSILE_TARGET,
	FINISH,
	ARROW
}

interface IBundleable {
	void finishLoad(string pId);
}

public enum INPUT_PHASE { DOWN = 0, UP, MOVE };

public enum MNMoPubAdPlacement {
	
	TopLeft,				///< Display the ad at the top left of the screen.
	TopCenter,				///< Display the ad at the top center of the screen.
	TopRight,				///< Display the ad at the top right of the screen.
	Centered,				///< Display the ad at the center of the screen.
	BottomLeft,				///< Display the ad at the bottom left of the screen.
	BottomCenter,			///< Display the ad at the bottom center of the screen.
	BottomRight,			///< Display the ad at the bottom right of the screen.
	Custom					///< Custom placement as specified by the X, Y, and Height parameters.
}

public enum MNMoPubBannerType {
	
	Size320x50,				///< The standard banner ad size on both iPhone and iPad.
	Size300x250,			///< The standard medium rectangle ad size on iPad. (No iPhone support)
	Size728x90,				///< The standard leaderboard ad size on iPad. (No iPhone support)
	Size160x600,			///< The standard wide skyscraper ad size on iPad. (No iPhone support)
	Custom					///< Custom ad size as specified by the Width and Height parameters.
}

/// <summary>
/// Static helpers that queue common interface tweens on a WMTweener; they share static scratch
/// state, so calls must not interleave across threads.
/// </summary>
public class WMTweenUtils : MonoBehaviour
{
	
	/*
	 * Flipping vars
	 */
	private static float _flipX, _flipY;
	
	/// <summary>
	/// Backing field for the lazily created _workPoint; reused by every helper instead of
	/// allocating a point per call.
	/// </summary>
	private static WMPoint __workPoint;
	
	private static WMTweenDef _def;
	
	/*
	 * These methods create tweens for common UI tween animations
	 */
	
	
	public static WMTweenDef easeBounceIn(Element pTarget, WMTweener pTweener, bool pDoInit = true, float pDelay = 0)
	{
		/*
		 * Do init will set the visibility of the target to true, scale it down to a usable size
		 * and then tween it back to an initial value 
		 * 
		 * All of this behavior is skippable
		 */
		_storeScaleFlipState(pTarget);
		// Init happens after the flip state is read, so a negative scale keeps its sign while the
		// element starts at a tenth of its size.
		if(pDoInit)
		{
			pTarget.renderable.visible = true;
			// Multiplying by the stored flip sign keeps mirrored elements mirrored; for example a
			// scaleX of -2 gives -0.1 here.
			pTarget.renderable.scaleX = 0.1f * _flipX;
			pTarget.renderable.scaleY = 0.1f * _flipY;
		}
		
		// Scale to slighlty greater than original scale

		pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
			    "scaleX", 1.1f * _flipX,
			    "scaleY", 1.1f * _flipY
			),
			true, "easeOut", pDelay, "def");

		// Settle to original scale
		return pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
			"scaleX", 1.0f * _flipX,
			"scaleY", 1.0f * _flipY
			),
			false, "easeIn", 0f, "def");	
	}
	
	/// <summary>
	/// Defaults to no init, so the bounce starts from whatever scale the element currently has.
	/// </summary>
	public static WMTweenDef easeBounceOut(Element pTarget, WMTweener pTweener, bool pDoInit = false, float pDelay = 0)
	{		
		/*
		 * Do init will set the visibility of the target to true and set it to its full scale
		 * before tweening it out
		 * 
		 * All of this behavior is skippable
		 */
		_storeScaleFlipState(pTarget);
		if(pDoInit)
		{
			pTarget.renderable.visible = true;
			pTarget.renderable.scaleX = 1.0f * _flipX;
			pTarget.renderable.scaleY = 1.0f * _flipY;
		}
		// Scale to slightly greater than original scale
		pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 1.1f * _flipX,
				"scaleY", 1.1f * _flipY
			),
			true, "easeOut", pDelay, "def");
		
		// Shrink in to nothing
		return pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 0.1f * _flipX,
				"scaleY", 0.1f * _flipY
			),
			false, "easeIn", 0f, "def");	
	}
	
	/// <summary>
	/// Same overshoot as easeBounceIn, but the settle lasts 0.5s with elasticOut instead of 0.15s
	/// with easeIn.
	/// </summary>
	public static WMTweenDef easeElasticBounceIn(Element pTarget, WMTweener pTweener, bool pDoInit = true, float pDelay = 0)
	{
		/*
		 * Do init will set the visibility of the target to true, scale it down to a usable size
		 * and then tween it back to an initial value 
		 * 
		 * All of this behavior is skippable
		 */
		_storeScaleFlipState(pTarget);
		if(pDoInit)
		{
			pTarget.renderable.visible = true;
			pTarget.renderable.scaleX = 0.1f * _flipX;
			pTarget.renderable.scaleY = 0.1f * _flipY;
		}
			
		// Scale to slighlty greater than original scale
		pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 1.1f * _flipX,
				"scaleY", 1.1f * _flipY
			),
			true, "easeOut", pDelay, "def");

		// Settle to original scale
		return pTweener.tween(pTarget.renderable, 0.5f,
			WMTweener.tweenDict(
				"scaleX", 1.0f * _flipX,
				"scaleY", 1.0f * _flipY
			),
			false, "elasticOut", 0f, "def");
	}
	
	/// <summary>
	/// The first step overwrites the default thread and the second is queued behind it, so the rock
	/// and bounce play one after the other.
	/// </summary>
	public static WMTweenDef easeRockBounceIn(Element pTarget, WMTweener pTweener, float pRockAngle, bool pDoInit = true, float pDelay = 0)
	{
		/*
		 * Do init will set the visibility of the target to true, scale it down to a usable size
		 * and then tween it back to an initial value 
		 * 
		 * All of this behavior is skippable
		 */
		_storeScaleFlipState(pTarget);
		if(pDoInit)
		{
			pTarget.renderable.visible = true;
			pTarget.renderable.scaleX = 0.1f * _flipX;
			pTarget.renderable.scaleY = 0.1f * _flipY;
			// Rotation is reset with init so the rock always swings from zero to pRockAngle.
			pTarget.renderable.rotationZ = 0f;
		}
		
		// Scale to slighlty greater than original scale
		pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 1.1f * _flipX,
				"scaleY", 1.1f * _flipY,
				"rotationZ", pRockAngle
			),
			true, "easeOut", pDelay, "def");

		// Settle to original scale
		return pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 1.0f * _flipX,
				"scaleY", 1.0f * _flipY,
				"rotationZ", 0
			),
			false, "easeIn", 0f, "def");
	}
	
	/// <summary>
	/// There is no init step; the element shrinks from its current scale and rotation.
	/// </summary>
	public static WMTweenDef easeRockBounceOut(Element pTarget, WMTweener pTweener, float pRockAngle, float pDelay = 0)
	{
		_storeScaleFlipState(pTarget);

		// Scale to slightly greater than original scale
		pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 1.1f * _flipX,
				"scaleY", 1.1f * _flipY,
				"rotationZ", pRockAngle
			),
			true, "easeOut", pDelay, "def");
		
		// Shrink in to nothing
		return pTweener.tween(pTarget.renderable, 0.15f,
			WMTweener.tweenDict(
				"scaleX", 0.1f * _flipX,
				"scaleY", 0.1f * _flipY,
				"rotationZ", 0
			),
			false, "easeIn", 0f, "def");
	}
	
	/// <summary>
	/// Start point is the current position pushed one stage width or height away, so the element
	/// slides back to where it stands now.
	/// </summary>
	public static WMTweenDef easeSlideInFromDir(Element pTarget, WMTweener pTweener, TWEEN_DIR pDir, float pDelay = 0)
	{
		
		/*
		 * Store the destination
		 */
		
		_workPoint.toPoint(pTarget.pos); 
		
		/*
		 * Offset by screens width and height based on direction
		 */

		_modifyWorkPointByDir(pDir);
		
		/*
		 * Go to the wormhole function
		 */
		
		return easeSlideIn(pTarget, pTweener, _workPoint.x, _workPoint.y, pDelay);
	}
	
	/// <summary>
	/// The destination is read before pos is overwritten; swapping these steps would make the
	/// element slide to its own start point.
	/// </summary>
	public static WMTweenDef easeSlideIn(Element pTarget, WMTweener pTweener, float pStartX, float pStartY, float pDelay = 0)
	{
		/*
		 * Store the destination
		 */
		
		_workPoint.toPoint(pTarget.pos);
		
		/*
		 * Move offscreen
		 */
		
		pTarget.pos.x = pStartX;
		// _workPoint still holds the destination here, since callers pass its values by copy
		// before this method overwrites it.
		pTarget.pos.y = pStartY;
		
		/*
		 * Visible
		 */
		
		pTarget.renderable.visible = true;
		
		/*
		 * Slide in
		 */
		
		return pTweener.tween(pTarget.pos, 0.5f, 
			WMTweener.tweenDict(
				"x", _workPoint.x,
				"y", _workPoint.y
				),
			true, "easeOut", pDelay, "def");
	}
	
	/// <summary>
	/// Offsets the current position by a full stage size in the given direction, giving an
	/// offscreen end point.
	/// </summary>
	public static WMTweenDef easeSlideOutToDir(Element pTarget, WMTweener pTweener, TWEEN_DIR pDir, float pDelay = 0)
	{
		/*
		 * Store the destination
		 */
		
		_workPoint.toPoint(pTarget.pos);

		/*
		 * Offset by screens width and height based on direction
		 */
		
		_modifyWorkPointByDir(pDir);
		
		/*
		 * Go to the wormhole function
		 */
		
		return easeSlideOut(pTarget, pTweener, _workPoint.x, _workPoint.y, pDelay);
	}
	
	public static WMTweenDef easeSlideOut(Element pTarget, WMTweener pTweener, float pDestX, float pDestY, float pDelay = 0)
	{
		// Visibility is forced on so an element hidden beforehand can still be seen leaving.
		pTarget.renderable.visible = true;
		
		return pTweener.tween(pTarget.pos, 0.5f,
			WMTweener.tweenDict(
				"x", pDestX,
				"y", pDestY
				),
			true, "easeIn", pDelay, "def");
	}
	
	/// <summary>
	/// Same offscreen start calculation as easeSlideInFromDir, but the element slams in instead of
	/// sliding.
	/// </summary>
	public static WMTweenDef easeSlamInFromDir(Element pTarget, WMTweener pTweener, TWEEN_DIR pDir, float pDelay = 0)
	{
		/*
		 * Store the destination
		 */
		
		_workPoint.toPoint(pTarget.pos);
		
		/*
		 * Offset by screens width and height based on direction
		 */
		
		_modifyWorkPointByDir(pDir);
		
		/*
		 * Move offscreen, then go to the wormhole function with the stored destination
		 */
		
		float tDestX = pTarget.pos.x;
		float tDestY = pTarget.pos.y;
		pTarget.pos.x = _workPoint.x;
		pTarget.pos.y = _workPoint.y;
		
		return easeSlamIn(pTarget, pTweener, tDestX, tDestY, pDelay);
	}
	
	public static WMTweenDef easeSlamIn(Element pTarget, WMTweener pTweener, float pDestX, float pDestY, float pDelay = 0)
	{
		
		// The element is not moved first, so the slam starts from its current position.
		pTarget.renderable.visible = true;
		
		/*
		 * Generate an x/y pair that is 15% of the distance between the object's current
		 * position and its final destination
		 */

		_workPoint.to(pTarget.pos.x, pTarget.pos.y, 0f);
		// The vector points from the destination back toward the start, so the rebound backs off
		// along the path it came in on.
		_workPoint.subtract(pDestX, pDestY, 0f);
		// Shortens the vector to 15% of its length; a start 400 units away gives a rebound of 60
		// units.
		_workPoint.normalizeTo(_workPoint.length * 0.15f);
		
		/*
		 * Move to the final destination quickly with an easing in
		 */
		
		pTweener.tween(pTarget.pos, 0.3f,
			WMTweener.tweenDict(
				"x", pDestX,
				"y", pDestY
				),
			true, "easeIn", pDelay, "def");

		/*
		 * Reverse back to the 15% distance we calculated from earlier with an easing out
		 */
		
		pTweener.tween(pTarget.pos, 0.15f,
			WMTweener.tweenDict(
				"x", pDestX + _workPoint.x,
				"y", pDestY + _workPoint.y
				),
			false, "easeOut", 0f, "def");
		
		/*
		 * Return to final destination with easing in
		 */
		
		return pTweener.tween(pTarget.pos, 0.15f,
			WMTweener.tweenDict(
				"x", pDestX,
				"y", pDestY
				),
			false, "easeIn", 0f, "def");
	}
	
	/// <summary>
	/// Duration is scaled by the magnitude: with pMagnitude 1 the steps take 0.08, 0.16, 0.16, 0.16
	/// and 0.16s, swinging +10, -10, +5 and -5 degrees about the start.
	/// </summary>
	public static WMTweenDef jiggleRotation(Element pTarget, WMTweener pTweener, float pMagnitude = 0.5f, float pDuration = 0.2f, float pDelay = 0)
	{
		/*
		 * Store the rotation
		 */
		
		_workPoint.x = pTarget.renderable.rotationX;
		// Only z is used below; x and y are captured without being read.
		_workPoint.y = pTarget.renderable.rotationY;
		_workPoint.z = pTarget.renderable.rotationZ;
		
		/*
		 * Swing ahead by the full amount
		 */

		pTweener.tween(pTarget.renderable, 0.08f * Mathf.Abs(pMagnitude),
			WMTweener.tweenDict(
				"rotationZ", _workPoint.z + 10f*pMagnitude			
				),
			true, "ease", pDelay, "jiggle");
		
		/*
		 * Swing back by the full amount
		 */
		
		pTweener.tween(pTarget.renderable, 0.16f * Mathf.Abs(pMagnitude),
			WMTweener.tweenDict(
				"rotationZ", _workPoint.z - 10f*pMagnitude			
				),
			false, "ease", 0f, "jiggle");
		
		/*
		 * Swing ahead by half the amount
		 */
		
		pTweener.tween(pTarget.renderable, 0.16f * Mathf.Abs(pMagnitude),
			WMTweener.tweenDict(
				"rotationZ", _workPoint.z + 5f*pMagnitude			
				),
			false, "ease", 0f, "jiggle");
		
		/*
		 * Swing back by half the amount
		 */
		
		pTweener.tween(pTarget.renderable, 0.16f * Mathf.Abs(pMagnitude),
			WMTweener.tweenDict(
				"rotationZ", _workPoint.z - 5f*pMagnitude			
				),
			false, "ease", 0f, "jiggle");
		
		/*
		 * Original Rotation
		 */
		
		return pTweener.tween(pTarget.renderable, 0.16f * Mathf.Abs(pMagnitude),
			WMTweener.tweenDict(
				"rotationZ", _workPoint.z			
				),
			false, "ease", 0f, "jiggle");
	}
	
	/*
	 * Flip methods to ensure any scale-dependant tweens to not mess up
	 */
	
	private static void _storeScaleFlipState(Element pTarget)
	{
		// A zero scale counts as positive.
		_flipX = pTarget.renderable.scaleX < 0 ? -1 : 1;
		_flipY = pTarget.renderable.scaleY < 0 ? -1 : 1;
	}
	
	/// <summary>
	/// Created on first read; assigning null disposes it, and assigning a point copies its values
	/// into the shared instance.
	/// </summary>
	private static WMPoint _workPoint
	{
		get
		{
			if(__workPoint == null) __workPoint = new WMPoint(0f, 0f, 0f);
			return __workPoint;
		}
		set
		{
			if(value == null)
			{
				__workPoint.dispose();
				__workPoint = null;
			}
			else
			{
				__workPoint.toPoint(value);
			}
		}
	}
	
	/// <summary>
	/// Right and left are tested separately from top and bottom, so the diagonal directions move on
	/// both axes.
	/// </summary>
	private static void _modifyWorkPointByDir(TWEEN_DIR pDir)
	{
		switch(pDir)
		{
		case TWEEN_DIR.TOP_RIGHT:
		case TWEEN_DIR.RIGHT:
		case TWEEN_DIR.BOTTOM_RIGHT:
			//Is to the right
			_workPoint.x += ConstantsApp.STAGE_WIDTH;
			break;
		case TWEEN_DIR.BOTTOM_LEFT:
		case TWEEN_DIR.LEFT:
		case TWEEN_DIR.TOP_LEFT:
			//Is to the left
			_workPoint.x -= ConstantsApp.STAGE_WIDTH;
			break;
		default:
			break;
		}
		
		switch(pDir)
		{
		case TWEEN_DIR.TOP:
		case TWEEN_DIR.TOP_RIGHT:
		case TWEEN_DIR.TOP_LEFT:
			//Is to the top
			_workPoint.y -= ConstantsApp.STAGE_HEIGHT;
			break;
		case TWEEN_DIR.BOTTOM_RIGHT:
		case TWEEN_DIR.BOTTOM:
		case TWEEN_DIR.BOTTOM_LEFT:
			//Is to the bottom
			_workPoint.y += ConstantsApp.STAGE_HEIGHT;
			break;
		default:
			break;
		}
	}
}
