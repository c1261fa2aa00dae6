/// <summary>
/// Immutable description of one named frame range: 0-based start and end frames, playback fps, and
/// a loop count in which values below 1 mean endless looping.
/// </summary>
public class AnimationDef
{
	private string _name;
	private int _frameStart;
	private int _frameEnd;
	private float _fps;
	private int _loops;

	public AnimationDef(string pName, int pFrameStart, int pFrameEnd, float pFps, int pLoops)
	{
		_name = pName;
		_frameStart = pFrameStart;
		_frameEnd = pFrameEnd;
		_fps = pFps;
		_loops = pLoops;
	}

	public string name
	{
		get{ return _name; }
	}

	public int frameStart
	{
		get{ return _frameStart; }
	}

	public int frameEnd
	{
		get{ return _frameEnd; }
	}

	public float fps
	{
		get{ return _fps; }
	}

	public int loops
	{
		get{ return _loops; }
	}
}
