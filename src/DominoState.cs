/*
 * Snapshot of one domino's position, rotation and colour, written by SaveState.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

public class DominoState
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public int color;
}
