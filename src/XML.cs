/*
 * Serializable records of a creation's id and name, and an array of them.
 */
using System;
using System.Xml.Serialization;

[System.Serializable]
public class Creation
{
    public string cid;
    public string name;
}

[System.Serializable]
public class Creations
{
    public Creation[] creations;
}
