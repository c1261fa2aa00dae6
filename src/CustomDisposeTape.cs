/// <summary>
/// Dispatches one event_emit_particle event that asks for 5 "tape" particles at the element's
/// position, then returns true.
/// </summary>
public class CustomDisposeTape : CustomGameElementDispose
{
    public CustomDisposeTape()
    {
        
    }

    public override bool disposeFunction(GameElement pSource)
    {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_emit_particle", "id", "tape", "pos", pSource.pos, "count", 5));

        return true;
    }
}
