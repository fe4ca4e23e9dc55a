/*
 * Parses Wavefront OBJ text into plain arrays of positions, normals, texture coordinates and
 * faces, and parses MTL text into a material whose color comes from its ambient or diffuse lines.
 * Analyze and AnalyzeMat are independent static calls; the nested types only carry the parsed
 * data.
 */
using Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TorroNia;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObjModelTool
{

	/// <summary>
	/// 连续的平滑组将组成一个平坦的表面。所有非标量都是float类型，如果有错误就是0.不对Material做处理
	/// </summary>
	/// <param name="content">文件的字符</param>
	public static ObjectModelData Analyze(string content)
	{
		// Tabs and carriage returns become spaces, so splitting on spaces and newlines handles
		// both kinds of line ending.
		content = content.Replace('\r', ' ').Replace('\t', ' ');
		var dataArr = content.Split('\n');
		var vertexPositionList = new List<Vector>();//每个面的向量
		var vertexNormalList = new List<Vector>();//每个面的aNormal向量
		var vertexTextureList = new List<Vector>();//每个表面的Texture向量
		var faceList = new List<Face>();//每个表面的面
		for (var i = 0; i < dataArr.Length; i++)
		{
			var lineStr = dataArr[i];
			// Any line containing # is skipped whole, including a data line with a trailing
			// comment.
			if (lineStr.Contains("#") || lineStr.Length == 0)
			{
				continue;
			}
			var options = System.StringSplitOptions.RemoveEmptyEntries;
			if (lineStr.StartsWith("v "))
			{
				// Position and normal lines need three numbers, otherwise the index or the parse
				// throws; InvariantCulture keeps '.' as the decimal mark in any locale.
				var parts = lineStr.Split(" ".ToCharArray(), options);
				vertexPositionList.Add(new Vector()
				{
					X = float.Parse(parts[1], CultureInfo.InvariantCulture),
					Y = float.Parse(parts[2], CultureInfo.InvariantCulture),
					Z = float.Parse(parts[3], CultureInfo.InvariantCulture)
				});
                continue;
			}
			if (lineStr.StartsWith("vt "))
			{
				var parts = lineStr.Split(" ".ToCharArray(), options);
				// Missing texture components default to 0, so 'vt 0.5 0.25' gives Z 0.
				vertexTextureList.Add(new Vector()
				{
					X = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : default,
					Y = parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : default,
					Z = parts.Length > 3 ? float.Parse(parts[3], CultureInfo.InvariantCulture) : default
				});
                continue;
			}
			if (lineStr.StartsWith("vn "))
			{
				var parts = lineStr.Split(" ".ToCharArray(), options);
				vertexNormalList.Add(new Vector()
				{
					X = float.Parse(parts[1], CultureInfo.InvariantCulture),
					Y = float.Parse(parts[2], CultureInfo.InvariantCulture),
					Z = float.Parse(parts[3], CultureInfo.InvariantCulture)
				});
                continue;
			}
			if (lineStr.StartsWith("f "))
			{
				// Missing or empty indices such as in "1//3" or "1" become 0; valid indices stay
				// 1-based as in the file.
				System.Func<string, int> ParseIndex = (inArg) =>
				{
					int result = -1;//system默认的 未知是-1;
					if (!int.TryParse(inArg, out result))
					{
						return 0;
					}
					return result;
				};
				var dataSplitArr = lineStr.Split(" ".ToCharArray(), options);
				// More than four tokens means four vertices are read; any vertex after the fourth
				// is ignored.
				bool isQuad = dataSplitArr.Length > 4;//静止可能有第五个数据
				var pointArr1 = dataSplitArr[1].Split('/');
				var pointArr2 = dataSplitArr[2].Split('/');
				var pointArr3 = dataSplitArr[3].Split('/');
				var pointArr4 = isQuad ? dataSplitArr[4].Split('/') : null;
				Face face = default;
				// There are always four points; for a triangle the fourth keeps default indices of
				// 0, and isQuad tells the two cases apart.
				face.points = new FacePoint[4]; //新建一个新的变量 0，1，2，3
				var targetArr = new List<string[]> { pointArr1, pointArr2, pointArr3, pointArr4 };
				for (var j = 0; j < targetArr.Count; j++)
				{
					var fpItem = default(FacePoint);
					var targetItem = targetArr[j];
					if (targetItem != null)
					{
						// Example: 'f 1/2/3 4//6 7' gives (1,2,3), (4,0,6) and (7,0,0).
						fpItem.vertexIndex = ParseIndex(targetItem[0]);
						fpItem.textureIndex = ParseIndex(targetItem.Length > 1 ? targetItem[1] : "");
						fpItem.normalIndex = ParseIndex(targetItem.Length > 2 ? targetItem[2] : "");
						face.points[j] = fpItem;
					}
				}
				face.isQuad = isQuad;
				faceList.Add(face);
                continue;
			}
		}
		return new ObjectModelData()
		{
			vertexArr = vertexPositionList.ToArray(),
			vertexNormalArr = vertexNormalList.ToArray(),
			vertexTextureArr = vertexTextureList.ToArray(),
			faceArr = faceList.ToArray()
		};
	}

	/// <summary>
	/// 颜色问题，自动替换颜色贴图
	/// </summary>
	/// <returns></returns>
	public static Material AnalyzeMat(string content)
	{
		// Both Ka and Kd set the same color, so whichever appears later in the text wins. A
		// malformed color line throws inside the try and ends parsing, leaving the color set by
		// earlier lines.
		var result = new Material(Shader.Find("Custom/map_building_surface_shader"));

		var options = System.StringSplitOptions.RemoveEmptyEntries;
		content = content.Replace('\r', ' ').Replace('\t', ' ');
		var dataArr = content.Split('\n');
		try
		{
			for (var i = 0; i < dataArr.Length; i++)
			{
				var lineStr = dataArr[i];
				var dataSplitArr = lineStr.Split(" ".ToCharArray(), options);
				// The keyword is matched anywhere in the line, but the numbers are always read
				// from tokens 1 to 3.
				if (lineStr.Contains("Ka "))
				{
					var r = System.Convert.ToSingle(dataSplitArr[1], CultureInfo.InvariantCulture);
					var g = System.Convert.ToSingle(dataSplitArr[2], CultureInfo.InvariantCulture);
					var b = System.Convert.ToSingle(dataSplitArr[3], CultureInfo.InvariantCulture);
					result.color = new Color(r, g, b);
				}
				if (lineStr.Contains("Kd "))
				{
					var r = System.Convert.ToSingle(dataSplitArr[1], CultureInfo.InvariantCulture);
					var g = System.Convert.ToSingle(dataSplitArr[2], CultureInfo.InvariantCulture);
					var b = System.Convert.ToSingle(dataSplitArr[3], CultureInfo.InvariantCulture);
					result.color = new Color(r, g, b);
				}
			}
		}
		catch
		{
		}

		return result;
	}
	public static IEnumerator AnalyzeToGameObject(MapModel mapModel)
    {
        yield return new WaitForFixedUpdate();
    }



	/// <summary>
	/// The indices in faceArr point into these arrays, 1-based as in the file.
	/// </summary>
	public class ObjectModelData
	{
		public Vector[] vertexArr;
		public Vector[] vertexNormalArr;
		public Vector[] vertexTextureArr;
		public Face[] faceArr;
	}

	public struct FacePoint
	{
		public int vertexIndex;//对应顶点数据的下标（统一都要-1）
		public int textureIndex;//对应材质点的数据下标
		public int normalIndex;//对应顶点法线的下表
	}


	public struct Face
	{
		public FacePoint[] points;
		public bool isQuad;
	}

	public struct Vector
	{
		public float X;
		public float Y;
		public float Z;
	}
}
