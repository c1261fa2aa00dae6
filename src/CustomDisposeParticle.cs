/// <summary>
/// For each index of ids, dispatches an event_emit_particle event with that id, the element's
/// position and the count at the same index, then returns true; counts must be at least as long as
/// ids.
/// </summary>
public class CustomDisposeParticle : CustomGameElementDispose
{
    public string[] ids;
    public int[] counts;

    public CustomDisposeParticle()
    {
        
    }

    public override bool disposeFunction(GameElement pSource)
    {
        for (int i = 0; i < ids.Length; i++)
        {
            RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_emit_particle", "id", ids[i], "pos", pSource.pos, "count", counts[i]));
        }

        return true;
    }
}
