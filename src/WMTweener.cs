using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs tweens grouped per target; each target holds named threads, and each thread plays its
/// queued tweens one after another.
/// </summary>
public class WMTweener
{
	
	/*
	 * An array of what keeps track of tweens by their targets
	 */
	
	private List<WMTweenTracker> _targets;
	
	//Timer
	private WMData _nullTarget;
	/// <summary>
	/// Counter that gives every timer its own thread name, so timers never replace one another.
	/// </summary>
	private int _nullInc;
	
	public WMTweener()
	{
		_targets = new List<WMTweenTracker>();
		
		//Timer
		_nullTarget = new WMData();
		_nullInc = 0;
	}
	
	/*
	 * A convenient static method for generating object dictionaries on the fly.
	 * 
	 * USE for tween init and dest objects 
	 */
	
	public static Dictionary<string, float> tweenDict(params object[] pArgs)
	{
		/*
		 * Create the dictionary
		 */
		
		Dictionary<string, float> arr = new Dictionary<string, float>();
		
		/*
		 * Iterate the length of the params
		 */
		
		for(int i = 0; i < pArgs.Length - 1; i+=2)
		{
			/*
			 * Add to the dictionary by matching pairs of the params
			 */
			
			arr.Add(System.Convert.ToString(pArgs[i]), //Takes the even-index parameters as a string and uses it as a key 
				System.Convert.ToSingle(pArgs[i+1])    //Takes the odd-index parameters as a number and uses it as a float value
			);
		}
		
		return arr;
	}
	
	/*
	 * Generic dispose call
	 */
	
	public void dispose()
	{
		foreach(WMTweenTracker track in _targets)
		{
			track.dispose();
		}
		
		_targets = null;
	}
	
	/*
	 * Update processing
	 */
	
	public void update(float dt)
	{		
		/*
		 * Backwards length loop so we can remove completed items
		 */
		
		int i = _targets.Count;
		// Counts down so RemoveAt does not shift entries that have not yet been visited. A handler
		// that stops all tweens empties the list, and the loop ends there.
		while(--i > -1 && i < _targets.Count)
		{
			/*
			 * Update the target
			 */
			
			_targets[i].update(dt);
			
			/*
			 * Remove when complete
			 */
			
			if(i < _targets.Count && _targets[i].isComplete)
			{
				// Finished trackers are disposed before removal so their threads and tweens are
				// released.
				_targets[i].dispose();
				_targets.RemoveAt(i);
			}
		} 
	}
	
	/*
	 * Tween methods create and store new tween objects.
	 */
	
	public WMTweenDef tween(WMData pTarget, float pDur, 
		Dictionary<string, float>	pDest, 
		bool 		pOverWrite 	= true, 
		string 		pEase 		= "", 
		float 		pDelay 		= 0,
		string pThread = "def")
	{
		// The definition is created before the target lookup, so the caller always gets it back,
		// whether it is queued or overwrites.
		var def = new WMTweenDef(pTarget, pDur, pDest, pEase, pDelay);
		
		/*
		 * Iterate all existing tweens to see if this target already exists
		 */
		
		foreach (WMTweenTracker track in _targets)
		{
			// Matches on reference equality, so two WMData instances with the same values get
			// separate trackers.
			if(track.target == pTarget)
			{
				/*
				 * Exists! Clear other tweens (if specified), add tween to specific thread.
				 */
				
				if(pOverWrite) track.clearTweens(pThread);
				track.addTween(def, pThread);
				return def;
			}
			
		}
		
		/*
		 * Doesn't exist; add a new target tracker, with added tween
		 */
		
		var target = new WMTweenTracker(pTarget);
		_targets.Add(target);
		target.addTween(def, pThread);
		
		target = null;
		
		return def;
	}

	public WMTweenDef timer(float pDuration, float pDelay = 0)
	{
		// Tweens an empty dictionary on a shared dummy target, so only delay, duration and
		// onComplete have any effect.
		return tween(_nullTarget, pDuration, tweenDict(), false, string.Empty, pDelay, "tim" + _nullInc++);
	}
	

	
	/*
	 * Stop contoller
	 */
	
	public void stop(WMData pTarget, string pThread = "def")
	{
		// Only the first tracker for the target is cleared, because tween() never creates a second
		// one for the same target.
		int i = _targets.Count;
		while(--i > -1)
		{
			if(_targets[i].target == pTarget)
			{
				_targets[i].clearTweens(pThread);
				return;
			}
		} 
	}
	
