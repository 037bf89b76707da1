/*
 * When the saved NETWORK setting is nonzero, downloads a server XML file and saves the COUNT value
 * under each ROOM element to PlayerPrefs as ROOM COUNT.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class LoadXML : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		Debug.Log("NETWORK: " + PlayerPrefs.GetInt ("NETWORK"));
		if(PlayerPrefs.GetInt ("NETWORK") == 0)
		{
			return;
		}
		else
		{
			StartCoroutine("StartLoadXML");
		}
	}
	
	IEnumerator StartLoadXML ()
	{
		string url = "http://www.gameserver.example/LifeOfBlackTiger/Info/ServerInfo.xml";
		WWW www = new WWW(url);

		yield return www;

		if(www.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;

			xmlDoc.LoadXml(www.text.Trim());
			
			XmlNodeList levelsList = xmlDoc.GetElementsByTagName("ROOM");


			foreach(XmlNode levelInfo in levelsList)
			{
				XmlNodeList levelcontent = levelInfo.ChildNodes;

				foreach(XmlNode levelsItens in levelcontent)
				{
					if(levelsItens.Name == "COUNT")
					{
                        // ToInt16 throws on text that is not a number in short range, as LoadXml
                        // above does on malformed XML; either one ends the coroutine.
                        int count = System.Convert.ToInt16(levelsItens.InnerText);
                        PlayerPrefs.SetInt("ROOM COUNT", count);
                        Debug.Log("ROOM COUNT: " + count);

                        // Waits one frame after each COUNT. With several ROOM elements, the last
                        // one read wins.
                        yield return true;
					}
				}
			}
		}
		else
		{
			Debug.Log("ERROR: " + www.error );
		}
	}
}
