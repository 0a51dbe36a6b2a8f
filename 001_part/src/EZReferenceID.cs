using UnityEngine;
using System;

/// <summary>
/// Identifies a saved object by GUID plus a component index on it; an empty GUID means no target.
/// </summary>
public class EZReferenceID
{
    public Guid objGUID = Guid.Empty;
    public int componentIndex;

    public EZReferenceID()
    {

    }

    public EZReferenceID(string s)
    {
        Parse(s);
    }

    public EZReferenceID(Guid guid, int compIdx)
    {
        objGUID = guid;
        componentIndex = compIdx;
    }

    override public string ToString()
    {
        // Written as 32 hex digits, a tab and the index, the form Parse reads back.
        return (objGUID.ToString("N") + "\t" + componentIndex);
    }

    /// <summary>
    /// Expects parameter in the form [GUID Number] [TAB CHARACTER] [COMPONENT INDEX NUMBER]
    /// </summary>
    /// <param name="s"></param>
    public void Parse(string s)
    {
        string[] p = s.Split('\t');
        // A string with no tab leaves the fields unchanged; a bad GUID or number throws.
        if (p.Length < 2)
        {
            return;
        }
        objGUID = new Guid(p[0]);
        componentIndex = Int32.Parse(p[1]);
    }
}