	public void stopAllTweens()
	{
		while(_targets.Count > 0)
		{
			_targets[_targets.Count-1].dispose();
			_targets.RemoveAt(_targets.Count-1);
		}
	}
}

/*
 * The tracker class to keep track of same-target tweens.
 */

class WMTweenTracker
{
	
	/*
	 * Data object to be tweened
	 */
	
	private WMData _target;

	/*
	 * An array of threads which contain the tween for those threads as an array
	 * 
	 * _tweens['thread'][0...n]
	 */
	
	private Dictionary<string, List<WMTweenDef>> _tweens;
	
	/*
	 * Thread counter to determine when all threads are done
	 */
	
	private int _threadCount;
	
	/*
	 * Tells the WMTweener when the target if finished 
	 */
	
	private bool _isComplete;
	
	public WMTweenTracker(WMData pTarget)
	{
		_target 		= pTarget;
		_tweens 		= new Dictionary<string, List<WMTweenDef>>();
		_threadCount	= 0;
		_isComplete 	= false;
	}
	
	/// <summary>
	/// Scratch lists of this tracker; they are emptied before each method returns, so a handler
	/// that changes another target's tweens does not touch them.
	/// </summary>
	private List<string> _tweenRemoval = new List<string>();
	private List<string> _tweenUpdate  = new List<string>();
	
	/*
	 * Generic dispose call
	 */
	
	public void dispose()
	{
		clearAllTweens();
		_target 	= null;
		_tweens 	= null;
	}
	
	/*
	 * Target update to handle tweens
	 */
	
	public void update(float dt)
	{	
		/*
		 * Use an array to wrap the updates so that we loop through threads
		 */
		 
		foreach(string thread in _tweens.Keys)
		{
			// Thread names are copied first because the thread dictionary can lose keys while the
			// loop runs.
			_tweenUpdate.Add(thread);	
		}
		
		/*
		 * For every thread...
		 */
		 
		while(_tweenUpdate.Count > 0)
		{
			/*
			 * Update it
			 */
			
			_updateThread(dt, _tweenUpdate[0]);
			// A handler that stopped all tweens has disposed this tracker and emptied the list.
			if(_tweens == null) return;
			_tweenUpdate.RemoveAt(0);
		}
		
		/*
		 * Remove all listed threads
		 */
		
		_runRemoval();
		
		/*
		 * If theres no threads, dispatch complete
		 */
		
		if(_threadCount < 1)
		{
			// Fires every frame while the tracker stays in the list; WMTweener removes it on the
			// same update.
			isComplete = true;
			_dispatchAllTweensComplete(_target); 
		}    
	}
	
	private void _updateThread(float dt, string pThread)
	{
		/*
		 * Confirms the thread has any tweens, then updates them
		 */

		// A handler may have stopped this thread earlier in the update.
		if(!_tweens.ContainsKey(pThread)) return;

		if(_tweens[pThread].Count < 1)
		{
			// Empty threads are only listed here; _runRemoval deletes them after the loop, so the
			// dictionary is never changed while being iterated.
			_tweenRemoval.Add(pThread);
		}
		else
		{
			_tweens[pThread][0].update(dt);
			// Its own handler may have stopped this thread, or all tweens.
			if(_tweens == null || !_tweens.ContainsKey(pThread)) return;
			if(_tweens[pThread][0].isComplete)
			{
				_tweens[pThread][0].dispose();
				_tweens[pThread].RemoveAt(0);
				// Recursion lets the next queued tween use the same dt, so chained steps start in
				// the same frame.
				_updateThread(dt, pThread);
			}
		}
	}
	
	/*
	 * Dispatches handling 
	 */
	
	private void _dispatchAllTweensComplete(WMData pTarget)
	{
		/*
		 * Lets listeners know that all tweens for this target are complete
		 */
		 
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_tweens_complete", new object[]{"target", _target}));
	}
	
	/*
	 * Accessors 
	 */
	
	public WMData target
	{
		get{ return _target; }
	}	
	
	public bool isComplete
	{
		get{ return _isComplete; }
		set{ _isComplete = value; }
	}

	/*
	 * Clears all tweens, including bundles
	 */
	
