/*
 * Loading-screen bar. The fill follows a timer over the first time seconds. Once a
 * CurrentLoadEndSceneArgs event has supplied a load operation, it follows that operation's real
 * progress and hides itself when it reaches 1. The handler is registered in Awake and removed in
 * OnDestroy, so it stays registered while the object is inactive; OnEnable resets the bar.
 */
using TorroNia;
using UnityEngine;
using UnityEngine.UI;

public class UILoad : BaseBasicsUI
{
    private CurrentLoadEndSceneArgs arg;
    public float time=5;
    private float counter;
    public Image mFill;

    public  void Start()
    {
        Canvas canvas = this.GetComponent<Canvas>();
        canvas.sortingOrder = 3000;
        canvas.overrideSorting =true;
    }

    private void Awake()
    {
        EventMa.Register<CurrentLoadEndSceneArgs>(CurrentLoadEndSceneArgs.EventId,LoadCurrentArgs);
    }

    private void OnDestroy()
    {
        EventMa.Unregister<CurrentLoadEndSceneArgs>(CurrentLoadEndSceneArgs.EventId,LoadCurrentArgs);
    }
    

    public void OnEnable()
    {
        mFill.fillAmount = 0;
        counter = 0;
    }
    

    void LoadCurrentArgs(CurrentLoadEndSceneArgs args)
    {
        arg = args;
    }
    // Update is called once per frame
    void Update()
    {
        counter += Time.deltaTime;
        float progress = counter / time;
        // The first 30% of time shows nothing: with time 5, the bar starts moving at 1.5 s.
        float fill=Mathf.Clamp( progress-0.3f,0,1);
        mFill.fillAmount =fill;
        // At 5 s with time 5, fill is 0.7, so an operation at 0.9 shows 0.9; the object hides only
        // once the operation reports 1.
        if (progress >= 1&&arg!=null&&arg.async.progress>=fill)
        {
            mFill.fillAmount = arg.async.progress;
            if (arg.async.progress >= 1)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
