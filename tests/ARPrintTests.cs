/*
 * Each test builds a fresh Host on the default server folder, since xUnit makes a new instance of
 * the class for each test. Console output is redirected to a StringWriter, so the host's state
 * lines and the stubs' Debug.Log prints can both be asserted. Run feeds commands one frame each
 * and returns only what those frames printed. Title reads the current interface's title label.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test drives the scene as the example host builds it, and reads what the host and the stand-ins print.
public class ARPrintTests
{
    private readonly StringWriter mOutput = new StringWriter();
    private readonly Host mHost;

    public ARPrintTests()
    {
        // Redirected before the Host is built, so its start-up prints, such as the focus mode and
        // the first state line, are captured.
        Console.SetOut(mOutput);
        mHost = new Host(Host.DefaultServer);
    }

    private string Run(params string[] commands)
    {
        mOutput.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            mHost.Run(command);
        }
        return mOutput.ToString();
    }

    private string Title
    {
        get { return mHost.scene.GetComponent<ARPrint_Interface>().Interface.titleLabel.text; }
    }

    [Fact]
    public void StartShowsSearchingAndFocusesOnStartAndResume()
    {
        Assert.Contains("Focus mode FOCUS_MODE_CONTINUOUSAUTO", mOutput.ToString());
        Assert.Equal("Searching...", Title);
        // The test expects that pausing prints no focus change and resuming sets continuous
        // autofocus again.
        Assert.DoesNotContain("Focus mode", Run("pause"));
        Assert.Contains("Focus mode FOCUS_MODE_CONTINUOUSAUTO", Run("resume"));
    }

    /// <summary>
    /// Each case scans one target name and expects a fragment of the state line plus one printed
    /// line, for example "card" opening both the AR model and the business card.
    /// </summary>
    [Theory]
    [InlineData("car", "[Car] open: ar on ImageTarget |", "Analytics event Motors | Car")]
    [InlineData("poster", "[Poster] open: 2d |", "Analytics event Gallery | Poster")]
    [InlineData("trailer", "[Trailer] open: video | mode button: hidden | video button: shown", "VideoPlayer plays file:///")]
    [InlineData("card", "[Dealer] open: ar on ImageTarget businesscard | mode button: hidden", "Analytics event Motors | Dealer")]
    [InlineData("shop", "[Shop] open: webpage |", "OpenURL https://example.org/shop")]
    public void ScanningAPageOpensItsContent(string target, string state, string printed)
    {
        string output = Run("target " + target);
        Assert.Contains(state, output);
        Assert.Contains(printed, output);
    }

    [Fact]
    public void ScannedContentGetsItsInterfaceRotationsAndCardText()
    {
        Run("target car");
        // The stub's Instantiate adds "(Clone)", so this name shows that the content's own
        // interface, not the default, is current.
        Assert.Equal("Calendar(Clone)", mHost.scene.GetComponent<ARPrint_Interface>().Interface.gameObject.name);
        // The model's y turn of 90 is the AR rotation the test expects for "car".
        Assert.Equal(90, mHost.scene.GetComponent<ARPrint_AR>().Model.transform.localEulerAngles.y);
        Run("back");
        Assert.Equal("Default(Clone)", mHost.scene.GetComponent<ARPrint_Interface>().Interface.gameObject.name);
        Run("target card");
        Assert.Contains("FN:Ann Dealer", mHost.scene.GetComponent<ARPrint_Businesscard>().cardLabel.text);
    }

    [Fact]
    public void QRCodesOpenLinksAndMapsAndReportTheRest()
    {
        Assert.Contains("OpenURL https://example.org", Run("qr https://example.org"));
        Assert.Contains("OpenURL see http://example.org/a", Run("back", "qr see http://example.org/a"));
        Assert.Contains("OpenURL http://maps.google.com/maps?q=loc:52.1,4.3", Run("back", "qr geo:52.1,4.3"));
        Assert.Equal("geo:52.1,4.3", Title);
        string output = Run("back", "qr hello");
        Assert.Equal("Unknown QR Code", Title);
        Assert.Contains("Analytics event Unknown QR Code | hello", output);
        Assert.Contains("open: |", output);
    }

    [Fact]
    public void JsonLeftOutOrEmptyOpensAndReportsNothingAndAMissingFileLeavesScanningOn()
    {
        string output = Run("target poster");
        Assert.DoesNotContain("OpenURL", output);
        // Exactly one analytics event is expected for the scan.
        Assert.Single(Regex.Matches(output, "Analytics event"));
        // "Could not find file" comes from the file read failing inside the WWW stub, whose error
        // is logged.
        Assert.Contains("Could not find file", Run("back", "target nothing"));
        // The same target is seen in two frames in a row, so ARPrint_VuforiaTracker treats it as
        // already loaded and does not fetch it again.
        Assert.DoesNotContain("Could not find file", Run("target nothing"));
        // Scanning still works after the failed load.
        Assert.Contains("[Car] open: ar", Run("target car"));
    }

    [Fact]
    public void BackClosesTheLinkOnTopElseTheFirstVisiblePart()
    {
        Run("target card", "link https://example.org/a");
        Assert.Contains("[Dealer] open: ar on ImageTarget businesscard |", Run("back"));
        Assert.DoesNotContain("Meta data parsed", Run("target car"));
        // Each "uiback" closes one part, the AR model before the card, and the title returns to
        // the scan interface.
        Assert.Contains("[Searching...] open: businesscard |", Run("uiback"));
        Assert.Contains("[Searching...] open: |", Run("uiback"));
        // Back with nothing open quits the application.
        Assert.Contains("Application quits", Run("back"));
    }

    [Fact]
    public void TapFocusesTheCamera()
    {
        Assert.Contains("Focus mode FOCUS_MODE_CONTINUOUSAUTO", Run("tap"));
    }

    [Fact]
    public void ModeButtonPopsTheModelOutAndBack()
    {
        Run("target car");
        // Kept as a reference because toggling re-parents the same model object rather than making
        // a new one.
        Transform model = mHost.scene.GetComponent<ARPrint_AR>().Model.transform;
        Assert.Contains("ar on PopoutAnchor | mode button: Pop back material", Run("toggle"));
        // An x turn of -90 is the pop-out rotation; toggling back restores the page rotation, with
        // a y turn of 90.
        Assert.Equal(-90, model.localEulerAngles.x);
        Assert.Contains("ar on ImageTarget | mode button: Pop out material", Run("toggle"));
        Assert.Equal(90, model.localEulerAngles.y);
    }

    [Fact]
    public void FullscreenVideoPausesPlaysAndGoesBack()
    {
        string output = Run("target trailer", "fullscreen");
        Assert.Contains("VideoPlayer pauses", output);
        Assert.Contains("Full-screen movie file:///", output);
        // EndsWith checks the final state line, after full-screen playback has closed everything.
        Assert.EndsWith("[Searching...] open: | mode button: hidden | video button: hidden" + Environment.NewLine, output);
    }

    [Fact]
    public void ScanningIsOffWhileContentIsOpenAndOnAgainAfterBack()
    {
        Run("target car", "toggle");
        // While content is open, neither a new target nor a QR code loads anything.
        Assert.DoesNotContain("Meta data parsed", Run("target shop"));
        Assert.DoesNotContain("OpenURL", Run("qr https://example.org"));
        Assert.Contains("[Searching...] open: | mode button: hidden |", Run("back"));
        Assert.Contains("OpenURL https://example.org", Run("qr https://example.org"));
        // A fresh scan shows the mode label reset to "Pop out material" after the earlier pop-out.
        Assert.Contains("[Car] open: ar on ImageTarget | mode button: Pop out material", Run("back", "target car"));
    }

    [Fact]
    public void ServerPathsJoinTheServerFoldersAndThePlatformFolder()
    {
        ARPrint_Manager manager = mHost.manager;
        string server = Host.DefaultServer;
        Assert.Equal(server + "/JsonFiles", manager.jsonPath);
        // Fetched paths end in "?NoCache=" followed by a value, unlike jsonPath itself and the
        // video and contact paths, which are compared exactly.
        Assert.StartsWith(server + "/JsonFiles/car.json?NoCache=", manager.getJsonPath("car.json"));
        Assert.StartsWith(server + "/UserInterface/Android/ui.unity3d?NoCache=", manager.interfacePath("ui.unity3d"));
        Assert.StartsWith(server + "/UserInterface/Android/ui.unity3d?NoCache=", manager.convertUIToServerPath("ui.unity3d"));
        Assert.StartsWith(server + "/Content/Android/car.unity3d?NoCache=", manager.getContentPath("car.unity3d"));
        Assert.StartsWith(server + "/Content/Android/art.unity3d?NoCache=", manager.get2DContentPath("art.unity3d"));
        Assert.Equal(server + "/Video/clip.mp4", manager.getVideoPath("clip.mp4"));
        Assert.Equal("see https://example.org/clip.mp4", manager.getVideoPath("see https://example.org/clip.mp4"));
        Assert.Equal(server + "/Contact/a.vcf", manager.getContactPath("a.vcf"));
        // The bundle name is the file name without its extension or query, so
        // ".../car.unity3d?NoCache=0.5" gives "car".
        Assert.Equal("car", manager.GetAssetBundleNameFromURL(server + "/Content/Android/car.unity3d?NoCache=0.5"));
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, "/Content/iOS/car")]
    [InlineData(RuntimePlatform.OSXEditor, "/Content/Editor/car")]
    [InlineData(RuntimePlatform.WindowsEditor, "/Content/Editor/car")]
    [InlineData(RuntimePlatform.WindowsPlayer, "/Content/PC/car")]
    [InlineData(RuntimePlatform.LinuxPlayer, null)]
    public void EachListedPlatformHasItsFolderAndOthersNone(RuntimePlatform platform, string path)
    {
        // Application.platform is static and shared by all tests, so the finally block puts
        // Android back.
        Application.platform = platform;
        try
        {
            // A platform with no folder is expected to give a path that starts directly with
            // "?NoCache=".
            Assert.StartsWith(path == null ? "?NoCache=" : Host.DefaultServer + path, mHost.manager.getContentPath("car"));
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void AnInterfaceThatFailsToLoadIsLoggedAndScanningComesBack()
    {
        // The failing interface's file name is expected in the logged error, and a later scan
        // still opens content.
        Assert.Contains("Missing.unity3d", Run("target broken"));
        Assert.Contains("[Car] open: ar", Run("target car"));
    }
}