	private void clearAllTweens()
	{
		foreach(string thread in _tweens.Keys)
		{
			_tweenUpdate.Add(thread);	
		}
		
		while(_tweenUpdate.Count > 0)
		{
			clearTweens(_tweenUpdate[0]);
			_tweenUpdate.RemoveAt(0);
		}
	}
	
	/*
	 * Disposes tweens in thread and schedules for removal
	 */
	
	public void clearTweens(string pThread)
	{
		/*
		 * Check if they exist in this thread
		 */
		
		if(!_tweens.ContainsKey(pThread)) return;
		
		/*
		 * Clear and remove the array
		 */
		
		while(_tweens[pThread].Count > 0)
		{
			_tweens[pThread][0].dispose();
			_tweens[pThread].RemoveAt(0);
		}
		
		/*
		 * Schedule for removal
		 */
		
		_tweenRemoval.Add(pThread);
		// Removal runs at once, so a tween added right after a clear finds no thread and a new one
		// is created and counted.
		_runRemoval();
	}
	
	/*
	 * Run threads' removal
	 */
	
	private void _runRemoval()
	{
		while(_tweenRemoval.Count > 0)
		{
			/*
			 * Remove them and decrement
			 */
			
			// _threadCount tracks the keys in _tweens; both change only here and in addTween. A
			// thread listed twice (emptied, then cleared by a handler) is counted once.
			if(_tweens.Remove(_tweenRemoval[0])) _threadCount--;
			_tweenRemoval.RemoveAt(0);
		}
	}
	
	/*
	 * Add a new tween to the thread
	 */
	
	public void addTween(WMTweenDef pDef, string pThread)
	{				
		
		if(!_tweens.ContainsKey(pThread))
		{
			/*
			 * Increment thread count if the thread doesnt exist
			 */
			
			_threadCount++;
			// A tween added by a handler of the completion event keeps this tracker running.
			_isComplete = false;
			
			/*
			 * Create new array for thread
			 */
			
			_tweens[pThread] = new List<WMTweenDef>();
		}
		
		/*
		 * Add new tween
		 */
		
		_tweens[pThread].Add(pDef);
	}
}

/*
 * The definition class to manage tween calculations 
 */

public class WMTweenDef
{	
	/*
	 * Delegate for calling functions on completion
	 */
	
	public delegate void TweenCompleteDelegate(params object[] args);
	
	/*
	 * A static array to keep track of RAM-allocated object params
	 * 
	 * The origin dictionary opens a risk to leak because dictionary objects cannot
	 * be removed from RAM unless they are set to null. By using the static array,
	 * we can remove and manage which params are accepted based on the destination
	 * dictionary.
	 */
	
	private static List<string> _originRemoval;
	
	/*
	 * The origin values for the tween
	 */	
	
	private Dictionary<string, float>		_origin;
	
	/*
	 * The target and destination for the tween
	 */
	
	private WMData							_target;
	/// <summary>
	/// The destination keys decide which target values are read into _origin and then tweened.
	/// </summary>
	private Dictionary<string, float>		_dest;
	
	/*
	 * The easing method used to calculate values, and the completion handler
	 * if set as delegates for easy use with completion handlers 
	 */
	
	private WMTween.EaseDelegate			_easeFunction; 
	private TweenCompleteDelegate			_completionHandler;
	private object[]						_completionArgs;
	
	/*
	 * Various manage bools for when a tween should start and complete
	 */
	
	private bool							_started;
	private bool							_isComplete;
	
	/*
	 * Calculation and time properties for the tween
	 */
	
	private float							_duration;
	private float							_delay;
	private float							_progress;
	private float 							_diff;
	private float							_ratio;
	
	/*
	 * Constructor takes basic tween properties except for ease (which can be a string or nil)
	 */
	
	public WMTweenDef(
		WMData 	pTarget, 
		float 	pDur, 
		Dictionary<string, float> 	pDest, 
		string 	pEase, 
		float 	pDelay)
	{
		if(_originRemoval == null)  _originRemoval  = new List<string>();
		
		_target 			= pTarget;					//Target
		_duration 			= pDur;						//Dur
		_delay 				= pDelay;					//Delay
		_dest   			= pDest;					//Dest
		// An empty ease name falls back to linear easing.
		_easeFunction 		= PennerManager.getEaseMethod(pEase == string.Empty ? "linear" : pEase); //Ease method
		_isComplete			= false;					//Progress tracker
		_completionHandler	= null; 					//Clear completion handler
		_completionArgs		= null;						//Clear completion args
		_progress			= 0;						//Completion count
		_started			= false;					//Has the tween started (for courutine calculations)
		_origin 			= new Dictionary<string, float>();
	}
	

