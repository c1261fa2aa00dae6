/*
 * Drives a tk2d sprite animation in one of two modes. If the sprite has a clip named "main", named
 * frame ranges of it are registered as AnimationDef entries and update steps through frames itself
 * at each def's fps. Otherwise animate plays the tk2d clip of that name. Both modes report
 * completion through _onAnimationComplete.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedElement : Element
{
	public tk2dAnimatedSprite _anim;
	protected string _currentAnimName = string.Empty;
	protected AnimationDef _currentAnimation;
	protected int _renderQueue = -1;
	protected Dictionary<string, AnimationDef> _animations;
	protected float _lastFrame = -1;
	protected bool _animationStopped = true;
	protected bool _mainAnimation;

	// Animation vars
	protected float _currentFrame;
	protected int _currentLoop;
	protected bool _flagLoop;
	protected float _duration;
	protected float _frames;
	protected float _fps;

	public AnimatedElement(Dictionary<string, object> pDict) : base(pDict)
	{
		_anim = _root.GetComponent<tk2dAnimatedSprite>();

		if(_anim.GetClipIdByName("main") >= 0)
		{
			_mainAnimation = true;
			_anim.Play("main");
			_anim.Stop();
		}

		_animations = new Dictionary<string, AnimationDef>();
		// This virtual runs from the base constructor chain, so subclass overrides execute before
		// the subclass constructor body sets its own fields.
		_buildAnimations();
		_anim.animationCompleteDelegate = _animControllerComplete;

		if(_initialAnimation() != string.Empty)
		{
			animate(_initialAnimation());
		}
	}

	protected virtual string _initialAnimation()
	{
		return "idle";
	}

	protected virtual void _buildAnimations()
	{

	}

	public AnimatedElement addAnimationDef(string pName, int pFrameStart, int pFrameEnd, float pFps = 12, int pLoops = 0)
	{
		// Frames are given 1-based and stored 0-based, so frames 1 to 8 become 0 to 7. A duplicate
		// name makes Dictionary.Add throw.
		_animations.Add(pName, new AnimationDef(pName, pFrameStart-1, pFrameEnd-1, pFps, pLoops));
		return this;
	}	

	public override void update(float dt)
	{
		base.update(dt);

		if(_mainAnimation)
		{
			if(_currentAnimName != string.Empty)
			{
				if(_currentLoop > 0 || _flagLoop)
				{
					if(!_animationStopped)
					{
						// Frames advance by fps times elapsed seconds: 12 fps at dt 0.05 adds 0.6.
						// SetFrame below fires only when the integer part changes.
						_currentFrame += _fps*dt;

						if(Mathf.Floor(_currentFrame) > _currentAnimation.frameEnd)
						{
							// Each pass beyond frameEnd uses up one loop, so with loops 2 the
							// range plays twice and stops. A loop count below 1 sets _flagLoop and
							// repeats forever.
							_currentLoop--;
							if(_currentLoop < 1 && !_flagLoop)
							{
								_animationStopped = true;
								_onAnimationComplete();
							}
							else
							{
								_currentFrame = _currentAnimation.frameStart;
							}
						}
					}
				}
			}

			if(!_animationStopped && Mathf.Floor(_currentFrame) != _lastFrame)
			{
				_lastFrame = Mathf.Floor(_currentFrame);
				_anim.SetFrame((int)_lastFrame);
			}
		}
	}

	/// <summary>
	/// For pLoops or pFps, -1 means the def's value. An unknown name clears the current name, so
	/// the next call is never skipped as a repeat.
	/// </summary>
	public virtual void animate(string pAnim, bool pForce = false, int pLoops = -1, float pFps = -1)
	{
		if(pAnim == _currentAnimName && !pForce)
		{
			return;
		}
	
		_currentAnimName = pAnim;

		if(!_mainAnimation)
		{
			_anim.Play(pAnim);
		}
		else
		{
			if(_animations.ContainsKey(pAnim))
			{
				_currentAnimation = _animations[pAnim];
				_currentAnimName = pAnim;
				_currentFrame = _currentAnimation.frameStart;

				if(pLoops == -1)
				{
					_currentLoop = _currentAnimation.loops;
				}
				else
				{
					_currentLoop = pLoops;
				}
				_flagLoop = _currentLoop < 1;

				if(pFps == -1)
				{
					_fps = _currentAnimation.fps;
				}
				else
				{
					_fps = pFps;
				}
				_animationStopped = false;
				_anim.SetFrame((int)_currentFrame);
			}
			else
			{
				_animationStopped = true;
				_currentAnimName = string.Empty;
				Debug.Log("Missing animation named '"+pAnim+"'");
			}
		}
	}

	protected virtual void _onAnimationComplete()
	{

	}

	protected virtual void _animControllerComplete(tk2dAnimatedSprite pSprite, int pClipId)
	{
		_onAnimationComplete();
	}
}
