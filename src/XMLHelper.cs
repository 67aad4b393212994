/*
 * Runs the network coroutines for creations, so it must sit on an active GameObject, which
 * XMLUtility finds by the name XML Loader. LoadXML downloads a creation's creation.xml and passes
 * the text to XMLUtility.LoadOnlineCreation. UploadCreation posts a saved creation's files as a
 * multipart form.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class XMLHelper : MonoBehaviour
{
    public string xmlData;
    
    public void LoadXML (string cid)
    {
        string path = "http://dominoes.example/dominoes/" + cid + "/creation.xml";
        StartCoroutine(GetXML(path));
    }

    public void UploadCreation (string cid)
    {
        StartCoroutine(Upload(cid));
    }
   
    IEnumerator GetXML(string path)
    {
        UnityWebRequest www = UnityWebRequest.Get(path);
        yield return www.SendWebRequest();

        if(www.result != UnityWebRequest.Result.Success) {
            Debug.Log(www.error);
        }
        else {
            // Kept in xmlData as the last text fetched, then parsed and built into the scene.
            xmlData = www.downloadHandler.text;
            XMLUtility.LoadOnlineCreation(xmlData);
        }
        www.Dispose();
    }

    IEnumerator Upload(string cid)
    {
        // All three files must already exist in the cid folder where SaveCreation writes them; a
        // missing one throws before any request is sent.
        byte[] infoData = File.ReadAllBytes(Application.persistentDataPath + "/" + cid + "/info.xml");
        byte[] creationData = File.ReadAllBytes(Application.persistentDataPath + "/" + cid + "/creation.xml");
        byte[] imageData = File.ReadAllBytes(Application.persistentDataPath + "/" + cid + "/thumbnail.png");

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSection("uid", PlayerManager.uid));
        formData.Add(new MultipartFormDataSection("cid", cid));
        // Needs CreationManager.info to be set.
        formData.Add(new MultipartFormDataSection("name", CreationManager.info.name));
        formData.Add(new MultipartFormDataSection("place", DominoManager.place.ToString()));
        formData.Add(new MultipartFormFileSection("info.xml", infoData));
        formData.Add(new MultipartFormFileSection("creation.xml", creationData));
        formData.Add(new MultipartFormFileSection("thumbnail.png", imageData));

        UnityWebRequest www = UnityWebRequest.Post("http://dominoes.example/creations", formData);
        yield return www.SendWebRequest();
        
        // Failures are only logged, and there is no retry.
        if(www.result != UnityWebRequest.Result.Success) {
            Debug.Log(www.error);
        }
        else {
            Debug.Log("Form upload complete!");
            
        }
        www.Dispose();
    }
}
