using System;
using UnityEngine;

/// <summary>
/// A built user interface: shows the title, and its back button raises OnBackClicked.
/// </summary>
public class ARPrint_UserInterface : MonoBehaviour
{
    public UILabel titleLabel;

    public event Action OnBackClicked;

    public void OnBackButtonClicked()
    {
        OnBackClicked?.Invoke();
    }
}
