/// <summary>
/// A dispose hook that does nothing and returns false for every element.
/// </summary>
public class CustomDisposeDontDispose : CustomGameElementDispose
{
    public CustomDisposeDontDispose()
    {
        
    }

    public override bool disposeFunction(GameElement pSource)
    {
        return false;
    }
}
