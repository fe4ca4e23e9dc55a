using TorroNia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tapping this object opens a new video player panel for the given url.
/// </summary>
public class UICVideoBtn : MonoBehaviour
{
    private string url;
    public GameObject videoPanel;
    private Button videoBtn;

    public string URL { set => url = value; }

    void Start()
    {
        try
        {
            videoBtn = gameObject.AddComponent<Button>();
            // AddComponent returns null, without throwing, when a Button is already present, so
            // that existing Button is used instead.
            if (videoBtn == null)
            {
                videoBtn = GetComponent<Button>();
            }
        }
        catch
        {
            videoBtn = GetComponent<Button>();
        }
        videoBtn.onClick.AddListener(OnVideoBtn);
    }

    private void OnVideoBtn()
    {
        // A new panel is created on every tap; the panel destroys itself when its back button is
        // pressed.
        GameObject go = Instantiate(videoPanel, UIMa.GetUILayer(UILayer.Popup).rt);
        go.GetComponent<UICVideoPlay>().Init(url);
    }
}
