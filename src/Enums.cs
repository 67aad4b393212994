/*
 * Tool ids; DominoManager handles Select and Topple itself, and Semicircle2 gets no creator.
 */
using UnityEngine;

public class Enums
{
    public enum Tools
    {
        Select = 0, 
        Topple = 1, 
        Single = 2,
        Freehand = 3,
        Line = 4,
        Semicircle = 5,
        Semicircle2 = 6,
        Circle = 7
    }
}
