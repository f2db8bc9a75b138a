/*
 * Downloads one asset bundle when the agent wakes and keeps it in a static field that Bundle
 * reads, so Bundle is null until the coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using Com.Selreria.Casino.Common;

public class AssetBundleAgent : MonoBehaviour {

    private static AssetBundleAgent instance;
    public AssetBundle Bundle { get { return _Bundle; } }
    public static AssetBundle _Bundle;

    public static AssetBundleAgent Instance
    {
        get
        {
            if (!instance)
            {
                // Reuses an agent already in the scene before creating a new one.
                instance = FindObjectOfType(typeof(AssetBundleAgent)) as AssetBundleAgent;
                if (!instance)
                {
                    GameObject container = new GameObject();
                    container.name = "AssetBundleAgent";
                    instance = container.AddComponent(typeof(AssetBundleAgent)) as AssetBundleAgent;
                    DontDestroyOnLoad(instance);
                }
            }

            return instance;
        }
    }

    void Awake()
    {
        StartCoroutine(DownloadAssetBundle(Global.LocalServer + "/files/resources.unity3d", 7));
    }

    private static IEnumerator DownloadAssetBundle(string url, int version)
    {
        // LoadFromCacheOrDownload needs the cache ready, so this polls once per frame.
        while (!Caching.ready)
        {
            yield return null;
        }

        // With the same url and version the cached copy loads; a new version forces a fresh
        // download.
        using (var www = WWW.LoadFromCacheOrDownload(url, version))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
            }

            _Bundle = www.assetBundle;
        }
    }
}
