/*
 * Loads user interface bundles through ARPrint_Loader, instantiates them and keeps the newest as
 * Interface, hiding the one before. Start loads the default interface. Whichever interface loads
 * first is kept as the default, and Destroy swaps back to it. Listeners learn the outcome through
 * InterfaceReady or UserInterfaceError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the user interfaces from the server: the default (scan) interface at start, and the content's own
/// interface over it until Destroy brings the default back.
/// </summary>
public class ARPrint_Interface : MonoBehaviour
{
    public string defaultInterface = "Default.unity3d";

    public event Action InterfaceReady;
    public event Action<string> UserInterfaceError;

    private ARPrint_UserInterface mDefaultInterface;

    public ARPrint_UserInterface Interface { get; private set; }

    private void Start()
    {
        Create(string.Empty);
    }

    public void Create(string url)
    {
        ARPrint_Manager manager = GetComponent<ARPrint_Manager>();
        // A null or empty url loads defaultInterface.
        string path = manager.interfacePath(string.IsNullOrEmpty(url) ? defaultInterface : url);

        StartCoroutine(ARPrint_Loader.Load(path, www =>
        {
            GameObject ui = Instantiate(www.assetBundle.LoadAsset<GameObject>(manager.GetAssetBundleNameFromURL(path)));
            if (Interface)
            {
                Interface.gameObject.SetActive(false);
            }
            Interface = ui.AddComponent<ARPrint_UserInterface>();
            Interface.titleLabel = ui.AddComponent<UILabel>();
            // Only the first interface to load becomes the default, which is the one Start asks
            // for when loads finish in the order they are made.
            if (!mDefaultInterface)
            {
                mDefaultInterface = Interface;
            }
            InterfaceReady?.Invoke();
        }, message => UserInterfaceError?.Invoke(message)));
    }

    public void Refresh(List<string> titles)
    {
        // Shows the last title of the list; an empty list throws.
        Interface.titleLabel.text = titles[titles.Count - 1];
    }

    public void Destroy()
    {
        // Does nothing while the default is current, so a repeated Destroy is harmless.
        if (Interface != mDefaultInterface)
        {
            Destroy(Interface.gameObject);
            Interface = mDefaultInterface;
            Interface.gameObject.SetActive(true);
        }
    }
}
