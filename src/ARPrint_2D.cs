using UnityEngine;

/// <summary>
/// Loads the content's 2D art from the server and shows it over the image target.
/// </summary>
public class ARPrint_2D : MonoBehaviour
{
    public GameObject imageTarget;

    private GameObject mArt;

    public bool Visible
    {
        get { return mArt; }
    }

    public void Create(string url)
    {
        ARPrint_Manager manager = GetComponent<ARPrint_Manager>();

        StartCoroutine(ARPrint_Loader.Load(manager.get2DContentPath(url), www =>
        {
            mArt = Instantiate(www.assetBundle.LoadAsset<GameObject>(manager.GetAssetBundleNameFromURL(url)));
            mArt.transform.parent = imageTarget.transform;
        }, Debug.Log));
    }

    public void Destroy()
    {
        Destroy(mArt);
    }
}
