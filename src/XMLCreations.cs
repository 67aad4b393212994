/*
 * Serialized index of saved creations, one info entry per creation cid.
 */
using System.Collections.Generic;

public class XMLCreations
{
    public List<XMLInfo> creations;
}
