/*
 * Places the player on the loaded 3D map and converts shop coordinates into world positions for
 * building models. Update polls the map transform each frame until it has at least one child. It
 * then moves the player over the first child, once only, and turns on Map3DMoveMap. LoadModel
 * parses the "lng,lat" text, converts it to a world point and requests a model download. If the
 * pack holds a build prefab, it instantiates the prefab at that point on the ground plane.
 */
using TencentMap;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using UnityEngine;

public class Map3DLoad : MonoBehaviour
{
    public MapController map;

    public GameObject houseGameObject;

    MapFileMa.ModelHTTPPack pack;

    public Transform parent;

    public Transform player;

    /// <summary>
    /// Latch that limits the spawn placement to the first frame in which tiles are present.
    /// </summary>
    bool isSetPos;

    void Start()
    {
        double x = 0;
        double y = 0;
        // Reads a world position from the first county entry only when the list exists and is
        // non-empty.
        if (TorroNia.Singleton<MapMa>.I.mapCounty != null && TorroNia.Singleton<MapMa>.I.mapCounty.result.Count > 0)
        {
            TorroNia.Singleton<MapMa>.I.mapCounty.result[0].GetWorldPos(out x, out y);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (map.transform.childCount > 0 && !isSetPos)
        {
            isSetPos = true;
            // 设置人物的出生点
            Vector3 pos = map.transform.GetChild(0).position;
            // Keeps the player's own height and takes only x and z from the first map child.
            player.position = new Vector3(pos.x, player.position.y, pos.z);
            Map3DMoveMap moveMap = player.GetComponent<Map3DMoveMap>();
            // oldPos is set before startMove so Map3DMoveMap starts measuring movement from the
            // spawn point.
            moveMap.oldPos = player.position;
            moveMap.startMove = true;
        }
    }

    void LoadModel(MapShopJson data)
    {

        // Input is expected as "lng,lat". Fewer than two parts aborts, and any parts after the
        // second are ignored.
        string[] pos = data.lnglat.Split(',');
        if (pos.Length < 2)
        {
            return;
        }

        float lng = System.Convert.ToSingle(pos[0]);
        float lat = System.Convert.ToSingle(pos[1]);

        // Coordinate takes latitude first, which is the reverse of the order in the text.
        Coordinate tCoordinate = new Coordinate(lat, lng);

        var point = map.ConvertCoordinateToWorld(tCoordinate);



        TorroNia.Singleton<MapFileMa>.I.DownloadModel(data);

        if (pack.objModel.buildPrefab != null)
        {
            GameObject point3D = Instantiate(pack.objModel.buildPrefab);
            // The material's shader on the first child renderer is replaced with the URP unlit
            // shader.
            point3D.GetComponentInChildren<MeshRenderer>().material.shader = Shader.Find("Universal Render Pipeline/Unlit");

            point3D.SetActive(true);
            Vector3 markPos = point3D.transform.position;
            markPos.x = point.x;
            markPos.z = point.z;
            // The model sits at height 0 at the converted x and z. Reparenting afterwards with
            // SetParent keeps that world position.
            markPos.y = 0;
            point3D.transform.position = markPos;

            point3D.transform.SetParent(parent);
        }


    }

    void OnSetModel(MapFileMa.ModelHTTPPack curpack)
    {

    }

}
