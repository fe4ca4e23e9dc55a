/*
 * Attribute holding a scene name and a deleteGO flag, which the constructor leaves false unless
 * given.
 */
using System;
using UnityEngine;

namespace TorroNia
{
    public class DesignateSceneInit : System.Attribute
    {
        public string sceneName;
        public bool deleteGO;

        public DesignateSceneInit(string sceneName,bool deleteGo=false)
        {
            deleteGO = deleteGo;
            this.sceneName = sceneName;
        }
    }
}
