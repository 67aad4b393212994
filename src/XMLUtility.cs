/*
 * Stores creations as XML under Application.persistentDataPath. Each creation gets a folder named
 * by its cid holding info.xml, creation.xml and thumbnail.png, and creations.xml indexes every
 * saved XMLInfo. SaveCreation writes one creation's folder and uploads it when shared, while
 * SaveCreations and DeleteCreation keep the index in step. Local loads read creation.xml from
 * disk, and online loads go through XMLHelper and return as text to LoadOnlineCreation. Both paths
 * end in DoCreation, which rebuilds the scene under the Dominoes object.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class XMLUtility
{
    public static void Serialize (object item, string path)
    {
        var serializer = new XmlSerializer(item.GetType());
        // FileMode.Create overwrites any existing file at the path.
        var stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, item);
        stream.Close();
    }

    static public T Deserialize<T>(string path) {
        var serializer = new XmlSerializer(typeof(T));
        T result;
        // FileMode.Open throws if the file does not exist.
        using (var stream = new FileStream(path, FileMode.Open))
        {
            result = (T)serializer.Deserialize(stream);
        }

        return result;
    }

    public static T DeserializeText<T>(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        TextReader reader = new StringReader(text);
        XmlReaderSettings settings = new XmlReaderSettings();
        // Downloaded text is parsed with DTDs rejected and no resolver, so parsing does not fetch
        // external resources.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        T result;
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            result = (T)serializer.Deserialize(xmlReader);
        }
        reader.Close();
        return result;
    }

    public static void SaveCreation ()
    {
        // Requires CreationManager.info with a cid already assigned, for example by
        // XMLInfo.SetCID.
        string cid = CreationManager.info.cid;

        Directory.CreateDirectory(Application.persistentDataPath + "/" + cid);
        Serialize(CreationManager.info, Application.persistentDataPath + "/" + cid + "/info.xml");

        XMLCreation xmlCreation = new XMLCreation();
        xmlCreation.info = CreationManager.info;

        //Get Dominoes
        List<DominoState> states = new List<DominoState>();
        Transform dominoFolder = GameObject.Find("Dominoes").transform;
        for (int i = 0; i < dominoFolder.childCount; i++)
        {
            Transform pTransform = dominoFolder.GetChild(i);
            // Inactive dominoes are left out of the saved file.
            if (pTransform.gameObject.activeInHierarchy)
            {   
                DominoScript domino = pTransform.GetComponent<DominoScript>();
                states.Add(domino.GetState());
            }
        }
        xmlCreation.dominoes = states;

        Serialize(xmlCreation, Application.persistentDataPath + "/" + cid + "/creation.xml");

        //Capture the image
        string imagePath = Application.persistentDataPath + "/" + cid + "/thumbnail.png";
        DominoManager.dm.CaptureThumbnail(imagePath);

        //Upload if shared
        if (CreationManager.info.isShared)
        {
            XMLHelper helper = GameObject.Find("XML Loader").GetComponent<XMLHelper>();
            helper.UploadCreation(cid);
        }
    }

    public static void SaveCreations ()
    {
        XMLCreations xmlCreations;
        if (File.Exists(Application.persistentDataPath + "/creations.xml"))
        {
            //Check if exists
            xmlCreations = Deserialize<XMLCreations>(Application.persistentDataPath + "/creations.xml");
            // Matches by cid: an existing entry is replaced in place, keeping list order, and a
            // new one is appended.
            int i = HasCreation(xmlCreations, CreationManager.info);
            if (i != -1)
            {
                xmlCreations.creations[i] = CreationManager.info;
            }
            else 
            {
                xmlCreations.creations.Add(CreationManager.info);
            }
        }
        else
        {
            // The first save creates the index with a single entry.
            xmlCreations = new XMLCreations();
            xmlCreations.creations = new List<XMLInfo>();
            xmlCreations.creations.Add(CreationManager.info);
        }
        Serialize(xmlCreations, Application.persistentDataPath + "/creations.xml");
    }

    public static void DeleteCreation (string cid)
    {
        // Without creations.xml nothing is removed, the creation's folder included.
        if (File.Exists(Application.persistentDataPath + "/creations.xml"))
        {
            XMLCreations xmlCreations = Deserialize<XMLCreations>(Application.persistentDataPath + "/creations.xml");
            XMLInfo xmlInfo = FindCreation(xmlCreations, cid);
            if (xmlInfo != null)
            {
                xmlCreations.creations.Remove(xmlInfo);
            }
            Serialize(xmlCreations, Application.persistentDataPath + "/creations.xml");

            //Delete All creation files
            string path = Application.persistentDataPath + "/" + cid;
            if (Directory.Exists(path))
            {
                // Directory.Delete without recursion needs an empty folder, so the files go first;
                // a subfolder would make it throw.
                foreach (string file in Directory.GetFiles(path))
                {
                    File.Delete(file);
                }
                Directory.Delete(Application.persistentDataPath + "/" + cid);
            }
        }
    }

    public static void LoadCreation(string cid)
    {
        XMLCreation xmlCreation = Deserialize<XMLCreation>(Application.persistentDataPath + "/" + cid + "/creation.xml");
        // isOnline is set before DoCreation, so the flag is already in place while the scene is
        // built.
        CreationManager.isOnline = false;
        DoCreation(xmlCreation);
    }

    public static void LoadOnlineCreation (string xml)
    {
        XMLCreation xmlCreation = DeserializeText<XMLCreation>(xml);
        CreationManager.isOnline = true;
        DoCreation(xmlCreation);
    }

    public static void GetOnlineCreation(string cid)
    {
        XMLHelper helper = GameObject.Find("XML Loader").GetComponent<XMLHelper>();
        helper.LoadXML(cid);
    }

    public static void DoCreation (XMLCreation xmlCreation)
    {
        // The old scene is cleared and the place switched before any domino is added.
        DominoManager.dm.DeleteAllDominoes();

        DominoManager.dm.SwitchPlaces(xmlCreation.info.place);

        foreach (DominoState ds in xmlCreation.dominoes)
        {
            Vector3 pos = ds.position;
            Vector3 eulers = ds.eulerAngles;
            int color = ds.color;
            Debug.Log(string.Format("Color: {0}", color));

            GameObject new_domino = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Domino"), pos, Quaternion.identity);    
            DominoScript script = new_domino.GetComponent<DominoScript>();
            new_domino.transform.parent = GameObject.Find("Dominoes").transform;
            new_domino.transform.position = pos;
            new_domino.transform.eulerAngles = eulers;
            script.SetColor(color);
            // Records this placement so that Reset can return each domino to it.
            script.SaveState();
        }

        // info is replaced only after all dominoes exist, and then the displayed info is
        // refreshed.
        CreationManager.info = xmlCreation.info;
        DominoManager.dm.RefreshInfo(false);
    }

    public static int HasCreation (XMLCreations xmlCreations, XMLInfo x)
    {
        // Returns the index of the first entry with the same cid, or -1; cids compare ordinally
        // and case-sensitively.
        for (int i = 0; i < xmlCreations.creations.Count; i++)
        {
            if (xmlCreations.creations[i].cid == x.cid)
            {
                return i;
            }
        }
        return -1;
    }

    public static XMLInfo FindCreation (XMLCreations xmlCreations, string cid)
    {
        // Same search as HasCreation, but returns the entry itself, or null when none matches.
        for (int i = 0; i < xmlCreations.creations.Count; i++)
        {
            XMLInfo x = xmlCreations.creations[i];
            if (x.cid == cid)
            {
                return x;
            }
        }
        return null;
    }
}
