/*
 * Spreads queued callbacks across frames. Each time the timer reaches time seconds, Update runs up
 * to count callbacks from the queue in arrival order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia
{
    public class AverageInstance : MaMono<AverageInstance>
    {
        public Queue<AverageInstanceInfo> infos = new Queue<AverageInstanceInfo>();
        public float time = 0.1f;
        public int count = 5;

        public float timeCounter = 0f;
        private int counter = 0;

        public void Add(AverageInstanceInfo info)
        {
            infos.Enqueue(info);
        }
        public void Update()
        {
            timeCounter += Time.deltaTime;
            if (timeCounter >= time)
            {
                timeCounter = 0f;
                if (infos.Count > 0)
                {
                    // With count 5 and 12 queued items, successive ticks run 5, 5, then 2. The
                    // timer resets to zero, dropping any overshoot.
                    while (counter < count)
                    {
                        counter++;
                        if (infos.Count > 0)
                        {
                            AverageInstanceInfo info = infos.Dequeue();
                            info.onComplete(info.arg);
                        }
                    }
                    counter = 0;
                }
            }


        }

    }

    public class AverageInstanceInfo
    {
        public object arg;
        /// <summary>
        /// Receives arg when its entry is dequeued.
        /// </summary>
        public Action<object> onComplete;
    }

}
