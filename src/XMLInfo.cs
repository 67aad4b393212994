/// <summary>
/// Metadata of a creation; SetCID assigns a fresh random seven-character cid.
/// </summary>
public class XMLInfo
{
    public string name;
    public string cid;
    public int place;
    public int dominoCount;
    public bool isShared;

    public void SetCID ()
    {
        cid = Utility.CID();
    }
}
