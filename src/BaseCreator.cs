/*
 * Base for the drawing tools: DominoManager calls Begin on press, Move while held, End on release.
 */
using UnityEngine;

public class BaseCreator
{
    public virtual void Begin()
    {
        
    }

    public virtual void Move()
    {
        
    }

    public virtual void End()
    {
        
    }

    
}
