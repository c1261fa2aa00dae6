/*
 * Lays out a tray with a "CUPS" title, a "<" back button at the left and three wide buttons
 * labelled 50, 100 and 150 in one row at y -3. Each button is wired to its own click handler.
 * Opening and closing bounce the whole tray in and out, and the tween completions call
 * _onOpenComplete and _onCloseComplete, which move the screen between states.
 */
using System.Collections.Generic;

/// <summary>
/// Cup picker with three size buttons and a back button; no click handler does
/// anything yet.
/// </summary>
public class ScreenSelectCup : ScreenBase
{
	private Element		m_tray;

	private ButtonBase	m_50Button;
	private ButtonBase	m_100Button;
	private ButtonBase	m_150Button;

	private ButtonBase	m_backButton;

	public ScreenSelectCup(Dictionary<string , object> pDict) : base(pDict)
	{}

	protected override void _buildScreen(Dictionary<string , object> pDict)
	{
		// The tray is the only element added to the screen directly. Every other element is its
		// child, so the bounce tweens on m_tray move the whole layout together.
		m_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues(
								"id" , "tray"
								)));

		m_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
										"asset" , "Prefabs/UI/fonts/SpaceCowboyText",
										"text" , "CUPS",
										"scale" , 1.5f,
										"y" , -5f
										)));

		// left
		m_backButton = m_tray.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
											"asset" , "Prefabs/UI/misc/UISquare",
											"x" , -5f,
											"y" , -5f,
											"z" , -1f
											)))as ButtonBase;

		m_backButton.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
										"asset" , "Prefabs/UI/fonts/SpaceCowboyText",
										"text" , "<",
										"z" , -1f
										)));

		// 50
		m_50Button = m_tray.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
											"asset" , "Prefabs/UI/misc/UIWide",
											"x" , -3f,
											"y" , -3f,
											"z" , -1f,
											"parentElement" , m_tray
											)))as ButtonBase;

		m_50Button.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
										"asset" , "Prefabs/UI/fonts/SpaceCowboyText",
										"text" , "50"
										)));

		// 100
		m_100Button = m_tray.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
											"asset" , "Prefabs/UI/misc/UIWide",
											"y" , -3f,
											"z" , -1f,
											"parentElement" , m_tray
											)))as ButtonBase;
		
		// Unlike its neighbours at x -3 and x 3, this button passes no x key, so it sits between
		// them.
		m_100Button.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
										"asset" , "Prefabs/UI/fonts/SpaceCowboyText",
										"text" , "100"
										)));

		// 150
		m_150Button = m_tray.addElement(new ButtonBase(_tween , WMUtils.dictionaryFromStringsandValues(
											"asset" , "Prefabs/UI/misc/UIWide",
											"x" , 3f,
											"y" , -3f,
											"z" , -1f,
											"parentElement" , m_tray
											)))as ButtonBase;
		
		m_150Button.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(
										"asset" , "Prefabs/UI/fonts/SpaceCowboyText",
										"text" , "150"
										)));

		// event listeners
		m_50Button.dispatcher.addEventListener(ButtonBase.CLICK , _onButton50Click);
		m_100Button.dispatcher.addEventListener(ButtonBase.CLICK , _onButton100Click);
		m_150Button.dispatcher.addEventListener(ButtonBase.CLICK , _onButton150Click);

		// The back button is wired like the size buttons, and its handler is just as empty, so
		// pressing it does not leave the screen.
		m_backButton.dispatcher.addEventListener(ButtonBase.CLICK , _onButtonBackClick);
	}

	/// <summary>
	/// This screen subscribes to no input event, so dispose only drops the references before
	/// base.dispose.
	/// </summary>
	public override void dispose()
	{
		m_tray = null;
		m_backButton = null;

		m_50Button = null;
		m_100Button = null;
		m_150Button = null;

		base.dispose();
	}

	protected override void _addEventListeners()
	{
		base._addEventListeners();
	}
	
	protected override void _removeEventListeners()
	{
		base._removeEventListeners();
	}
	
	protected override void _openScreen()
	{
		// The tray bounces in, and the OPEN state that the click handlers test for begins only
		// when this tween completes.
		WMTweenUtils.easeBounceIn(m_tray , _tween , true , 0).onComplete(_onOpenComplete);
	}

	protected override void _closeScreen()
	{
		// Closing runs the matching bounce out and hands completion to _onCloseComplete the same
		// way.
		WMTweenUtils.easeBounceOut(m_tray , _tween , false , 0).onComplete(_onCloseComplete);
	}

	/// <summary>
	/// Each size handler only checks for the OPEN state and then does nothing in any state.
	/// </summary>
	protected void _onButton50Click(WMEvent pEvent)
	{
		switch(_state)
		{
			case SCREEN_STATE.OPEN: break;
		}
	}

	protected void _onButton100Click(WMEvent pEvent)
	{
		switch(_state)
		{
			case SCREEN_STATE.OPEN: break;
		}
	}

	protected void _onButton150Click(WMEvent pEvent)
	{
		switch(_state)
		{
			case SCREEN_STATE.OPEN: break;
		}
	}

	protected void _onButtonBackClick(WMEvent pEvent)
	{
		switch(_state)
		{
			case SCREEN_STATE.OPEN: break;
		}
	}
}
