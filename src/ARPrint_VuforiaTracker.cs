using UnityEngine;
using Vuforia;

/// <summary>
/// While enabled, loads the content of each image target that Vuforia recognises: the JSON file named after
/// the target.
/// </summary>
public class ARPrint_VuforiaTracker : MonoBehaviour
{
    private string mTarget;

    private void Start()
    {
        Enable();
    }

    private void Update()
    {
        // Only a target that has just come into view is loaded.
        string target = ObjectTracker.Instance.TrackedTarget;
        if (target == mTarget)
        {
            return;
        }
        mTarget = target;

        if (target != null)
        {
            ARPrint_Manager manager = GetComponent<ARPrint_Manager>();
            StartCoroutine(ARPrint_Loader.Load(manager.getJsonPath(target + ".json"),
                www => manager.LoadContent(www.text, ARPrint_Manager.ContentType.jsonContent), Debug.Log));
        }
    }

    public void Enable()
    {
        ObjectTracker.Instance.Start();
    }

    public void Disable()
    {
        ObjectTracker.Instance.Stop();
    }
}
