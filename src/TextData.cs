using System;

/// <summary>
/// The theme's texts as the native text editor sends and returns them in JSON.
/// </summary>
[Serializable]
public class TextData
{
    public string[] data;
    public string Bdate;
    public string Bmonth;
}
