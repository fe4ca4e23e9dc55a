using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public static class RandomTool
    {
        /// <summary>
        /// Weighted pick. It returns the first index whose running weight sum exceeds a draw in [0,
        /// total). An empty list returns 0.
        /// </summary>
        public static int MachineRandom(List<int> list)
        {
            int totalInterval = 0;
            for (int i = 0; i < list.Count; i++)
            {
                totalInterval += list[i];
            }
            int randomNum = UnityEngine.Random.Range(0, totalInterval);
            int runningTotal = 0;
            int nextID = 0;
            for (int i = 0; i < list.Count; i++)
            {
                runningTotal = runningTotal + list[i];
                if (randomNum < runningTotal)
                {
                    nextID = i;
                    break;
                }
            }
            return nextID;
        }
        /// <summary>
        /// 生成num个不相同的随机数
        /// </summary>
        /// <param name="num">生成数字的数量</param>
        /// <param name="minValue">最小值</param>
        /// <param name="maxValue">最大值</param>
        /// <returns></returns>
        public static int[] GetRandomNum(int num, int minValue, int maxValue)
        {
            //新建随机数对象
            System.Random random = new System.Random((int)DateTime.Now.Ticks);
            //用于存储生成的数字
            int[] resultArr = new int[num];
            // Slots not yet filled hold a value below the range, so they never count as taken.
            Array.Fill(resultArr, minValue - 1);
            //生成的临时数字
            int tmp = 0;
            for (int i = 0; i <= num - 1; i++)
            {
                // Next excludes maxValue, so values fall in [minValue, maxValue).
                tmp = random.Next(minValue, maxValue);
                resultArr[i] = GetNum(resultArr, tmp, minValue, maxValue, random);
            }
            return resultArr;
        }
        /// <summary>
        /// 产生下一个数
        /// </summary>
        /// <param name="arrNum">存储产生的数字的数组</param>
        /// <param name="tmp">当前产生的临时随机数</param>
        /// <param name="minValue">数值最小值</param>
        /// <param name="maxValue">数字最大值</param>
        /// <param name="ra">随机数对象</param>
        /// <returns></returns>
        public static int GetNum(int[] arrNum, int tmp, int minValue, int maxValue, System.Random ra)
        {
            for (int i = 0; i <= arrNum.Length - 1; i++)
            {
                if (arrNum[i] == tmp)
                {
                    return GetNum(arrNum, ra.Next(minValue, maxValue), minValue, maxValue, ra);
                }
            }
            return tmp;
        }
        /// <summary>
        /// 取一定范围内的几个随机数
        /// </summary>
        /// <param name="count">取几个</param>
        /// <param name="max">最大范围</param>
        /// <returns></returns>
        public static int[] GetRandom(int count, int max)
        {
            System.Random ran = new System.Random();
            int r = ran.Next(0, max);
            int[] index = new int[count];
            for (int i = 0; i < count; i++)
            {
                // Fan draws from [1, max), so 0 is never produced. count must stay below max, e.g.
                // max 4 allows at most 3 values, or Fan keeps recursing.
                r = Fan(max, index);
                index[i] = r;
            }
            return index;
        }

        /// <summary>
        /// 从list中随机取出value
        /// </summary>
        public static T GetRandom<T>(List<T> list)
        {
            // Range excludes the upper bound. An empty list still indexes 0 and throws
            // ArgumentOutOfRangeException.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        /// <summary>
        /// 从min~max中随机取出count个数 存入 susList集合中
        /// </summary>
        /// <param name="count"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="susList"></param>
        public static void RangeCount(int count, int min, int max, List<int> susList, Action<int> onLottery)
        {
            // dif is the number of possible values, because Range excludes max; e.g. min 1, max 6
            // gives the 5 values 1..5.
            int dif = max - min;
            if (count > dif)
            {
                throw new Exception("随机的次数 大于 随机范围, 存在死循环. [" + min + ", " + max + "] " + count);
            }
            int randomNum = 0;
            for (int i = 0; i < count; i++)
            {
                // susList may already hold values from earlier calls. Its size must stay below dif
                // or the do-while below never finds a free value.
                if (susList.Count >= dif)
                {
                    throw new Exception("存在集合造成死循环 存在死循环. [" + min + ", " + max + "] " + susList.Count);
                }
                //不能随机到susList中的数
                do
                {
                    randomNum = UnityEngine.Random.Range(min, max);
                } while (susList.Contains(randomNum));

                susList.Add(randomNum);
                //单抽
                if (onLottery != null) onLottery(randomNum);
            }
        }

        /// <summary>
        /// 从min~max中取出随机数 存入 uniqueList集合中
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="uniqueList"></param>
        public static int GetUnique(int min, int max, List<int> uniqueList)
        {
            int dif = max - min;
            if (uniqueList.Count > dif)
            {
                throw new Exception("随机的次数 大于 随机范围, 存在死循环. [" + min + ", " + max + "] " + uniqueList.Count);
            }

            // A list already holding dif values leaves nothing to draw, so the loop below would
            // never end.
            if (uniqueList.Count >= dif)
            {
                throw new Exception("存在集合造成死循环 存在死循环. [" + min + ", " + max + "] " + uniqueList.Count);
            }

            int randomNum = 0;
            bool repeat = false;
            do
            {
                repeat = false;
                randomNum = UnityEngine.Random.Range(min, max);
                for (int i = 0; i < uniqueList.Count; i++)
                {
                    if (randomNum == uniqueList[i])
                    {
                        repeat = true;
                        break;
                    }
                }

            } while (repeat);

            uniqueList.Add(randomNum);
            return randomNum;
        }

        // One generator for repeated draws: fresh ones made in the same tick share a seed and
        // repeat.
        static System.Random sharedRandom = new System.Random();

        /// <summary>
        /// 一定范围内的随机数
        /// </summary>
        /// <param name="max">随机范围</param>
        /// <param name="index">随机结构集</param>
        /// <returns></returns>
        public static int Fan(int max, int[] index)
        {
            // Each collision adds one recursion level, so the stack grows with the number of
            // repeats.
            int r = sharedRandom.Next(1, max);
            for (int i = 0; i < index.Length; i++)
            {
                if (r == index[i])
                {
                    return Fan(max, index);
                }
            }
            return r;
        }
        /// <summary>
        /// 随机排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ListT"></param>
        public static List<T> RandomSortList<T>(List<T> ListT)
        {
            System.Random random = new System.Random();

            List<T> newList = new List<T>();
            foreach (T item in ListT)
            {
                // Inserting each item at a uniform position among Count + 1 slots gives a uniform
                // shuffle. The input list is not changed.
                newList.Insert(random.Next(newList.Count + 1), item);
            }
            return newList;
        }
        /// <summary>
        /// 随机概率命中
        /// </summary>
        /// <param name="ratio">概率值</param>
        /// <returns></returns>
        public static bool RangeHit(int ratio)
        {
            if (ratio == 0)
            {
                return false;
            }
            if (ratio == 1)
            {
                return true;
            }
            // The draw covers ratio values, so the chance is 1/ratio; e.g. ratio 5 draws 0..4 and
            // hits on 2, 1 in 5.
            if (sharedRandom.Next(0, ratio) == (ratio / 2))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 将time 分布在 num 个区间段内
        /// </summary>
        /// <param name="time">总时间 被分割</param>
        /// <param name="num">分割次数</param>
        /// <param name="segmentInterval">区间段保存</param>
        public static void SegmentCollect(float time, float num, List<float> segmentInterval)
        {
            // Example: time 10, num 4 gives split 2.5 and a base range of [2.3, 3.3]. The last
            // segment takes the remainder, so the sum equals time.
            float split = time / num;

            float leftPlusMinus = 0.2f;
            float rightPlusMinus = 0.8f;

            float selfLeft = split - leftPlusMinus;
            float selfRight = split + rightPlusMinus;

            float error = 0;
            float sumTime = 0;

            for (int i = 0; i < num; i++)
            {
                float radomValue = 0f;

                if (i == num - 1)
                {
                    radomValue = time - sumTime;
                }
                else
                {
                    if (error > 0) radomValue = UnityEngine.Random.Range(selfLeft, selfRight + error);
                    else radomValue = UnityEngine.Random.Range(selfLeft + error, selfRight);

                    // error is the running sum of split minus each draw. When it is positive, the
                    // upper bound widens by error; when it is negative, the lower bound drops by
                    // it.
                    error += split - radomValue;
                }

                segmentInterval.Add(radomValue);
                sumTime += radomValue;
            }
        }

        /// <summary>
        /// 随机一个颜色
        /// </summary>
        /// <returns></returns>
        public static Color RandomColor()
        {
            return new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
        }


    }
}
