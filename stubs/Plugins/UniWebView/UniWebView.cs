// Stand-in for UniWebView: no web page is shown here; the component keeps the address and layout it is given.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    /// <summary>Raised when the page sends a "uniwebview://path?args" message.</summary>
    public event MessageReceivedDelegate OnMessageReceived;

    public RectTransform ReferenceRectTransform { get; set; }

    public string Url { get; private set; }

    public void Load(string url, bool skipEncoding = false) => Url = url;

    public void Show() { }
}

public struct UniWebViewMessage
{
    public string Path { get; }
}
