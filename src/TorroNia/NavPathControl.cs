/*
 * Navigation queries on Unity's NavMesh. Each instance keeps one reusable NavMeshPath, which
 * CheckPath and FindPathPosition use with area mask 255 and which ResetInfo or UnInit clears. The
 * static helpers snap points onto the mesh or its edges. FindPath builds a corner array: it first
 * tries direct paths, and otherwise joins three legs, namely start to the mesh of the area mask, a
 * path across that mask, and back out to the end. The legs are kept in static lists that every
 * call shares and clears on entry, and the result is copied out with ToArray.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.Profiling;
using DG.Tweening;

namespace TorroNia
{
    public class NavPathControl
    {
        // 创建导航路径类
        private NavMeshPath mPath = new NavMeshPath();
        // 设置目标点
        public Vector3 mEndPos = Vector3.zero;

        public NavPathControl()
        {

        }

        public void ResetInfo()
        {
            // Clears only the cached corners; mEndPos is left alone.
            mPath.ClearCorners();
        }
        
        /// <summary>
        /// Returns the nearest mesh point within dis on any area, or the input unchanged when none
        /// is found.
        /// </summary>
        public static Vector3 GetSamplePosition(Vector3 pos,float dis = 2f)
        {
            if(NavMesh.SamplePosition(pos,out var hit, dis, -1))
            {
                return hit.position;
            }
            return pos;
        }
        
        /// <summary>
        /// True when the nav mesh lies within dist metres of pos.
        /// </summary>
        public static bool IsOnNavMesh(Vector3 pos,float dist = 3f)
        {
            return NavMesh.SamplePosition(pos,out var hit, dist, -1);
        }
        
        /// <summary>
        /// NavMesh.Raycast returns true when the straight walk from startPos is stopped before
        /// endPos, so this gives the blocking point or endPos itself.
        /// </summary>
        public static Vector3 Raycast(Vector3 startPos,Vector3 endPos)
        {
            if(NavMesh.Raycast(startPos, endPos,out var hit, -1))
            {
                return hit.position;
            }
            return endPos;
        }
        
        /// <summary>
        /// Nearest point on the mesh boundary, or pos when no edge is found.
        /// </summary>
        public static Vector3 FindClosestEdge(Vector3 pos)
        {
            if(NavMesh.FindClosestEdge(pos, out var hit, -1))
            {
                return hit.position;
            }
            return pos;
        }
        
        /// <summary>
        /// The order matters: the raycast clips the target where the straight walk stops, the edge
        /// search moves it onto the boundary, and the sample then pulls it back onto the mesh
        /// within 4.
        /// </summary>
        public static Vector3 ThreeCheck(Vector3 startPos,Vector3 endPos)
        {
            //射线刚好踩在了
            endPos = Raycast(startPos,endPos);
            //找最近的边
            endPos = FindClosestEdge(endPos);
            //在四米内选择一个最近的center
            endPos = GetSamplePosition(endPos,4f);
            return endPos;
        }
        static List<Vector3> findPathPointList = new List<Vector3>();
        static List<Vector3> findPathToEnd = new List<Vector3>();
        static List<Vector3> findPathOnPath = new List<Vector3>();
        static List<Vector3> findPathFromStart = new List<Vector3>();

        public static Vector3[] FindPath(Vector3 startPos, Vector3 endPos,float radius = 1f)
        {
			findPathPointList.Clear();
            findPathOnPath.Clear();
            findPathToEnd.Clear();
            findPathFromStart.Clear();

            // Area mask for the preferred search and for every sample below; the fallback searches
            // use -1, meaning all areas.
            int area = 22;

			NavMeshPath path = new NavMeshPath();

            // CalculatePath also returns true for a partial path, so any path with two or more
            // corners on this mask is returned.
            if (NavMesh.CalculatePath(startPos, endPos, area, path) && path.corners.Length > 1)
			{
                return path.corners;
			}

            // On all areas, only a straight two-corner path is taken directly; longer ones go
            // through the three-leg assembly below.
            if (NavMesh.CalculatePath(startPos, endPos, -1, path) && path.corners != null && path.corners.Length == 2)
			{
                return path.corners;
			}

            // Set when the horizontal directions from start onto the mesh and from the mesh out to
            // the end differ by more than 120 degrees, and NavMesh.Raycast between start and end
            // is not stopped. For example, if start lies 1 west of its mesh point, dirStart is +x;
            // if end lies 1 west of its mesh point, dirEnd is -x. The angle is then 180, so the
            // three-leg assembly is skipped and the all-area path at the else branch is used.
            bool isJumpto4 = false;
            NavMeshHit closestHit1;
            NavMeshHit closestHit2;
            NavMeshHit nearestEdge;
            if (NavMesh.SamplePosition(startPos, out closestHit1, 100f, area) && NavMesh.SamplePosition(endPos, out closestHit2, 100f, area))
            {
                Vector3 dirStart = (closestHit1.position - startPos);
                Vector3 dirEnd = (endPos - closestHit2.position);
                dirStart.y = 0;
                dirEnd.y = 0;
                // The angle test runs only when both points sit horizontally off their sampled
                // mesh points.
                if (!dirStart.Equals(Vector3.zero) && !dirEnd.Equals(Vector3.zero))
                {
                    dirStart.Normalize();
                    dirEnd.Normalize();
                    if (Vector3.Angle(dirStart, dirEnd) > 120f && !NavMesh.Raycast(startPos,endPos, out var hit, area))
                    {
                        isJumpto4 = true;
                        Debug.Log("Jumpto4");
                    }
                }
            }

			if (!isJumpto4 && NavMesh.SamplePosition(startPos, out closestHit1, 100f, area) && NavMesh.SamplePosition(endPos, out closestHit2, 100f, area))
			{
                // cache any path found from given destination to the closest safe nav mesh position
				if (NavMesh.CalculatePath(closestHit2.position, endPos, -1, path))
				{
                    // Walks forward from corner 1 while each corner has mesh of the area mask
                    // within 0.5, and keeps the last such index. Only the corners after it go into
                    // findPathToEnd, because the middle leg covers the rest. For example, with
                    // corners c0 to c3, if c1 is near the mesh and c2 is not, desStartIndex is 1
                    // and c2 and c3 are kept.
                    int desStartIndex = 0;
                    Vector3 point;
                    // corners gives a copy on every read, so the edge offsets go into this one.
                    Vector3[] corners = path.corners;
					if (path.corners.Length > 1)
					{
                        for (int i = 1; i < path.corners.Length; i++)
                        {
                            NavMeshHit hit;
                            point = path.corners[i];
                            if (!NavMesh.SamplePosition(point, out hit, 0.5f, area))
                            {
                                break;
                            }
                            desStartIndex = i;
                        }
						//找拐点
						for (int i = 1; i < path.corners.Length - 2; i++)
						{
                            // Only inner corners 1 to Length-3 are moved. A corner nearer than
                            // radius to an edge is pushed out along the edge normal. For example,
                            // an edge 0.3 away with radius 1 places the corner 1 from the edge.
                            point = path.corners[i];
							if (NavMesh.FindClosestEdge(point, out nearestEdge, -1))
							{
								if (nearestEdge.distance < radius)
								{
									corners[i] = nearestEdge.position + nearestEdge.normal * radius;
								}
							}
						}
					}
					for (int i = desStartIndex + 1; i < path.corners.Length; i++)
					{
						// Reads from the local copy so that the edge offsets are included.
						findPathToEnd.Add(corners[i]);
					}
				}

                //cache path found from given position to the closest safe nav mesh position
                if (NavMesh.CalculatePath(startPos, closestHit1.position, -1, path))
                {
                    // Mirror of the end leg: walks back from the last corner while corners lie
                    // near the area mesh, then keeps the corners before that index. If the last
                    // corner already fails the check, every corner but the last is kept.
                    int startDesIndex = path.corners.Length - 1;
                    Vector3 point;
                    Vector3[] corners = path.corners;
					if (path.corners.Length > 1)
                    {
                        for (int i = path.corners.Length - 1; i >= 1; i--)
                        {
                            NavMeshHit hit;
                            point = path.corners[i];
                            if (!NavMesh.SamplePosition(point, out hit, 0.5f, area))
                            {
                                break;
                            }
                            startDesIndex = i;
                        }
						//找拐点
						for (int i = 1; i < path.corners.Length - 2; i++)
						{
                            point = path.corners[i];
                            if (NavMesh.FindClosestEdge(point, out nearestEdge, -1))
							{
								if (nearestEdge.distance < radius)
								{
									corners[i] = nearestEdge.position + nearestEdge.normal * radius;
								}
							}
						}
					}
                    for (int i = 0; i < startDesIndex; i++)
                    {
                        findPathFromStart.Add(corners[i]);
                    }	
                }

                //cache path found from closest safe nav mesh position to the given destination
                if (NavMesh.CalculatePath(closestHit1.position, closestHit2.position, area, path))
                {
                    // Middle leg across the area mask, between the two sampled points.
                    foreach (var pos in path.corners)
                    {
                        findPathOnPath.Add(pos);
                    }
                }
                if(findPathToEnd.Count != 0)
                {
                    // Cuts the middle leg after its corner nearest to the first end-leg point. For
                    // example, with five middle corners and nearest index 2, indices 3 and 4 are
                    // removed.
                    int nStart = FindNearestIndex(findPathOnPath, findPathToEnd[0]);
                    //删掉findPathOnPath中靠近findPathToEnd的点
                    for (int i = findPathOnPath.Count - 1; i >= nStart + 1; i--)
                    {
                        findPathOnPath.RemoveAt(i);
                    }
                }
                if(findPathFromStart.Count != 0)
                {
                    // The nearest index is found after the tail cut; removing in descending order
                    // keeps the lower indices valid.
                    int nEnd = FindNearestIndex(findPathOnPath, findPathFromStart[findPathFromStart.Count - 1]);
                    //删掉findPathOnPath中靠近findPathFromStart的点
                    for (int i = nEnd - 1; i >= 0; i--)
                    {
                        findPathOnPath.RemoveAt(i);
                    }
                }
                // Joined in the order start leg, middle leg, end leg. ToArray copies the result
                // out, so the shared static list can be reused.
                foreach (var pos in findPathFromStart)
                {
                    findPathPointList.Add(pos);
                }
                foreach (var pos in findPathOnPath)
                {
                    findPathPointList.Add(pos);
                }
                foreach (var pos in findPathToEnd)
                {
                    findPathPointList.Add(pos);
                }
                return findPathPointList.ToArray();
			}
			else if (NavMesh.CalculatePath(startPos, endPos, -1, path) && path.corners.Length > 1)
			{
                //红岩核桃特别跳的时候，从边上跳下来，需要修正跳跃的起始点，否则可能会卡模型
                Vector3[] corners = path.corners;
                for (int i = 1; i < corners.Length - 2; i++)
                {
                    if (NavMesh.FindClosestEdge(corners[i], out nearestEdge, -1))
                    {
                        if (nearestEdge.distance < radius)
                        {
                            corners[i] = nearestEdge.position + nearestEdge.normal * radius;
                        }
                    }
                }
                return corners;
            }
			// May be empty or partial when no search above succeeded.
			return path.corners;
        }

        /// <summary>
        /// Returns the first index with the smallest distance, because the strict &lt; keeps
        /// earlier ties, or 0 for a null or empty list.
        /// </summary>
        static int FindNearestIndex(List<Vector3> list, Vector3 targetPos)
        {
            //寻找最近目标点
            if (list == null || list.Count == 0)
                return 0;
            int desIndex = 0;
            //取得列表中第一个点与目标点距离
            float minDis = Vector3.Distance(list[0], targetPos);

            //进行比对
            for (int i = 1; i < list.Count; i++)
            {
                float tmpDis = Vector3.Distance(list[i], targetPos);

                if (tmpDis < minDis)
                {
                    desIndex = i;
                    minDis = tmpDis;
                }
            }
            //取得目前列表中最近点索引
            return desIndex;
        }

        public void UnInit()
        {
            // Same as ResetInfo.
            ResetInfo();
        }

        /// <summary>
        /// Checks that each leg from the current position through the waypoints, the last one
        /// included, forms a complete path; an empty list throws on path[0].
        /// </summary>
        public bool CheckPath(List<Vector3> path, Vector3 position)
        {
            //最少有2个点，才有必要进行规避检查
            int count = path.Count;
            Vector3 start = position;
            Vector3 end = path[0];

            // With 3 waypoints the legs are position→p0, p0→p1 and p1→p2. The Min clamp only fills
            // in end after the last leg has been checked. A partial path fails through its status.
            for (int i = 0; i < count; i++)
            {
                if (NavMesh.CalculatePath(start, end, 255, mPath))
                {
                    if (mPath.status != NavMeshPathStatus.PathComplete)
                        return false;
                    start = end;

                    end = path[Mathf.Min(i + 1, count - 1)];
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a new list of the corners of a complete path on mask 255. It returns null when
        /// there is no path or only a partial one.
        /// </summary>
        public List<Vector3> FindPathPosition(Vector3 target, Vector3 position)
        {
            //返回的路径不为空，则距离当前坐标最近，那就是，最近的点
            if (NavMesh.CalculatePath(position, target, 255, mPath))
            {
                if (mPath.status == NavMeshPathStatus.PathComplete)
                    return new List<Vector3>(mPath.corners);
            }
            return null;
        }
    }
}
