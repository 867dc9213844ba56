/*
 * Builds a share message: empty input gets the default text, other input gets a suffix chosen by
 * whether the user typed it. The image overload then reverses the texture's row order and packs
 * the pixels as 8-bit RGB. It writes the result to the Steam screenshot library and tags the
 * current Steam user on it.
 */
using UnityEngine;
using Steamworks;

public class NativeSocialManager : Manager<NativeSocialManager>
{
    private string defaultMessage = "Check out this screenshot from Castaway Paradise! Play the game for free http://play.example/";
    private string actionMessage = "On Castaway Paradise. Play the game for free http://play.example/";
    private string userInputMessage = "Play the game for free http://play.example/";
    private string captionMessage = "Share this screenshot!";

    public NativeSocialManager()
    {
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public void Share(string message, bool userMessage = false)
    {
        if (string.IsNullOrEmpty(message) == true)
        {
            message = defaultMessage;
        }
        else if (userMessage == true)
        {
            message = message + userInputMessage;
        }
        else
        {
            message = message + actionMessage;
        }
    }

    public void Share(Texture2D image, string message = "", bool userMessage = false)
    {
        if (string.IsNullOrEmpty(message) == true)
        {
            message = defaultMessage;
        }
        else if (userMessage == true)
        {
            message = message + userInputMessage;
        }
        else
        {
            message = message + actionMessage;
        }

        // imgpix stays the source, while pixels receives the rows in reverse order.
        var imgpix = image.GetPixels();
        var pixels = image.GetPixels();

        var data = new byte[imgpix.Length * 3];

        var j = 0;
        var wid = image.width;
        // w starts at the first pixel of the last row. For a 4x3 image (12 pixels), output row 0
        // takes source indices 8-11, row 1 takes 4-7, and row 2 takes 0-3.
        var w = imgpix.Length - wid;

        while (j < imgpix.Length)
        {
            for (int i = 0; i < wid; i++)
                pixels[j + i] = imgpix[w + i];
            j += wid;
            w -= wid;
        }

        int cnt = 0;
        int nu = 0;
        // Each 0..1 channel is scaled by 255 into a byte. Three bytes per pixel, with alpha
        // dropped, fill width*height*3 exactly.
        while (cnt < data.Length)
        {
            data[cnt] = (byte)(pixels[nu].r * 255);
            data[cnt + 1] = (byte)(pixels[nu].g * 255);
            data[cnt + 2] = (byte)(pixels[nu].b * 255);
            cnt += 3;
            nu += 1;
        }

        // The returned handle identifies this screenshot, so the local user is tagged on it.
        ScreenshotHandle handle = SteamScreenshots.WriteScreenshot(data, (uint)data.Length, image.width, image.height);
        SteamScreenshots.TagUser(handle, SteamUser.GetSteamID());
    }
}
