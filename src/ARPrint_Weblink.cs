/// <summary>
/// A link from the content, opened over it like a web page.
/// </summary>
public class ARPrint_Weblink : ARPrint_Webpage
{
}
