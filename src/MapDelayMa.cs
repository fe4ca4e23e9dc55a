/*
 * Throttles model downloads. Callers queue a URL, guid and callback with Add, and each time
 * timeCount seconds have built up, Update sends at most sendCount waiting entries. Requests come
 * from a fixed pool of sendHttpCount HTTPRequest objects filled in Awake. When the pool is empty,
 * sending pauses until a callback puts a request back into circleRequest, as MapFileMa.OnPack
 * does. Sent entries are set to null in HTTPs after each batch, and later passes skip them.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapDelayMa : TorroNia.SingletonMono<MapDelayMa> {

    public class HTTPDelay {
        public bool isSend;
        public HTTPRequest http;
        public Uri url;
        public string guid;
        public OnRequestFinishedDelegate onPack;
    }

    public List<HTTPDelay> HTTPs = new List<HTTPDelay>();

    /// <summary>
    /// Seconds between batches, compared against timeCounter accumulated from Time.deltaTime.
    /// </summary>
    [Header("间隔时间发送")]
    public float timeCount = 0.1f;
    /// <summary>
    /// Batch size limit, compared against the float sendCounter.
    /// </summary>
    [Header("发送个数")]
    public float sendCount = 2;
    private float timeCounter;
    private float sendCounter;

    public Queue<HTTPRequest> circleRequest = new Queue<HTTPRequest>();
    /// <summary>
    /// Pool size; no more than this many requests can be out at once.
    /// </summary>
    int sendHttpCount = 5;

    public void Awake() {
        base.Awake();
        for (int i = 0; i < sendHttpCount; i++) {
            // Each pooled request starts with this URI, and GetRequest replaces it before every
            // send.
            circleRequest.Enqueue( new HTTPRequest(new System.Uri("http://map-api.example/api/initmap")));
        }
    }

    public void OnDestroy() {
        base.OnDestroy();
        circleRequest.Clear();
        HTTPs.Clear();
    }

    /// <summary>
    /// Entries are not merged, so the same URL added twice is requested twice.
    /// </summary>
    public void Add(Uri url,string guid,OnRequestFinishedDelegate onPack) {
        HTTPDelay http = new HTTPDelay();
        http.isSend = false;
        http.url = url;
        http.guid = guid;
        http.onPack = onPack;
        HTTPs.Add(http);
    }

    public void Update() {
        timeCounter+= Time.deltaTime;

        // Example: with timeCount 0.1 and sendCount 2, five waiting entries go out 2, 2 and 1 on
        // three successive ticks, if the pool has requests free.
        if(timeCounter >= timeCount) {
            for (int i = 0; i < HTTPs.Count; i++) {
                if (HTTPs[i] != null) {

                    if(sendCounter >= sendCount) {
                        break;
                    }

                    HTTPDelay delay = HTTPs[i];

                    // With the pool empty, the batch ends and this entry stays queued for a later
                    // tick.
                    delay.http = GetRequest(delay.url, delay.onPack);
                    if (delay.http == null) {
                        break;
                    }

                    delay.http.Callback = delay.onPack;
                    // Clears the fields left from the request's previous use, so only this entry's
                    // guid is sent.
                    delay.http.ClearForm();
                    delay.http.AddField("guid", delay.guid);
                    delay.http.Send();
                    Debug.Log("请求地图模型");
                    delay.isSend = true;
                    sendCounter++;
                }
            }
            // Both counters reset after every tick, even when the batch stopped early.
            timeCounter = 0;
            sendCounter = 0;

            for (int i = 0; i < HTTPs.Count; i++) {
                if (HTTPs[i] != null && HTTPs[i].isSend) {
                    HTTPs[i] = null;
                }
            }

        }
    }

    /// <summary>
    /// Dequeues the oldest pooled request and points it at url, or returns null when none are left.
    /// The request is gone from the pool until someone enqueues it again.
    /// </summary>
    public HTTPRequest GetRequest(Uri url, OnRequestFinishedDelegate onPack) {
        if(circleRequest.Count <= 0) {
            return null;
        }
        HTTPRequest request = circleRequest.Dequeue();
        request.Uri = url;
        return request;
    }

}
