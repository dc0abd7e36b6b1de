using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AssetBundleLoader : MonoBehaviour
{
    private static AssetBundleLoader instance;
    public static AssetBundleLoader Instance
    {
        get {
            return instance;
        }
    }
    static AssetBundleLoader()
    {
        // A component lives on a GameObject; one made with new would count as null.
        instance = new GameObject(nameof(AssetBundleLoader)).AddComponent<AssetBundleLoader>();
    }
}
