/*
 * Fills the open panel with two lists of creations. Local ones are read from creations.xml under
 * persistentDataPath, and online ones are fetched by a POST to the server and shown twelve per
 * page. Init runs when the panel opens: it clears the parsed cache and the page, empties both
 * lists, shows the local tab, loads local entries and starts the request. The request only stores
 * the raw reply, which is parsed and built when the online tab is selected or the page changes, so
 * selecting the tab before any reply has arrived shows an empty list until it is selected again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using System.Xml.Serialization;
using System.IO;

public class FileDialog : MonoBehaviour
{
    public DialogManager dialogManager;
    public GameObject scrollView, scrollView2;
    public GameObject myContentPanel;
    public GameObject onlineContentPanel;
    public GameObject pagePanel;
    public Image[] openImages;
    public Image[] pageImages;

    /// <summary>
    /// jsonCreations holds the latest raw reply; onlineCreations is its parsed form, cached until
    /// Init clears it.
    /// </summary>
    Creations onlineCreations;
    string jsonCreations;

    int page;
    int totalPages;

    // Use this for initialization
    void Start()
    {
        dialogManager = GetComponent<DialogManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        onlineCreations = null;
        page = 0;
        ClearContent(myContentPanel);
        ClearContent(onlineContentPanel);
        SelectCreations(0);
        LoadCreations();
        StartCoroutine(RequestCreations());
    }

    public void ResetContent()
    {
        ClearContent(myContentPanel);
        LoadCreations();
    }

    public void LoadCreations()
    {
        if (!File.Exists(Application.persistentDataPath + "/creations.xml"))
            return;

        XMLCreations xml = XMLUtility.Deserialize<XMLCreations>(Application.persistentDataPath + "/creations.xml");
        // Reversed so the entries written last in the file are listed first.
        xml.creations.Reverse();
        foreach (XMLInfo info in xml.creations)
        {
            UICreation uci = Instantiate(Resources.Load<GameObject>("Prefabs/UICreation"), myContentPanel.transform).GetComponent<UICreation>();
            uci.cid = info.cid;
            uci.textName.text = info.name;
            uci.LoadSprite();
        }
    }

    public void LoadOnlineCreations()
    {
        if (jsonCreations == null || jsonCreations.Length == 0)
            return;

        if (onlineCreations == null)
            onlineCreations = JsonUtility.FromJson<Creations>(jsonCreations);

        if (onlineCreations.creations == null || onlineCreations.creations.Length == 0)
            return;

        // totalPages is the last zero-based page index: 12 entries give (12-1)/12 = 0, 13 give 1,
        // and 25 give 2.
        totalPages = (onlineCreations.creations.Length - 1) / 12;

        int start = page * 12;

        // Builds at most 12 items from start, and the last page may hold fewer; with 25 entries,
        // page 2 shows only index 24.
        for (int i = start, n = start + 12; (i < n && i < onlineCreations.creations.Length); i++)
        {
            Creation creation = onlineCreations.creations[i];
            UICreation uci = Instantiate(Resources.Load<GameObject>("Prefabs/UICreation"), onlineContentPanel.transform).GetComponent<UICreation>();
            uci.isOnline = true;
            uci.cid = creation.cid;
            uci.textName.text = creation.name;
            uci.LoadOnlineSprite();
        }
    }

    IEnumerator RequestCreations()
    {
        WWWForm form = new WWWForm();
        form.AddField("json", "{\"action\" : \"getCreations\"}");
        // POST request
        using (UnityWebRequest www = UnityWebRequest.Post("http://dominoes.apps.example/", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // Wraps the reply as the value of a creations field, because JsonUtility cannot
                // parse a top-level array.
                string json = "{\"creations\" : " + www.downloadHandler.text + "}";
                jsonCreations = json;
            }
        }
    }

    public void SelectCreations(int n)
    {
        DominoManager.Click();
        DominoManager.dm.uiManager.SetImages(openImages, n);

        if(n == 0)
        {
            scrollView.SetActive(true);
            scrollView2.SetActive(false);
            pagePanel.SetActive(false);
        }
        else
        {
            scrollView.SetActive(false);
            scrollView2.SetActive(true);
            pagePanel.SetActive(true);
            // Cleared first so that selecting the tab again doesn't duplicate the current page's
            // items.
            ClearContent(onlineContentPanel);
            LoadOnlineCreations();
            RefreshPageButtons();
        }
    }

  
    public void Page(int n)
    {
        DominoManager.Click();
        int oldPage = page;
        // n of 0 goes back and any other value goes forward; page stays within 0..totalPages, and
        // the list is rebuilt only when the page actually changed.
        if (n == 0)
        {
            if (page >= 1)
                page--;
        }
        else
        {
            if (page < totalPages)
                page++;
        }

        if(page != oldPage)
        {
            ClearContent(onlineContentPanel);
            LoadOnlineCreations();
        }

        RefreshPageButtons();
    }

    void RefreshPageButtons()
    {
        // An arrow is dimmed to alpha 0.2 at its end: previous on page 0, next once page reaches
        // totalPages.
        if (page == 0)
        {
            pageImages[0].color = new Color(1, 1, 1, 0.2f);
        }
        else
        {
            pageImages[0].color = new Color(1, 1, 1, 1);
        }

        if (page < totalPages)
        {
            pageImages[1].color = new Color(1, 1, 1, 1);
        }
        else
        {
            pageImages[1].color = new Color(1, 1, 1, 0.2f);
        }

        print(string.Format("Page: {0}, Total pages: {1}", page, totalPages));
    }

    public void Close()
    {
        DominoManager.Click();
        dialogManager.openDialog.SetActive(false);
    }

    public void ClearContent(GameObject panel)
    {
        foreach (Transform child in panel.transform)
        {
            // Destroy is deferred to the end of the frame, so destroying children while
            // enumerating the transform skips none of them.
            Destroy(child.gameObject);
        }
    }
}
