/*
 * Linear search that reports whether any array element equals the sought string by value.
 */
using UnityEngine;

public class MiscUtil
{
    static public bool FindStringInArray(string sought, string[] strings)
    {
        foreach (string s in strings)
        {
            if (s == sought)
            {
                return true;
            }
        }
        return false;
    }
}
