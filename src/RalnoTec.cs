/*
 * Lazily created singleton that builds and owns the shared input, event dispatch, weighting, asset
 * and sound subsystems and exposes them through read-only properties. Its update passes the frame
 * time to input, sound and assets in that order, and never ticks the weight or dispatcher objects.
 * Logging and the _onSet hook both go out as events through the one dispatcher, with the log text
 * under the key "log".
 */
using UnityEngine;

public class RalnoTec : WMData
{
    private static RalnoTec _instance;
    public static RalnoTec instance
    { get { if (_instance == null) _instance = new RalnoTec();  return _instance; } }

    private WMWeight _weight;
    public WMWeight weight { get { return _weight; } }

    private WMInput _input;
    public WMInput input { get { return _input; } }
	
    private WMEventDispatcher _dispatcher;
    public WMEventDispatcher dispatcher { get { return _dispatcher; } }
	
	private WMAssetManager _assets;
	public WMAssetManager assets{ get {return _assets;}}

    private WMSound _sound;
    public WMSound sound { get { return _sound; } }
// ================================================================================================
	
    public RalnoTec()
    {
        _input = new WMInput();
		_dispatcher = new WMEventDispatcher();
		_weight = new WMWeight();
		_assets = new WMAssetManager();

        _sound = new WMSound();
    }

    public void log(string pString)
    {
        _dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_log", new object[] {"log", pString }));
    }

    public void update(float dt)
    {
        _input.update(dt);
        _sound.update(dt);
		_assets.update(dt);
    }

    override protected void _onSet(string pId)
    {
        // The changed id travels under the key "value".
        _dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("EVENT_UPDATE_DISPLAY", new object[] { "value", pId }));
    }
}
