/*
 * Holds player-wide static state: a premium flag persisted in PlayerPrefs, a player id, and the
 * number of the store product to offer. Start loads the flag and fetches settings.json to set
 * DominoManager.maxDominoes and upgradeProduct. If no id is stored, Start also generates one and
 * registers it with the server.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static string uid = "";
    public static string system = "PC";
    public static PlayerManager playerManager;
    public static bool isPremium = false;
    /// <summary>
    /// A 1-based index into StoreManager.productIds; it stays 3 unless a settings reply replaces
    /// it.
    /// </summary>
    public static int upgradeProduct = 3;

    // Use this for initialization
    void Start()
    {
        playerManager = this;
        isPremium = PlayerPrefs.GetInt("premium", 0) == 1;
        StartCoroutine(GetSettings());

        // The id is written to PlayerPrefs only after the server answers "0", so a failed
        // registration stores nothing and the next launch tries again with a new id.
        uid = PlayerPrefs.GetString("uid", "");
        if (uid.Equals(""))
            CreatePlayer();
    }

    private void CreatePlayer()
    {
        uid = Utility.UID();
        StartCoroutine(CreatePlayerRequest());
    }

    System.Collections.IEnumerator CreatePlayerRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("json", "{\"action\" : \"createPlayer\", \"uid\" : \"" + uid + "\", \"system\" : \"" + system + "\"}");
        // POST request
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post("http://dominoes.apps.example/", form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
            {
                Debug.Log("Error: " + www.error);
            }
            else
            {
                Debug.Log("Response: " + www.downloadHandler.text);
                if(www.downloadHandler.text.Trim().Equals("0"))
                {
                    print("Player created.");
                    PlayerPrefs.SetString("uid", uid);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    System.Collections.IEnumerator GetSettings()
    {
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get("http://dominoes.apps.example/settings.json"))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
            {
                Debug.Log("Error: " + www.error);
            }
            else
            {
                Debug.Log("Response: " + www.downloadHandler.text);
                DominoSettings ds = DominoSettings.CreateFromJSON(www.downloadHandler.text);
                // Only a successful reply changes these values; on failure the existing defaults
                // remain.
                DominoManager.maxDominoes = ds.dominoCount;
                upgradeProduct = ds.upgradeProduct;
                print(string.Format("Domino count: {0}", ds.dominoCount));
                print(string.Format("Upgrade: {0}", ds.upgradeProduct));
            }
        }
    }

    public static void SetPremium()
    {
        isPremium = true;
        PlayerPrefs.SetInt("premium", 1);
        // Saves to disk immediately instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
