/// <summary>
/// The business card part of the content JSON: the name of its contact file.
/// </summary>
public class ARPrint_BusinesscardData
{
    public string Contact;
}
