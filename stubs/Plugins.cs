// Stand-ins for the I2.Loc, PoolManager and iTween plug-ins. Localisation looks terms up in the shipped
// Resources; pools are scene objects that clone their prefabs by name; tweens end at once.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        static Dictionary<string, string> terms;

        // Lines "Term=Text" in Resources/I2Languages.txt; an unknown term reads as itself.
        public static string Get(string term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string>();
                TextAsset file = Resources.Load<TextAsset>("I2Languages");
                foreach (string line in file.text.Split('\n'))
                    if (line.Contains("=")) terms[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return terms.TryGetValue(term, out string text) ? text : term;
        }
    }
}

public class SpawnPool : MonoBehaviour
{
    public string poolName;
    public List<Transform> prefabs = new List<Transform>();

    void Awake() { PoolManager.Pools[poolName] = this; }

    public GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation)
    {
        Transform prefab = prefabs.Find(p => p.name == prefabName);
        return ((Transform)Instantiate(prefab, position, rotation)).gameObject;
    }
}

public static class PoolManager
{
    public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

// The transform is left at the tween's end state.
public static class iTween
{
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { }
    public static void PunchPosition(GameObject target, Hashtable args) { }
}
