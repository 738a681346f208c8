using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The content of a scanned page, parsed from its JSON. A key left out leaves that part null.
/// </summary>
public class ARCalendarData
{
    public string Company;
    public string Title;
    public string UserInterface;
    public Vector3 ContentARRotation;
    public Vector3 Content3DRotation;
    public bool AllowPopout;
    public string ContentAR;
    public string Content2D;
    public ARPrint_VideoData VideoData;
    public ARPrint_BusinesscardData BusinessCard;
    public string ContentWebpage;

    public ARCalendarData(string metadata)
    {
        JsonConvert.PopulateObject(metadata, this);
    }
}
