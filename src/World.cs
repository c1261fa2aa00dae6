/// <summary>
/// Owns an ElementManager and updates it each frame unless the game is paused. The tweener is
/// static and created on first read, so every World shares one. The constructor attaches listeners
/// and then announces event_world_loaded.
/// </summary>
public class World {
	public static WMTweener tween {
		get {
			if (__tweener == null) {
				__tweener = new WMTweener();
			}
			return __tweener;
		}
	}
	private static WMTweener __tweener;

	protected ElementManager	_elementManager;

	protected bool				_flagCameraTweening;
	protected bool				_flagDoLastUpdate;

	public World() {
		_elementManager = new ElementManager("World");

		// A subclass override of this runs before that subclass's constructor body.
		_addEventListeners();
		RalnoTec.instance.dispatcher.dispatchEvent(
			WMEvent.EventWithKeysAndObjects("event_world_loaded"));
	}

	public virtual void dispose() {
		// Goes through the property, so a world whose tweener was never read still gets one to stop.
		tween.stopAllTweens ();
		_elementManager.dispose();
		_elementManager = null;

		_removeEventListeners();
	}

	public virtual void update(float dt) {
		// When paused, no element updates at all.
		if (Main.isPaused) {
			return;
		}
		_elementManager.update(dt);
	}

	protected virtual void _addEventListeners() {
	}

	protected virtual void _removeEventListeners() {
	}

	/// <summary>
	/// The params signature lets this serve as a tween completion callback.
	/// </summary>
	protected void _cameraTweenComplete(params object[] pParams) {
		_flagCameraTweening	= false;
		_flagDoLastUpdate = true;
	}
}
