using UnityEngine;
using Vuforia;
using ZXing;

/// <summary>
/// While enabled, decodes the camera image each frame and loads the QR code it finds.
/// </summary>
public class ARPrint_QRCodeTracker : MonoBehaviour
{
    private bool mEnabled = true;
    private readonly BarcodeReaderGeneric mReader = new BarcodeReaderGeneric();

    private void Update()
    {
        Vuforia.Image image = CameraDevice.Instance.GetCameraImage();
        if (!mEnabled || image == null)
        {
            return;
        }

        Result result = mReader.Decode(image.Pixels, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
        if (result != null)
        {
            GetComponent<ARPrint_Manager>().LoadContent(result.Text, ARPrint_Manager.ContentType.qrContent);
        }
    }

    public void Enable()
    {
        mEnabled = true;
    }

    public void Disable()
    {
        mEnabled = false;
    }
}
