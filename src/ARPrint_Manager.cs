/*
 * Coordinates AR print content for one scene object: it pauses the Vuforia and QR trackers, builds
 * content from JSON metadata or a scanned QR string, and restores scanning when the user goes
 * back. Content comes from sibling components looked up on the same GameObject: the user
 * interface, AR, 3D, 2D, video, webpage, weblink, business card and analytics. Write-only setter
 * properties each create one kind of content and then record an analytics entry. The mTitle list
 * is a navigation stack that decides what Back and Escape do and what the interface shows. Helper
 * methods build server URLs, most with a per-platform folder and a random query suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ARPrint_Manager : MonoBehaviour 
{
    /// <summary>
    /// Interface states; nothing in this class reads or changes mInterfaceMode.
    /// </summary>
    public enum InterfaceMode
    {
        ScanMode,
        MainTargetMode,
        SubTargetMode
    }
	  
    /// <summary>
    /// Selects how LoadContent reads its metadata string: JSON is parsed as ARCalendarData, while
    /// QR text is matched by its prefix.
    /// </summary>
    public enum ContentType
    {
        jsonContent,
        qrContent
    }

    
    //identify server url
    public string serverPath = string.Empty;
    
    private bool inARMode = true;
	  
    public GameObject loadingGameObject;
    public GameObject blockedGameObject;
    public GameObject modeToggleButton;
    public GameObject videoToggleButton;
	public UILabel modeLabel;
	public UILabel videoLabel;

	private ARCalendarData arCalendarData;

	private bool mTrackingdataLoading = false;

	public InterfaceMode mInterfaceMode = InterfaceMode.ScanMode;

    private string mLinkURL = string.Empty;
    private string mQRCode;

    /// <summary>
    /// Company name passed to analytics. It is "Default" until JSON content sets it, or "QR Code"
    /// once a QR is loaded.
    /// </summary>
    private string mGoogleAnalyticsCompany = "Default";

    /// <summary>
    /// Navigation stack of titles. Index 0 is the scan placeholder. Count 1 means scanning, 2 means
    /// content is open, and more than 2 means a weblink was opened over the content. The whole list
    /// is passed to the interface on every refresh.
    /// </summary>
    private List<string> mTitle = new List<string> {"Searching..."};

    /// <summary>
    /// Set from JSON content and cleared by EnableScan. It decides whether ARTargetInitiated may
    /// show the mode toggle button.
    /// </summary>
    private bool mAllowPopout = false;

    private void Awake()
    {
       // Subscribes to the interface component's events before Start. If the component is absent,
       // the exception is swallowed and this class gets no ready or error callbacks.
       try
       {
        zalviroInterface.InterfaceReady += onInterfaceReady;
        zalviroInterface.UserInterfaceError += onUserInterfaceError;
       }
       catch
       {
         
       }
    }

    void Start () 
    {
        // Auto focus is set when Vuforia starts and again on each resume, because the camera focus
        // mode does not persist across those events.
        Vuforia.VuforiaBehaviour.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        Vuforia.VuforiaBehaviour.Instance.RegisterOnPauseCallback(OnVuforiaPaused);
    }
    
    void LateUpdate() {
    
    if (Input.GetKeyDown(KeyCode.Escape))
      {
          // Escape acts like Back while anything is stacked over the placeholder title. Only at
          // the base level does it quit the application.
          if (mTitle.Count > 1) 
          {
              onBackClicked();
          }
          else
          {
             Application.Quit();
          }
      }
            
      //tap to focus
      if( Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Began)
      {
         // A single new touch asks for continuous autofocus again, so the camera refocuses on each
         // tap.
         Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
      }

    }
        
    public void LoadContent(string metadata, ContentType contentType)
    {     
        // Trackers are paused before any content is built, so no new target can start a second
        // load. The default branch is the only path here that turns them back on.
        DisableScan();  
        
        //ARIS-357 & ARIS-349
        switch (contentType)
        {
            case ContentType.jsonContent:        
                LoadJsonContent(metadata);        
                break;
            case ContentType.qrContent:        
                loadQRContent(metadata);        
                break;
            default:
                Debug.Log("Unknown content type, cancel content load and re-activate scan");
                EnableScan();  
                break;
        }
    }

    /// <summary>
    /// The order matters. Company and title must be set before the setters run, because setAR,
    /// set2D and setBusinessCard log the company with the last entry of mTitle. Each setter ignores
    /// a null or empty value, so only the content kinds present in the JSON are created.
    /// </summary>
    private void LoadJsonContent (string metadata)
    {    
        arCalendarData = new ARCalendarData(metadata);        
        Debug.Log("Meta data parsed");

        mGoogleAnalyticsCompany = arCalendarData.Company;
        mTitle.Add(arCalendarData.Title);
        
        zalviroInterface.Create(arCalendarData.UserInterface);        
        zalviroAR.Rotation = arCalendarData.ContentARRotation;
        zalviro3D.Rotation = arCalendarData.Content3DRotation;        
        mAllowPopout = arCalendarData.AllowPopout;
        setAR = arCalendarData.ContentAR;   
        set2D = arCalendarData.Content2D;
        Video = arCalendarData.VideoData;        
        setBusinessCard = arCalendarData.BusinessCard;
        WebPage = arCalendarData.ContentWebpage;
    }
    
    public void loadQRContent (string metadata)
    {         
        // Web and map QR codes become webpages, and the webpage setter logs the URL itself, so
        // adding the title afterwards does not change the analytics entry. The interface is then
        // created with an empty string.
        mGoogleAnalyticsCompany = "QR Code";  
        string QRCodeType = metadata;          
        
        if (metadata.Contains(@"http://") || metadata.Contains(@"https://"))
        {
            WebPage = metadata;
        }
        else if (metadata.Contains(@"geo:"))
        {
            // A geo: payload has its prefix replaced with loc: and is appended as the query of a
            // map search URL. For example, "geo:52.1,4.3" becomes the query "loc:52.1,4.3".
            WebPage = @"http://maps.google.com/maps?q=" + metadata.Replace(@"geo:",@"loc:");
        }        
        else
        {        
            // Unrecognised text creates no content, but it is still pushed as a title, so Back
            // must be used to return to scanning.
            QRCodeType = "Unknown QR Code";          
            SaveToGoogleAnalytics("Unknown QR Code",metadata);
        }
        
        mTitle.Add(QRCodeType);
        zalviroInterface.Create(string.Empty);
    }
    
    /// <summary>
    /// Each access repeats the component lookup, so results are never cached across scene changes.
    /// </summary>
    private ARPrint_Interface zalviroInterface
    {
        get { return gameObject.GetComponent<ARPrint_Interface>(); }
    }
    
    private ARPrint_AR zalviroAR
    {
        get { return gameObject.GetComponent<ARPrint_AR>(); }
    }
    
    private ARPrint_3D zalviro3D
    {
        get { return gameObject.GetComponent<ARPrint_3D>(); }
    }
    
    private ARPrint_Weblink arPrintWebLink
    {
        get 
        {
            try
            {
                return gameObject.GetComponent<ARPrint_Weblink>();
            }
            catch
            {
                return null;
            }
        }
    }  
    
    private ARPrint_Webpage arPrintWebPage
    {
        get 
        {
            try
            {
                return gameObject.GetComponent<ARPrint_Webpage>();
            }
            catch
            {
                return null;
            }
        }
    }  
    
    private ARPrint_2D arPrint2D
    {
        get 
        {
            try
            {
                return gameObject.GetComponent<ARPrint_2D>();
            }
            catch
            {
                return null;
            }
        }
    }  
    
    private ARPrint_AR arPrintAR
    {
        get 
        {
            try
            {
                return gameObject.GetComponent<ARPrint_AR>();
            }
            catch
            {
                return null;
            }
        }
    }  
    
    private ARPrint_Video arPrintVideo
    {
        get 
        {
            try
            {
                return gameObject.GetComponent<ARPrint_Video>();
            }
            catch
            {
                return null;
            }
        }
    }  
    
    private ARPrint_Businesscard arPrintBusinesscard
    {
        get 
        {
            try
            {
                return gameObject.GetComponent<ARPrint_Businesscard>();
            }
            catch
            {
                return null;
            }
        }
    }  

    /// <summary>
    /// Base folder for JSON files. Unlike most other helpers, getJsonPath adds no platform folder.
    /// </summary>
    public string jsonPath
    {
        get
        {
            return System.IO.Path.Combine(serverPath, "JsonFiles");
        }
    }
    
    public string interfacePath(string url)
    {
        // Gives the same result shape as convertUIToServerPath: serverPath/UserInterface/url, with
        // the platform folder inserted before the file name and a cache-busting suffix added.
        return GetPlatformSpecificURL(System.IO.Path.Combine(System.IO.Path.Combine(serverPath, "UserInterface"), url)) + NoCache;
    }

    public string convertUIToServerPath(string localURL)
    {
        string fullURL = System.IO.Path.Combine(serverUIPath, localURL);       
        return GetPlatformSpecificURL(fullURL) + NoCache;        
    }
    
    public string getJsonPath(string url)
    {
        return System.IO.Path.Combine(jsonPath, url) + NoCache;
    }
    
    public string getContentPath(string url)
    {
      string fullURL = System.IO.Path.Combine(serverContentPath, url);        
      return GetPlatformSpecificURL(fullURL) + NoCache;       
    }
    
    public string getVideoPath(string url)
    {
        // Absolute URLs are returned unchanged. Relative ones are joined to serverPath/Video, with
        // no platform folder and no NoCache suffix.
        if (url.Contains ("http://") || url.Contains ("https://"))
        {
            return url;
        }
        
        return System.IO.Path.Combine(serverVideoPath, url);
    }
    
    public string get2DContentPath(string url)
    {  
        string fullURL = System.IO.Path.Combine(serverContentPath, url);

      return GetPlatformSpecificURL(fullURL) + NoCache;
    }
    
    public string getContactPath(string url)
    {
        // Contact paths are plain joins with no platform folder and no NoCache suffix.
        return System.IO.Path.Combine(serverContactPath, url);
    }
    
    
    private string serverUIPath
    {
        get
        {
            return System.IO.Path.Combine(serverPath, "UserInterface");
        }
    }

    private string serverContentPath
    {
        get
        {
            return System.IO.Path.Combine(serverPath, "Content");
        }
    }
    
    private string serverImagePath
    {
        get
        {
            return System.IO.Path.Combine(serverPath, "Image");
        }
    }

    public string serverVideoPath
    {
        get
        {
            return System.IO.Path.Combine(serverPath, "Video");
        }
    }
    
    public string serverContactPath
    {
        get
        {
            return System.IO.Path.Combine(serverPath, "Contact");
        }
    }

    private bool SubTargetsVisible
    {
        get
        {
            return false;
        }
    }
    
    private bool arPrintWebLinkVisible
    {
        get
        {
            try
            {
                // Returns false whenever the lookup or the Visible read throws, so onBackClicked
                // can test each content kind without checking for null first.
                return arPrintWebLink.Visible;
            }
            catch
            {
                return false;
            }
        }
    }  
    
    private bool arPrintWebPageVisible
    {
        get
        {
            try
            {
                return arPrintWebPage.Visible;
            }
            catch
            {
                return false;
            }
        }
    }  
    private bool arPrint2DVisible
    {
        get
        {
            try
            {
                return arPrint2D.Visible;
            }
            catch
            {
                return false;
            }
        }
    }  
    private bool arPrintARVisible
    {
        get
        {
            try
            {
                return arPrintAR.Visible;
            }
            catch
            {
                return false;
            }
        }
    }
    private bool arPrintVideoVisible
    {
        get
        {
            try
            {
                return arPrintVideo.Visible;
            }
            catch
            {
                return false;
            }
        }
    }
    
    private bool arPrintBusinesscardVisible
    {
        get
        {
            try
            {
                return arPrintBusinesscard.Visible;
            }
            catch
            {
                return false;
            }
        }
    }
  

    public string NoCache
    {
        get
        {
            // A random float in the query makes each request URL unique, for example
            // "?NoCache=0.4271", so cached copies are not reused. Each read gives a new value.
            return "?NoCache=" + UnityEngine.Random.value;
        }
    }
    
    private string GetPlatformSpecificURL (string URL)
    {
        string fileName = string.Empty;
        string folderName = string.Empty;
        
        // Backslashes are normalised first, since Path.Combine may join with '\' on Windows. The
        // split then happens at the last '/'.
        URL = URL.Replace('\\', '/');
        int lastIndex = URL.LastIndexOf('/');
        
        // The file name is everything after the last '/', and the folder keeps that slash. For
        // example, "srv/Content/pack.unity3d" on Android becomes
        // "srv/Content/Android/pack.unity3d".
        if (lastIndex > -1 && lastIndex < URL.Length)
        {
            fileName = URL.Substring(lastIndex + 1);
            folderName = URL.Remove(lastIndex + 1);
        }
        else if (lastIndex > -1)
        {
            folderName = URL;
        }
        
        switch (Application.platform)
        {    
            

            case RuntimePlatform.IPhonePlayer:
                return folderName + "iOS/" + fileName;

            case RuntimePlatform.OSXEditor:
                return folderName + "Editor/" + fileName;

            case RuntimePlatform.WindowsEditor:
                return folderName + "Editor/" + fileName;

            case RuntimePlatform.WindowsPlayer:
                return folderName + "PC/" + fileName;

            case RuntimePlatform.Android:
                return folderName + "Android/" + fileName;

            // Platforms not listed here get an empty URL.
            default:
                return string.Empty;
        }
               
    }
    
    public string GetAssetBundleNameFromURL(string URL)
    {               
        // The name is taken from after the last '/' and then cut at the last ".unity3d", which
        // also drops any query string after it. For example, "a/b/pack.unity3d?NoCache=0.5" gives
        // "pack".
        if (URL.Contains(@"/"))
        {
            URL = URL.Substring(URL.LastIndexOf(@"/") + 1);
        }
        
        if (URL.Contains(@".unity3d"))
        {
            URL = URL.Remove(URL.LastIndexOf(@".unity3d"));
        }
        
        return URL;
    }

    /// <summary>
    /// This and the setters below share one pattern: a null or empty value is ignored, the
    /// component's Create runs, and then analytics records the entry. Any exception is swallowed,
    /// so a missing component skips both steps.
    /// </summary>
    private string setAR
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            
            try
            {
                gameObject.GetComponent<ARPrint_AR>().Create(value);  
                SaveToGoogleAnalytics(mGoogleAnalyticsCompany,mTitle[mTitle.Count-1]);                
            }
            catch{}            
        }
    } 

    
    private string set2D
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            
            try
            {
                gameObject.GetComponent<ARPrint_2D>().Create(value);
                SaveToGoogleAnalytics(mGoogleAnalyticsCompany,mTitle[mTitle.Count-1]);          
            }
            catch{}            
        }
    }
    
    private ARPrint_BusinesscardData setBusinessCard
    {
        set
        {
            if (value == null) return;
            
            try
            {
                gameObject.GetComponent<ARPrint_Businesscard>().Create(value);  
                SaveToGoogleAnalytics(mGoogleAnalyticsCompany,mTitle[mTitle.Count-1]);          
            }
            catch{}            
        }
    }
    
    private string WebPage
    {
        //ARIS-349
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            
            try
            {   
                gameObject.GetComponent<ARPrint_Webpage>().Create(value);    
                // Webpage and weblink entries are logged with the URL, not the stacked title.
                SaveToGoogleAnalytics(mGoogleAnalyticsCompany,value);          
            }
            catch{}
        }
    }

    private string WebLink
    {
        //ARIS-349
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            
            try
            {
                gameObject.GetComponent<ARPrint_Weblink>().Create(value);   
                SaveToGoogleAnalytics(mGoogleAnalyticsCompany,value);   
            }
            catch{}
        }
    }
    
    private ARPrint_VideoData Video
    {
        set
        {
            if ( value == null ) return;
            
            try
            {
                gameObject.GetComponent<ARPrint_Video>().Create(value);               
                SaveToGoogleAnalytics(mGoogleAnalyticsCompany,value.Url);
            }
            catch { }
        }
    }
    
    private void SaveToGoogleAnalytics (string company, string title)
    {
        try
        {
            // The analytics component is optional. If it is missing, the failure is only logged to
            // the console.
            gameObject.GetComponent<ARPrint_Analytics>().Create(company,title);
        }
        catch
        {
          Debug.Log("Analytics script not available");
        }
    }
    
    
    //AR mode button functions
    
    public void OnModeToggleButtonClicked()
    {
        //AR mode : pop out the 3D models
        
        if (inARMode)
        {
            // In AR mode the 3D view is activated to pop the models out. The else branch
            // reactivates AR, and the flag flips after either branch so the next click reverses
            // it.
            gameObject.GetComponent<ARPrint_3D>().Activate();
            
             if (modeLabel)
            {
                  modeLabel.text = "Pop back material";
            }
        }
        //3D mode : pop back into the page
        else
        {
            arPrintAR.Activate();
            if (modeLabel)
            {
                  modeLabel.text = "Pop out material";
            }
        }
        
        inARMode = !inARMode;
    }
    
    public void OnFullscreenVideoClicked()
    {
        // Fails with an exception if no video component or video data is present, because none of
        // these lookups are guarded.
        StartCoroutine(PlayFullscreenVideo(getVideoPath(arPrintVideo.VideoData.Url)));
    }
    
    //Video overlay mode
    
    private IEnumerator PlayFullscreenVideo(string videoPath)
    {
        // The overlay video is paused so it does not play under the fullscreen movie. After two
        // end-of-frame waits, onBackClicked closes the content, so returning from fullscreen
        // leaves the video view too.
        arPrintVideo.Pause();
        Handheld.PlayFullScreenMovie (videoPath, Color.black, FullScreenMovieControlMode.Full);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        onBackClicked();
    }
    
    public void ARTargetInitiated()
    {
        // The mode toggle is shown only if the loaded JSON allowed popout. EnableScan hides it
        // again.
        if (mAllowPopout && modeToggleButton)
        {
            modeToggleButton.SetActive(true);
        }       
    }
    
    public void VideoTargetInitiated()
    {        
        if (videoToggleButton)
        {
            videoToggleButton.SetActive(true);
        }       
    }
    
    
    public void onBackClicked()
    {   
        //if current active ContentType is weblink
        if (mTitle.Count > 2)
        {
            arPrintWebLink.Destroy();
        }
        else
        {       
            // Only the first visible content kind is destroyed, checked in the order webpage, 2D,
            // AR, video, then business card. Scanning is then re-enabled.
            zalviroInterface.Destroy();

            if (arPrintWebPageVisible)
            {
                 arPrintWebPage.Destroy();
            }
            else if (arPrint2DVisible)
            {
                 arPrint2D.Destroy();
            }
            else if (arPrintARVisible)
            {
                 arPrintAR.Destroy();
            }
            else if (arPrintVideoVisible)
            {
                 arPrintVideo.Destroy();              
            }
            else if (arPrintBusinesscardVisible)
            {
                 arPrintBusinesscard.Destroy();
            }
            
            EnableScan();
        }
        
        // The title is popped only above the placeholder, so index 0 always stays. The interface
        // is then refreshed with the shortened list.
        if (mTitle.Count > 1)
        {
            mTitle.RemoveAt(mTitle.Count-1);
        }
        
        onInterfaceRefresh();      
    } 
    
    private void onInterfaceReady()
    {
        // The back handler is attached only after the interface reports it is ready, because its
        // Interface object may not exist before that.
        zalviroInterface.Interface.OnBackClicked += onBackClicked;  
        onInterfaceRefresh();     
    }
    
    private void onInterfaceRefresh()
    {
        zalviroInterface.Refresh(mTitle);        
    } 
    
    private void onUserInterfaceError(string message)
    {
        Debug.Log(message);
        // A failed interface build returns the app to scanning, undoing the DisableScan done by
        // LoadContent.
        EnableScan();
    }
    
    public void DisableScan()
    {    
        try
        {
            // Each tracker is handled in its own try block, so a missing component does not stop
            // the other tracker from changing state.
            GetComponent<ARPrint_VuforiaTracker>().Disable();
        }
        catch{}


        try
        {
            GetComponent<ARPrint_QRCodeTracker>().Disable();
        }
        catch{}
        

    }

    public void EnableScan()
    {
        // Resets all per-content state to its defaults before the trackers resume: toggle buttons
        // hidden, AR mode active with its label, and popout off.
        mQRCode = null;

        if (modeToggleButton)
        {
            modeToggleButton.SetActive(false);
        }
        
        if (videoToggleButton)
        {
            videoToggleButton.SetActive(false);
        }

        arPrintAR.Activate();

        if (modeLabel)
        {
             modeLabel.text = "Pop out material";                    
        }

        inARMode = true;
        mAllowPopout = false;

        try
        {
            GetComponent<ARPrint_VuforiaTracker>().Enable();
        }
        catch{}

        try
        {
            GetComponent<ARPrint_QRCodeTracker>().Enable();
        }
        catch{}      
    }
    
    public void OpenLink(string URL)
    {
        try
        {
            // The URL is pushed only if Create succeeds. The stack then has more than two titles,
            // so the next Back closes just this weblink.
            gameObject.GetComponent<ARPrint_Weblink>().Create(URL);
            mTitle.Add(URL);
            onInterfaceRefresh();      
        }
        catch{}
    }
    
    private void OnVuforiaStarted()
    {
        // Try enable continuous auto focus mode
        Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    private void OnVuforiaPaused(bool paused)
    {
        if (!paused) // resumed
        {
            // Set again auto-focus mode when app is resumed
            Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }
}
