/*
 * At startup, quits on any platform other than Android, iPhone or the macOS editor, then downloads
 * a server XML file and reads the children of its FORCE_ONLINE elements. A newer server version
 * for the running platform opens an update popup. The other entries are saved to ObscuredPrefs as
 * ad, server and point-limit settings. end_flag tells waiting code the download has finished, and
 * Popup_Server_flag tells it the update popup was shown.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class Load_Server_Info : MonoBehaviour
{
    /// <summary>
    /// The build's own version numbers. A server value strictly greater than the one for the
    /// running platform triggers the update popup.
    /// </summary>
    public float SERVER_VERSION_ANDROID = 1;
    public float SERVER_VERSION_IOS = 1;

    /// <summary>
    /// These four hold the last values read, alongside their ObscuredPrefs copies.
    /// </summary>
    public int server_combine;
    public int unity3d_ads;
    public int admob_institial;
    public int admob_banner;

    /// <summary>
    /// Set at the end of the coroutine whether the download worked or failed, but left false if a
    /// value in the file fails to convert.
    /// </summary>
    public bool end_flag;
    public bool Popup_Server_flag;
    // Use this for initialization
    void Start()
    {
        if (Application.platform != RuntimePlatform.Android 
            && Application.platform != RuntimePlatform.IPhonePlayer 
            && Application.platform != RuntimePlatform.OSXEditor)
        {
            Application.Quit();
            return;
        }

        // The built-in versions are saved before the download starts, so the saved copies exist
        // even if it fails.
        ObscuredPrefs.SetFloat("SERVER_VERSION_ANDROID", SERVER_VERSION_ANDROID);
        ObscuredPrefs.SetFloat("SERVER_VERSION_IOS", SERVER_VERSION_IOS);
        Debug.Log("SERVER_VERSION_ANDROID: " + ObscuredPrefs.GetFloat("SERVER_VERSION_ANDROID"));
        Debug.Log("SERVER_VERSION_IOS: " + ObscuredPrefs.GetFloat("SERVER_VERSION_IOS"));
        StartLoad();
    }

    public void StartLoad()
    {
        // Public so the download can run again. Each call starts a new coroutine and re-applies
        // every entry it finds.
        StartCoroutine("StartLoadXML");
    }

    IEnumerator StartLoadXML()
    {
        string url = "http://www.gameserver.example/Dinos_Online/Dinos_Online_ServerInfo.xml";
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, references in the document to external resources are not fetched.
            xmlDoc.XmlResolver = null;
            try
            {
                // A parse failure is only logged, and the code carries on with whatever the
                // document holds.
                xmlDoc.LoadXml(www.text.Trim());
            }
            catch (System.Exception ex)
            {
                Debug.Log("StartLoadXML Error: " + ex);
            }
            
            System.Xml.XmlNodeList levelsList = xmlDoc.GetElementsByTagName("FORCE_ONLINE");

            // Only direct children of each FORCE_ONLINE element are read. Names not listed below
            // are ignored, and a repeated name is applied again, so its later value is kept.
            foreach (System.Xml.XmlNode levelInfo in levelsList)
            {
                
                System.Xml.XmlNodeList levelcontent = levelInfo.ChildNodes;
                
                foreach (System.Xml.XmlNode levelsItens in levelcontent)
                {
                    if (levelsItens.Name == "SERVER_VERSION_ANDROID")
                    {
                        // InvariantCulture makes a value such as 1.5 parse with a dot on any
                        // device locale. For example, 1.5 against a built-in 1 opens the popup,
                        // but only on Android.
                        float server_version_android = System.Convert.ToSingle(levelsItens.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        Debug.Log("SERVER_VERSION_ANDROID: " + server_version_android);
                        if (Application.platform == RuntimePlatform.Android && server_version_android > SERVER_VERSION_ANDROID)
                        {
                            Popup_Update();

                        }
                    }
                    else if (levelsItens.Name == "SERVER_VERSION_IOS")
                    {
                        float server_version_ios = System.Convert.ToSingle(levelsItens.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        Debug.Log("SERVER_VERSION_IOS: " + server_version_ios);
                        if (Application.platform == RuntimePlatform.IPhonePlayer && server_version_ios > SERVER_VERSION_IOS)
                        {
                            Popup_Update();
                        }
                    }
                    else if (levelsItens.Name == "SERVER_COMBINE")
                    {
                        // ToInt16 throws on non-numeric text or values outside short range, which
                        // ends the coroutine before end_flag is set.
                        server_combine = System.Convert.ToInt16(levelsItens.InnerText);
                        Debug.Log("server_combine: " + server_combine);
                        ObscuredPrefs.SetInt("SERVER_COMBINE", server_combine);
                    }
                    else if (levelsItens.Name == "UNITY3D_ADS")
                    {
                        unity3d_ads = System.Convert.ToInt16(levelsItens.InnerText);
                        Debug.Log("UNITY3D_ADS: " + unity3d_ads);
                        // The three ad settings are saved under keys ending in _FLAG rather than
                        // under their XML names, so readers must use those keys.
                        ObscuredPrefs.SetInt("UNITY3D_ADS_FLAG", unity3d_ads);
                    }
                    else if (levelsItens.Name == "ADMOB_INTERTITIAL")
                    {
                        admob_institial = System.Convert.ToInt16(levelsItens.InnerText);
                        Debug.Log("ADMOB_INTERTITIAL: " + admob_institial);
                        ObscuredPrefs.SetInt("ADMOB_INTERTITIAL_FLAG", admob_institial);
                    }
                    else if (levelsItens.Name == "ADMOB_BANNER")
                    {
                        admob_banner = System.Convert.ToInt16(levelsItens.InnerText);
                        Debug.Log("ADMOB_BANNER: " + admob_banner);
                        ObscuredPrefs.SetInt("ADMOB_BANNER_FLAG", admob_banner);
                    }
                    else if (levelsItens.Name == "SERVER_PERFORMANCE")
                    {
                        int SERVER_PERFORMANCE = System.Convert.ToInt16(levelsItens.InnerText);
                        Debug.Log("SERVER_PERFORMANCE: " + SERVER_PERFORMANCE);
                        ObscuredPrefs.SetInt("SERVER_PERFORMANCE", SERVER_PERFORMANCE);
                    }
                    else if (levelsItens.Name == "HACK_FREE_MAX_POINT")
                    {
                        // Read as a 64-bit integer and stored as a float, which holds whole
                        // numbers exactly only up to 16777216. Larger limits may come out as a
                        // nearby float.
                        float HACK_FREE_MAX_POINT = System.Convert.ToInt64(levelsItens.InnerText);
                        Debug.Log("HACK_FREE_MAX_POINT: " + HACK_FREE_MAX_POINT);
                        ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT", HACK_FREE_MAX_POINT);
                    }
                    else if (levelsItens.Name == "HACK_FREE_MAX_POINT_21")
                    {
                        float HACK_FREE_MAX_POINT_21 = System.Convert.ToInt64(levelsItens.InnerText);
                        Debug.Log("HACK_FREE_MAX_POINT_21: " + HACK_FREE_MAX_POINT_21);
                        ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_21", HACK_FREE_MAX_POINT_21);
                    }
                    else if (levelsItens.Name == "HACK_FREE_MAX_POINT_41")
                    {
                        float HACK_FREE_MAX_POINT_41 = System.Convert.ToInt64(levelsItens.InnerText);
                        Debug.Log("HACK_FREE_MAX_POINT_41: " + HACK_FREE_MAX_POINT_41);
                        ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_41", HACK_FREE_MAX_POINT_41);
                    }
                    else if (levelsItens.Name == "HACK_FREE_MAX_POINT_71")
                    {
                        float HACK_FREE_MAX_POINT_71 = System.Convert.ToInt64(levelsItens.InnerText);
                        Debug.Log("HACK_FREE_MAX_POINT_71: " + HACK_FREE_MAX_POINT_71);
                        ObscuredPrefs.SetFloat("HACK_FREE_MAX_POINT_71", HACK_FREE_MAX_POINT_71);
                    }
                    else if (levelsItens.Name == "HACK_PAY_MAX_POINT")
                    {
                        float HACK_PAY_MAX_POINT = System.Convert.ToInt64(levelsItens.InnerText);
                        Debug.Log("HACK_PAY_MAX_POINT: " + HACK_PAY_MAX_POINT);
                        ObscuredPrefs.SetFloat("HACK_PAY_MAX_POINT", HACK_PAY_MAX_POINT);
                    }
                }
            }
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
        end_flag = true;
    }

    void Popup_Update()
    {
        Popup_Server_flag = true;
        // Loads the Popup_Server prefab from Resources and parents it under the popup HUD root;
        // each call adds another copy.
        GameObject _prefab= Instantiate(Resources.Load("Popup_Server"),Vector3.zero,Quaternion.identity) as GameObject;
        NGUITools.AddChild_NoCreateObject(HUDRoot_Popup.go,_prefab);
    }
}
