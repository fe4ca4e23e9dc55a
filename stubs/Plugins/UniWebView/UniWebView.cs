// Stand-in for UniWebView, the phone's native web view: it renders no page. While shown (and its object active) the
// console's screen print names the address it loaded, and the console's `web <path>` command stands in for the page
// sending "uniwebview://<path>"; the back key (Escape) closes it.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    /// <summary>Raised when the page sends a "uniwebview://path?args" message.</summary>
    public event MessageReceivedDelegate OnMessageReceived;

    public RectTransform ReferenceRectTransform { get; set; }

    public string Url { get; private set; }

    bool shown;

    /// <summary>Shown and not hidden with its object: what the screen shows over the app.</summary>
    public bool Visible => shown && gameObject.activeInHierarchy;

    public void Load(string url, bool skipEncoding = false) => Url = url;

    public void Show() => shown = true;

    // As the plug-in on Android: the phone's back key (Unity's Escape) closes a shown web view.
    void Update()
    {
        if (Visible && Input.GetKeyDown(KeyCode.Escape)) Destroy(this);
    }

    /// <summary>The page sends a message, e.g. "uniwebview://move".</summary>
    public void Send(string rawMessage) => OnMessageReceived?.Invoke(this, new UniWebViewMessage(rawMessage));
}

public struct UniWebViewMessage
{
    /// <summary>"uniwebview://move?a=1" has the path "move".</summary>
    public UniWebViewMessage(string rawMessage)
    {
        var rest = rawMessage.Substring(rawMessage.IndexOf("://") + 3);
        Path = rest.Split('?')[0];
    }

    public string Path { get; }
}
