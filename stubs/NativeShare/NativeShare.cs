// Stand-in for the native share sheet: prints the text that would be shared and keeps it.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public string SharedText { get; private set; }

    public void ShareScreenshotWithText(string text)
    {
        SharedText = text;
        Debug.Log("Share: " + text);
    }
}
