using System.Collections.Generic;

/// <summary>
/// Asks whether to skip the tutorial race, laid out like the retry popup. Yes closes this popup and
/// the gameplay menu and leaves the race the way finishing it does.
/// </summary>
public class ScreenConfirmSkipTut : ScreenConfirmRetry
{
	protected override string _header { get { return "SkipTutorial"; } }

	protected override string _closeFlow { get { return "flow_close_confirm_skip_tut"; } }

	public ScreenConfirmSkipTut(Dictionary<string, object> pDict)
		: base(pDict)
	{
	}

	protected override void _onYes()
	{
		// Without flagTutorial this goes to the garage and clears the tutorial flag.
		_dispatchFlowEvent("flow_close_splash");
	}
}
