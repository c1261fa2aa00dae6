/// <summary>
/// Lazily created store of the player's saved values (progress, locks, preferences, tutorial flags).
/// </summary>
public class DataCloud : WMData
{
    private static DataCloud _instance;
    public static DataCloud instance
    { get { if (_instance == null) _instance = new DataCloud();  return _instance; } }

    /// <summary>
    /// Every stored value change is relayed as an unlock-update event carrying the changed key.
    /// </summary>
    override protected void _onSet(string pId)
    {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("EVENT_UPDATE_UNLOCK", new object[] { "value", pId }));
    }
}
