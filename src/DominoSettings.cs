/*
 * Holds a domino count and an upgrade product id read from JSON by JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class DominoSettings
{
    public int dominoCount;
    public int upgradeProduct;

    public static DominoSettings CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<DominoSettings>(jsonString);
    }
}
