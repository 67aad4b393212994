using UnityEngine;
using System.Security.Cryptography;

public class Utility
{
    //Generate a random string of lowercase letters and digits
    public static string CID()
    {
        // Seven characters from 36 give 36^7, about 7.8e10, possible creation ids.
        string result = "";
        string c = "abcdefghijklmnopqrstuvwxyz0123456789";
        for (int i = 0; i < 7; i++)
        {
            // GetInt32 draws from a cryptographic source, and its upper bound is exclusive, so
            // every index falls in 0 to 35.
            int index = RandomNumberGenerator.GetInt32(c.Length);
            result += c.Substring(index, 1);
        }
        return result;
    }

    //Generate a random string of lowercase letters and digits
    public static string UID()
    {
        // Twelve characters give 36^12, about 4.7e18, possible user ids.
        string result = "";
        string c = "abcdefghijklmnopqrstuvwxyz0123456789";
        for (int i = 0; i < 12; i++)
        {
            int index = RandomNumberGenerator.GetInt32(c.Length);
            result += c.Substring(index, 1);
        }
        return result;
    }
}
