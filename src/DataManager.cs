using UnityEngine;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Saves GameManager.AA as XML in the persistent data folder and loads it back. Before the first save,
/// Load reads the defaults shipped in Resources/GameAA. The player object is not saved.
/// </summary>
public static class DataManager
{
    private static XmlSerializer serializer;

    private static XmlSerializer Serializer
    {
        get
        {
            if (serializer == null)
            {
                XmlAttributeOverrides overrides = new XmlAttributeOverrides();
                overrides.Add(typeof(GameAA), "PlayerObject", new XmlAttributes { XmlIgnore = true });
                serializer = new XmlSerializer(typeof(GameAA), overrides);
            }
            return serializer;
        }
    }

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameAA.xml"); }
    }

    public static void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (StreamWriter writer = new StreamWriter(SavePath))
            Serializer.Serialize(writer, GameManager.AA);
    }

    public static void Load()
    {
        using (TextReader reader = File.Exists(SavePath) ? new StreamReader(SavePath) : (TextReader)new StringReader(Resources.Load<TextAsset>("GameAA").text))
            GameManager.AA = (GameAA)Serializer.Deserialize(reader);
    }
}
