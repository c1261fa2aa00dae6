/*
 * The base dispose hook: subclasses override disposeFunction, and this default does nothing and
 * returns true.
 */
using UnityEngine;

public class CustomGameElementDispose : MonoBehaviour
{
    public CustomGameElementDispose()
    {
        
    }

    public virtual bool disposeFunction(GameElement pSource)
    {
        return true;
    }
}