	/*
	 * End of line calls to completely remove the tween from RAM
	 */	

	public void dispose()
	{
		_origin = null;
		
		_target = null;
		
		_dest = null;
		
		_easeFunction = null;
		
		_completionHandler = null;

		_completionArgs = null;
	}
	
	/*
	 * Start defines constant properties of the tween
	 */
	
	private void _start()
	{
		_isComplete = false;
		_started = true;

		_clearOrigin();
		// Origin values are read on the first active frame, after any delay, so queued steps start
		// where the step before them ended.
		foreach(string key in _dest.Keys)
		{
			_origin.Add(key, _target.getFloat(key));
		}
	
	} 
	
	/*
	 * To reduce risk of leaking
	 */
	
	private void _clearOrigin()
	{
		foreach(string key in _origin.Keys)
		{
			_originRemoval.Add(key);	
		}
		
		while(_originRemoval.Count > 0)
		{
			_origin.Remove(_originRemoval[_originRemoval.Count-1]);
			_originRemoval.RemoveAt(_originRemoval.Count-1);
		}
	}
	
	/*
	 * Update handles progress value, along with delay and value calculations
	 */
	
	public void update(float dt)
	{
		/*
		 * Process potential delay property
		 */
		
		if(_delay > 0)
		{
			_delay -= dt;
			// Leftover dt after the delay ends is not carried into progress; the tween starts
			// counting on that frame.
			if(_delay > 0)
			{
				return;
			}
		}
		
		/*
		 * If theres no target, complete
		 */
		
		if(_target == null)
		{
			_isComplete = true;
			return;
		}
		
		/*
		 * Store constant properties if this has not started yet
		 */
		
		if(!_started) _start();
		
		/*
		 * Calculate progress
		 */
			
		_progress += dt;
			
		if(_progress > _duration)
		{
			_progress = _duration; //Clamp to duration
		}
			
		// Ratio is truncated to three decimals; 0.12345 of the duration gives 0.123. The ease uses
		// raw progress instead.
		_ratio = Mathf.Floor((_progress / _duration) * 1000) / 1000f;
		
		/*
		 * Complete and set destination, if progress has completed
		 */
		
		if(_progress >= _duration)
		{
			foreach(string key in _dest.Keys)
			{
				// The exact destination is written on completion, so easing rounding never leaves
				// a value short.
				_target.setFloat(key, _dest[key]);
			}
			
			// The handler runs before the tween is flagged complete and disposed.
			if(_completionHandler != null) _completionHandler(_completionArgs);
			
			_isComplete = true;
			
		}
		 else
		{
			/*
			 * Calculate the properties
			 */
			
			foreach(string key in _dest.Keys)
			{
				_diff = _dest[key] - _origin[key];
				_target.setFloat(key, _easeFunction(_origin[key], _diff, _progress, _duration));
			}
		}	
	}
	
	/*
	 * Accessors
	 */
	
	public bool isComplete
	{
		get{ return _isComplete; }
		set{ _isComplete = value; }
	}
	
	public float ratio
	{
		get{ return _ratio; }
	}
	
	
	/*
	 * You can adjust the following params after the initial creation of the tween
	 * to adjust the tween based on preference to organized code. Each function returns
	 * the tween so that these params can be chained together for 1-2 line code.
	 * 
	 * tweener.tween(_target, 1.3f, WMTweener.tweenDict("x", 10, "y", 0)).ease("easeIn").delay(1.0f).onComplete(func1, arg1, arg2);
	 */
	
	public WMTweenDef delay(float pDelay)
	{
		_delay = pDelay;
		return this;
	}
	
	public WMTweenDef ease(string pEase)
	{
		_easeFunction = PennerManager.getEaseMethod(pEase);
		return this;
	}
	
	public WMTweenDef onComplete(TweenCompleteDelegate pFunction, params object[] pArgs)
	{
		_completionHandler = pFunction;
		_completionArgs = pArgs;
		return this;		
	}

}
