/*
 * Requests home-screen data from the server and keeps the results for the UI. Each public method
 * clears the inherited dic, fills it and calls HTTPMa.I.SendHTTP. The matching callback turns the
 * returned JsonData back into JSON text and maps it onto a data class with JsonUtility. Carousel
 * results then start texture downloads, and sign data raises an event for listeners.
 */
using BestHTTP;
using BestHTTP.JSON.LitJson;
using System;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using Data;

namespace Ma
{
    public class HomeMa : BaseLogicMa<HomeMa>
    {
        int wallTextureCount;
        public CoverJson coverImg;
        public HomeWallImgListJson wallList = new HomeWallImgListJson();
        public List<Texture> wallTextures = new List<Texture>();
        public SignJson sign;

        private HomeMa()
        {

        }

        public void GetCarouselMap()
        {
            // Clears any entries left in the shared dictionary; SendHTTP also clears it after
            // copying.
            dic.Clear();
            HTTPMa.I.SendHTTP("api/getCarouselMap", dic, OnGetCarouselMap, BestHTTP.HTTPMethods.Get);
        }

        /// <summary>
        /// 获取用户签到信息
        /// </summary>
        public void GetUerSignData()
        {
            dic.Clear();
            HTTPMa.I.SendHTTP("api/uerSignGet", dic, OnGetUerSign, BestHTTP.HTTPMethods.Get);
        }

        /// <summary>
        /// 验证用户签到
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        public void UserDaySign(int year, int month, int day)
        {
            // Sent as POST form fields, to which SendHTTP adds the signature fields.
            dic.Clear();
            dic.Add("year", year.ToString());
            dic.Add("month", month.ToString());
            dic.Add("day", day.ToString());
            HTTPMa.I.SendHTTP("api/userSign", dic, OnUserDaySign, BestHTTP.HTTPMethods.Post);
        }

        public void GetCoverPhoton()
        {
            dic.Clear();
            HTTPMa.I.SendHTTP(
             "api/getCoverPhoto",
                dic,
                OnGetCoverPhoton
                , BestHTTP.HTTPMethods.Post
                );
        }

        void OnGetCarouselMap(JsonData obj)
        {
            var result = obj["result"];
            // JsonUtility needs JSON text, so the parsed JsonData is serialised again with ToJson.
            wallList = JsonUtility.FromJson<HomeWallImgListJson>(obj.ToJson());
            wallTextureCount = 0;
            wallTextures.Clear();
            for (int i = 0; i < wallList.result.Count; i++)
            {
                // An empty URL passes null straight to the handler, so the count still advances
                // for that entry.
                if (wallList.result[i].slideshow_url != "")
                    HTTPMa.I.DownloadTexture(wallList.result[i].slideshow_url, OnDownWallTexture);
                else
                    OnDownWallTexture(null);
            }
        }

        void OnGetUerSign(JsonData obj)
        {
            Debug.Log(obj.ToJson());
            sign = JsonUtility.FromJson<SignJson>(obj.ToJson());
            EventMa.Notify(SignDataArgs.EventId);
        }

        void OnUserDaySign(JsonData obj)
        {
            Debug.Log(obj.ToJson());
            // The server message is shown and the sign UI opens whatever the status was.
            UIPopTool.ShowPop(Convert.ToString(obj["message"]));
            UIMa.ShowUI(EUI.UISign);
        }

        public void OnGetCoverPhoton(JsonData obj)
        {
            Debug.Log(obj.ToJson());
            coverImg = JsonUtility.FromJson<CoverJson>(obj.ToJson());
        }

        /// <summary>
        /// Textures are appended in completion order, with cached ones arriving first. The event
        /// fires only once a callback has come for every entry, so a download that never calls back
        /// keeps it from firing.
        /// </summary>
        void OnDownWallTexture(Texture t)
        {
            wallTextureCount++;
            wallTextures.Add(t); 
            if (wallTextureCount == wallList.result.Count)
            {
                EventMa.Notify(HomeWallImgArgs.EventId);
            }
        }

        public class HomeWallImgArgs : BaseEventArgs
        {
            /// <summary>
            /// The id is the type's hash code, which is distinct within one run.
            /// </summary>
            public static readonly int EventId = typeof(HomeWallImgArgs).GetHashCode();
        }

        public class SignDataArgs : BaseEventArgs
        {
            public static readonly int EventId = typeof(SignDataArgs).GetHashCode();
        }
    }
}
