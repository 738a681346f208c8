using UnityEngine;

/// <summary>
/// Opens a web page in the phone's browser; it counts as open until back closes it.
/// </summary>
public class ARPrint_Webpage : MonoBehaviour
{
    public bool Visible { get; private set; }

    public void Create(string url)
    {
        Application.OpenURL(url);
        Visible = true;
    }

    public void Destroy()
    {
        Visible = false;
    }
}
