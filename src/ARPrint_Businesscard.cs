using UnityEngine;

/// <summary>
/// Loads the content's contact file from the server and shows the business card with its text.
/// </summary>
public class ARPrint_Businesscard : MonoBehaviour
{
    public UILabel cardLabel;

    public bool Visible
    {
        get { return cardLabel.gameObject.activeSelf; }
    }

    public void Create(ARPrint_BusinesscardData data)
    {
        StartCoroutine(ARPrint_Loader.Load(GetComponent<ARPrint_Manager>().getContactPath(data.Contact), www =>
        {
            cardLabel.text = www.text;
            cardLabel.gameObject.SetActive(true);
        }, Debug.Log));
    }

    public void Destroy()
    {
        cardLabel.gameObject.SetActive(false);
    }
}
