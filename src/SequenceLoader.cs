/*
 * Loads the level list from XML, preferring LevelSequence.xml under StreamingAssets and falling
 * back to the LevelSequence text asset in Resources when the external read fails or is switched
 * off. LoadXML parses each Level element and its child targets into Level objects, publishes them
 * to LevelInfo.levels and raises Loaded. UpdateXml edits saved progress in the loaded document and
 * writes it back through WriteXml, which clears Loaded. The document must be loaded by InitXML or
 * LoadXML before UpdateXml or WriteXml are called.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class SequenceLoader : MonoBehaviour {
    TextAsset xmlFile;
    XmlDocument xml;
    string filePath;
    string directoryPath;
    bool loaded;

	public bool Loaded {
			get {
					return loaded;
			}
	}
	public bool useExternalXMLFile = true;

	// Use this for initialization
	void Awake () {
        loaded = false;
        directoryPath = Application.dataPath+"/StreamingAssets";
        filePath = Application.dataPath+"/StreamingAssets/LevelSequence.xml";

        xmlFile = (TextAsset)Resources.Load("LevelSequence");
	}

    public IEnumerator InitXML() 
	{
        string url = filePath;
        // WWW needs a URL, so the plain data path gets a file scheme prefix.
        if (!url.StartsWith("file:///"))
        {
            url = "file:///" + url;
        }
        xml = new XmlDocument();
        xml.XmlResolver = null;

		if(useExternalXMLFile) {
        	WWW www = new WWW(url);
	        yield return www;
	        if (www.error == null)
	        {
	            xml.LoadXml(www.text);
	        }
	        else
	        {
				Debug.Log("file not exist, load resource file instead!");
				xml.LoadXml( xmlFile.text);
			}
        } else {
			xml.LoadXml( xmlFile.text);
		}
    }

    public IEnumerator LoadXML()
    {
        string url = filePath;
        if (!url.StartsWith("file:///"))
        {
            url = "file:///" + url;
        }
        xml = new XmlDocument();
        xml.XmlResolver = null;

		if(useExternalXMLFile) {
        	WWW www = new WWW(url);
	        yield return www;
	        if (www.error == null)
	        {
	            xml.LoadXml(www.text);
	        }
	        else
	        {
				Debug.Log("file not exist, load resource file instead!");
				xml.LoadXml( xmlFile.text);
			}
        } else {
			xml.LoadXml( xmlFile.text);
		}
		
        XmlNodeList levelsList = xml.GetElementsByTagName("Level");
        Level[] levels = new Level[levelsList.Count];
        foreach (XmlNode level in levelsList)
        {
            // index is used directly as the array slot, so indices must run from 0 to the element
            // count minus one; unlocked must read True or False.
            int index = int.Parse(level.Attributes["index"].Value);
            bool unlocked = bool.Parse(level.Attributes["unlocked"].Value);
            int code = int.Parse(level.Attributes["code"].Value);
            int stars = int.Parse(level.Attributes["stars"].Value);
            int score = int.Parse(level.Attributes["score"].Value);

            XmlNodeList targets = level.ChildNodes;
            int[] types = new int[targets.Count];
            float[] speeds = new float[targets.Count];
            for(int i = 0;i<targets.Count;i++){
                // type is read as hexadecimal, so "1F" becomes 31, while speed is a plain float.
                types[i] =  System.Convert.ToInt32(targets[i].Attributes["type"].Value, 16);
                Const.Log("SequenceLoader: load target with type " + types[i]);
                speeds[i] = float.Parse(targets[i].Attributes["speed"].Value);
            }

            levels[index] = new Level(types, speeds, code, stars, score, unlocked);

            Const.Log("SequenceLoader: Load level " + index + " done");
        }

        // The table is published only after every element parsed; a parse exception ends the
        // coroutine before this.
        LevelInfo.levels = levels;
        Const.Log("SequenceLoader: Pass level to LevelInfo");

        loaded = true;
    }

    public void WriteXml()
    {
        if (!System.IO.Directory.Exists(directoryPath))
        {
            System.IO.Directory.CreateDirectory(directoryPath);
        }

        if (!System.IO.File.Exists(filePath))
        {
            System.IO.File.Create(filePath).Close();
        }

        xml.Save(filePath);
        // Loaded drops to false after saving, so LevelInfo.levels may lag the file until LoadXML
        // runs again.
        loaded = false;
    }

    public void UpdateXml(int levelNum, int score, int starNum, bool unlock)
    {
 
        XmlNodeList levels = xml.GetElementsByTagName("Level");

        foreach (XmlNode level in levels)
        {
            if (int.Parse(level.Attributes["index"].Value) == levelNum)
            {
                // bool.ToString writes True or False, which bool.Parse in LoadXML reads back; a
                // document with no matching index is still rewritten unchanged.
                level.Attributes["unlocked"].Value = unlock.ToString();
                level.Attributes["stars"].Value = starNum.ToString();
                level.Attributes["score"].Value = score.ToString();
            }
            
        }
        WriteXml();
    }
}
