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
        // Created with new rather than attached to a GameObject, so it receives no Unity
        // callbacks.
        instance = new AssetBundleLoader();
    }
}
