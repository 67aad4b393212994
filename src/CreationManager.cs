/*
 * Static holder for the current creation's XMLInfo. SaveInfo builds a fresh one from the given
 * name, the current place and the share flag, then calls SetCID. LoadInfo swaps in an existing
 * one. GetName shows "New creation" until either has run.
 */
using UnityEngine;

public class CreationManager
{
    public static XMLInfo info;
    public static bool isOnline;
    

    public static void SaveInfo(string name, bool isShared)
    {
        info = new XMLInfo();
        info.name = name;
        info.place = DominoManager.place;
        info.isShared = isShared;
        info.SetCID();
    }

    public static void LoadInfo(XMLInfo x)
    {
        info = x;
    }

    public static string GetName()
    {
        if(info == null)
        {
            return "New creation";
        }
        return info.name;
    }
}
