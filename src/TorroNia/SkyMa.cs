/*
 * Switches the sky to a preset chosen by name and then fades the lighting toward it over the
 * following frames. SetSky picks the first preset whose grid matches, sets the skybox at once and
 * starts the fade. Update then moves the ambient colour, light colours and ambient intensity
 * toward the preset each frame until the fade ends. Presets are edited in the inspector through
 * the serializable data classes.
 */
using System;
using System.Collections.Generic;
using TorroNia;
using TorroNia.Attribute;
using UnityEngine;
namespace TorroNia
{
    public class SkyMa : MaMono<SkyMa>
    {
        public List<SkyData> datas = new List<SkyData>();
        private SkyData data;
        private bool isLerp = false;
        private float counter;
        [Serializable]
        public class SkyData
        {
            public string grid;
            public Material sky;
            public List<SkyDataPoint> data = new List<SkyDataPoint>();
            public float time = 3;
        }
        [Serializable]
        public class SkyDataPoint
        {
            public int id;
            public Light light;
            public Color color = Color.white;
            public float strength = 0.5f;
        }
        void Start()
        {

        }
        void Update()
        {
            if (!isLerp || null == data) { return; }
            // v is time-scaled and is added once per frame, whatever the number of points, so
            // the blend stops after about 1 s.
            float v = data.time * Time.deltaTime;
            counter += v;
            for (int i = 0; i < data.data.Count; i++)
            {
                SkyDataPoint skyDataPoint = data.data[i];
                if (skyDataPoint.id == 0)
                {
                    // Lerp by a fixed fraction each frame eases toward the target. For example,
                    // with time 3 at 60 fps v is 0.05, so each frame closes 5% of the remaining
                    // gap, and after the 60 frames the fade lasts about 5% of the gap is left.
                    RenderSettings.ambientSkyColor = Color.Lerp(RenderSettings.ambientSkyColor, skyDataPoint.color, v);
                }
                if (skyDataPoint.id == 1 && skyDataPoint.light != null)
                {
                    skyDataPoint.light.color = Color.Lerp(skyDataPoint.light.color, skyDataPoint.color, v);
                }
                if (skyDataPoint.id == 2)
                {
                    RenderSettings.ambientIntensity = Mathf.Lerp(RenderSettings.ambientIntensity, skyDataPoint.strength, v);
                }
            }
            // Clearing data ends the fade; a later SetSky call starts a new one from the current
            // values.
            if(counter >= data.time)
            {
                isLerp = false;
                data = null;
            }
        }
        [QuickMethod]
        public void SetSky(string name)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                // Only the first matching preset is used; an unknown name leaves any running fade
                // untouched.
                if (datas[i].grid == name)
                {
                    data = datas[i];
                    isLerp = true;
                    if (null != data.sky)
                    {
                        RenderSettings.skybox = data.sky;
                    }
                    // Resetting counter gives the new preset a full fade even if another was in
                    // progress.
                    counter = 0f;
                    break;
                }
            }
        }
    }
}
