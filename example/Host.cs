/*
 * Builds one scene object that carries every ARPrint component, gives those components the objects
 * and labels they expect, and sends Awake and then Start. After that it reads commands from
 * standard input. Each command sets one frame's camera or input state, or calls a button handler
 * directly. Update and LateUpdate then run, the per-frame input is cleared so it lasts exactly one
 * frame, and State() prints a one-line summary. Reading stops at end of input or once
 * Application.quitting has fired.
 */
using System;
using System.IO;
using UnityEngine;
using Vuforia;
using ZXing;
using ZXing.Common;

/// <summary>
/// The host's part, as the engine would play it: builds the scene, starts it, and runs one frame after each
/// command from standard input, then prints what the scene shows.
/// </summary>
public class Host
{
    public static readonly string DefaultServer =
        new Uri(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/server"))).AbsoluteUri;

    public readonly GameObject scene = new GameObject("ARPrint");
    public readonly ARPrint_Manager manager;
    /// <summary>
    /// Set by the Application.quitting handler added in the constructor; Run returns its negation.
    /// </summary>
    private bool mQuit;

    public Host(string serverPath)
    {
        // One image target is shared by the AR, 2D and Video components, so all of them parent
        // their content to the same object.
        GameObject imageTarget = new GameObject("ImageTarget");
        manager = scene.AddComponent<ARPrint_Manager>();
        manager.serverPath = serverPath;
        manager.modeToggleButton = new GameObject("ModeToggleButton");
        // Both buttons start hidden, and the "toggle" and "fullscreen" commands act only while a
        // button is active, so they do nothing until something in the scene shows it.
        manager.modeToggleButton.SetActive(false);
        manager.modeLabel = manager.modeToggleButton.AddComponent<UILabel>();
        manager.modeLabel.text = "Pop out material";
        manager.videoToggleButton = new GameObject("VideoToggleButton");
        manager.videoToggleButton.SetActive(false);
        scene.AddComponent<ARPrint_Interface>();
        scene.AddComponent<ARPrint_AR>().imageTarget = imageTarget;
        scene.AddComponent<ARPrint_3D>().popoutAnchor = new GameObject("PopoutAnchor");
        scene.AddComponent<ARPrint_2D>().imageTarget = imageTarget;
        scene.AddComponent<ARPrint_Video>().imageTarget = imageTarget;
        UILabel card = new GameObject("Businesscard").AddComponent<UILabel>();
        card.gameObject.SetActive(false);
        scene.AddComponent<ARPrint_Businesscard>().cardLabel = card;
        // Before ARPrint_Weblink, which GetComponent<ARPrint_Webpage>() would find as well.
        scene.AddComponent<ARPrint_Webpage>();
        scene.AddComponent<ARPrint_Weblink>();
        scene.AddComponent<ARPrint_Analytics>().googleAnalytics = scene.AddComponent<GoogleAnalyticsV4>();
        scene.AddComponent<ARPrint_VuforiaTracker>();
        scene.AddComponent<ARPrint_QRCodeTracker>();
        // Added last, so SendMessage reaches its Start after every ARPrint component's Start; in
        // the stub that Start fires the callbacks registered with RegisterVuforiaStartedCallback.
        scene.AddComponent<VuforiaBehaviour>();
        Application.quitting += () => mQuit = true;

        // Every component gets Awake before any gets Start, as in the engine; only components on
        // the scene object receive these, not the button, card or target objects.
        scene.SendMessage("Awake");
        scene.SendMessage("Start");
        Console.WriteLine(State());
    }

    public static void Main(string[] args)
    {
        // A first argument replaces the server URL.
        Host host = new Host(args.Length > 0 ? args[0] : DefaultServer);
        string line;
        // Run is called only for a line that was read, and the loop ends when it returns false
        // after a quit.
        while ((line = Console.ReadLine()) != null && host.Run(line))
        {
        }
    }

    // Runs one command and one frame after it; false once the app has quit.
    public bool Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;

        switch (words[0])
        {
            case "target": CameraDevice.Instance.TargetInView = argument; break;
            // Draws the text as a QR image, which ARPrint_QRCodeTracker decodes in the coming
            // Update.
            case "qr": CameraDevice.Instance.CameraImage = DrawQRCode(argument); break;
            case "back": Input.keyDown = KeyCode.Escape; break;
            // Calls the current interface's back handler as a click would; this needs an interface
            // to have finished loading.
            case "uiback": scene.GetComponent<ARPrint_Interface>().Interface.OnBackButtonClicked(); break;
            case "tap": Input.touchCount = 1; break;
            case "toggle": if (manager.modeToggleButton.activeSelf) manager.OnModeToggleButtonClicked(); break;
            case "fullscreen": if (manager.videoToggleButton.activeSelf) manager.OnFullscreenVideoClicked(); break;
            case "link": manager.OpenLink(argument); break;
            case "pause": VuforiaBehaviour.Instance.OnApplicationPause(true); break;
            case "resume": VuforiaBehaviour.Instance.OnApplicationPause(false); break;
            // An unknown command still runs a frame and prints the state.
            default: Console.WriteLine("Unknown command: " + command); break;
        }

        scene.SendMessage("Update");
        scene.SendMessage("LateUpdate");
        // Clearing the camera and input here limits each input to this one frame, so a held target
        // or key is not seen again next frame.
        CameraDevice.Instance.TargetInView = null;
        CameraDevice.Instance.CameraImage = null;
        Input.keyDown = KeyCode.None;
        Input.touchCount = 0;
        Console.WriteLine(State());
        return !mQuit;
    }

    public string State()
    {
        ARPrint_AR ar = scene.GetComponent<ARPrint_AR>();
        // The AR part names the model's parent, which is ImageTarget on the page and PopoutAnchor
        // once popped out; the parts are always listed in this fixed order.
        string open = (ar.Visible ? " ar on " + ar.Model.transform.parent.gameObject.name : string.Empty)
            + (scene.GetComponent<ARPrint_2D>().Visible ? " 2d" : string.Empty)
            + (scene.GetComponent<ARPrint_Video>().Visible ? " video" : string.Empty)
            + (scene.GetComponent<ARPrint_Businesscard>().Visible ? " businesscard" : string.Empty)
            + (scene.GetComponent<ARPrint_Webpage>().Visible ? " webpage" : string.Empty)
            + (scene.GetComponent<ARPrint_Weblink>().Visible ? " weblink" : string.Empty);
        // For example "[Car] open: ar on ImageTarget | mode button: Pop out material | video
        // button: hidden"; the mode button shows its label text only while active.
        return "[" + scene.GetComponent<ARPrint_Interface>().Interface.titleLabel.text + "] open:" + open
            + " | mode button: " + (manager.modeToggleButton.activeSelf ? manager.modeLabel.text : "hidden")
            + " | video button: " + (manager.videoToggleButton.activeSelf ? "shown" : "hidden");
    }

    private static Vuforia.Image DrawQRCode(string text)
    {
        // A 160 by 160 pixel image, large enough for the short texts the tests encode; the reader
        // gets its pixels with the same width and height.
        BarcodeWriterPixelData writer = new BarcodeWriterPixelData
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new EncodingOptions { Width = 160, Height = 160 }
        };
        ZXing.Rendering.PixelData drawing = writer.Write(text);
        return new Vuforia.Image { Pixels = drawing.Pixels, Width = drawing.Width, Height = drawing.Height };
    }
}
