/*
 * Drives one entry in the creations list: it holds a creation's cid, shows its thumbnail, and
 * loads, votes on or deletes it. The owner sets isOnline and calls LoadSprite for local entries or
 * LoadOnlineSprite for online ones, each of which hides the button that does not apply. A click
 * then loads the creation from disk or the server and closes the open dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UICreation : MonoBehaviour, IPointerClickHandler
{
    public string cid;
    public GameObject voteObject, deleteObject;
    public Image imageThumbnail;
    public TextMeshProUGUI textName;
    public bool isOnline;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerClick(PointerEventData pd)
    {
        if (pd.dragging)
        {
            print("Dagging");
        }
        
        print("Click: " + cid);
        // Online loading is asynchronous through XMLHelper, so the dialog closes before the
        // creation arrives; local loading finishes before this call returns.
        if (isOnline)
        {
            XMLUtility.GetOnlineCreation(cid);
        }
        else
        {
            XMLUtility.LoadCreation(cid);
        }
        
        DominoManager.dm.uiManager.dialogManager.openDialog.SetActive(false);
    }

    public void Vote ()
    {
        DominoManager.Click();
        print("Vote: " + cid);
        StartCoroutine(VoteRequest());
    }

    public void Delete ()
    {
        DominoManager.Click();
        print("Delete: " + cid);
        XMLUtility.DeleteCreation(cid);
        // Rebuilds the list so the removed entry disappears.
        DominoManager.dm.uiManager.dialogManager.fileDialog.ResetContent();
    }

    public void LoadSprite ()
    {
        voteObject.SetActive(false);

        string path = Application.persistentDataPath + "/" + cid + "/thumbnail.png";
        // Without a saved thumbnail, the image keeps its existing sprite and colour.
        if (!System.IO.File.Exists(path)) { return; }  

        byte[] bytes = System.IO.File.ReadAllBytes(path);
        Texture2D texture = new Texture2D(200, 200);
        // LoadImage resizes the texture to the PNG's own size, so the 200 by 200 only applies
        // until then.
        texture.LoadImage(bytes);

        Sprite sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(texture.width/2,texture.height/2));
        imageThumbnail.sprite = sprite;
        // Opaque white shows the thumbnail untinted.
        imageThumbnail.color = new Color(1,1,1,1);
    }

    public void LoadOnlineSprite ()
    {
        deleteObject.SetActive(false);
        
        StartCoroutine(GetOnlineTexture());
    }

    IEnumerator GetOnlineTexture()
    {
        string url = "http://dominoes.example/dominoes/" + cid + "/thumbnail.png";
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url)) 
        {
            yield return uwr.SendWebRequest();

            // On failure only the error is logged, and the image is left as it was.
            if (uwr.result != UnityWebRequest.Result.Success) {
                Debug.Log(uwr.error);
            }
            else {
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);
                Sprite sprite = Sprite.Create(texture, new Rect(0,0, texture.width, texture.height), new Vector2(texture.width/2,texture.height/2));
                imageThumbnail.sprite = sprite;
                imageThumbnail.color = new Color(1,1,1,1);
            }
        }
    }

    IEnumerator VoteRequest ()
    {
        WWWForm form = new WWWForm();
        // The JSON is assembled by hand, so both values pass through JsonEscape first.
        form.AddField("json", "{\"action\" : \"castVote\", \"uid\" : \"" + JsonEscape(PlayerManager.uid) + "\", \"cid\" : \"" + JsonEscape(cid) + "\"}" );

        // The server's reply is only logged; nothing in the UI changes.
        using (UnityWebRequest www = UnityWebRequest.Post("http://dominoes.example/", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
            }
        }
    }

    private static string JsonEscape (string s)
    {
        if (s == null) { return ""; }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char ch in s)
        {
            if (ch == '"' || ch == '\\') { sb.Append('\\').Append(ch); }
            else if (ch < 0x20) { sb.Append("\\u").Append(((int)ch).ToString("x4")); }
            else { sb.Append(ch); }
        }
        return sb.ToString();
    }
}
