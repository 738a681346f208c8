/// <summary>
/// The video part of the content JSON.
/// </summary>
public class ARPrint_VideoData
{
    public string Url;
}
