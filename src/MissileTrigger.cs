/// <summary>
/// A trigger that fires the base event and then marks parent for deletion; _dispose clears parent
/// before the base class clears the car array.
/// </summary>
public class MissileTrigger : ScriptTrigger
{
	public Element parent;
	
    protected override void _triggerEvent()
    {
        base._triggerEvent();
        //set parent to be deleted
        parent.doDelete = true;
    }
    protected override void _dispose()
    {
        this.parent = null;
        base._dispose();
    }
}
