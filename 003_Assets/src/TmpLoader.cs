/*
 * Static holder for a TextMeshPro font; when LoadedFont is already set, load hands it straight to
 * the handler with a null error.
 */
using TMPro;
using UnityEngine;

public class TmpLoader : MonoBehaviour
{
    static string _assetName = "";
    public delegate void TmpLoaded(TMP_FontAsset font, string error);
    static TmpLoaded _handler;
    public static TMP_FontAsset LoadedFont;
    public static void Initialize()
    {
        Initialize( 
            "jar:file://" + Application.dataPath + "!/assets/Resources/"
        );
    }
    public static void Initialize(string assetBundleDirectoryURL)
    {
    }
    public static void load(string bundleName, string assetName, TmpLoaded handler)
    {
        if(LoadedFont != null)
        {
            handler(LoadedFont, null);
            return;
        }
    }

    //raw bundle callback
    static void Handler(AssetBundle[] loadedassetbundles, string error)
    {

    }
}
