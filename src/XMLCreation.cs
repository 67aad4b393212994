/*
 * Serialized shape of one creation file: its info plus every saved domino's state.
 */
using System.Collections.Generic;

public class XMLCreation
{
    public XMLInfo info;
    public List<DominoState> dominoes;
}
