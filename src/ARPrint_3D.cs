using UnityEngine;

/// <summary>
/// Pops the loaded AR model out of the page: in front of the camera, turned by Rotation.
/// </summary>
public class ARPrint_3D : MonoBehaviour
{
    public GameObject popoutAnchor;

    public Vector3 Rotation { get; set; }

    public void Activate()
    {
        Transform model = GetComponent<ARPrint_AR>().Model.transform;
        model.parent = popoutAnchor.transform;
        model.localEulerAngles = Rotation;
    }
}
