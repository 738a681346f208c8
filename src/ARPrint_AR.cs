using UnityEngine;

/// <summary>
/// Loads the content's AR model from the server and places it on the image target, turned by Rotation.
/// </summary>
public class ARPrint_AR : MonoBehaviour
{
    public GameObject imageTarget;

    private GameObject mModel;

    public Vector3 Rotation { get; set; }

    public GameObject Model
    {
        get { return mModel; }
    }

    public bool Visible
    {
        get { return mModel; }
    }

    public void Create(string url)
    {
        ARPrint_Manager manager = GetComponent<ARPrint_Manager>();

        StartCoroutine(ARPrint_Loader.Load(manager.getContentPath(url), www =>
        {
            mModel = Instantiate(www.assetBundle.LoadAsset<GameObject>(manager.GetAssetBundleNameFromURL(url)));
            Activate();
            manager.ARTargetInitiated();
        }, Debug.Log));
    }

    // Puts the loaded model back on the image target.
    public void Activate()
    {
        if (mModel)
        {
            mModel.transform.parent = imageTarget.transform;
            mModel.transform.localEulerAngles = Rotation;
        }
    }

    public void Destroy()
    {
        Destroy(mModel);
    }
}
