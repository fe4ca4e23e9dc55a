/*
 * Loads the model of the shop held in MapMa's centre data into the build scene, then opens the
 * shop panel when that model is tapped or clicked. Start reads the pack, shows the build UI and
 * the wait circle, and starts IELoadModel. IELoadModel picks the model source, instantiates and
 * places the copy, and marks its mesh object with a BoxCollider, a MapShop component and the
 * BuildShop layer. Update raycasts from buildCamera when a touch ends or the left button is
 * released. Only hits on a collider whose object carries MapShop open the panel, so nothing
 * responds until IELoadModel has finished the marking.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;

public class MapBuild : TorroNia.SingletonMono<MapBuild> {
    public Transform floor;
    public Camera buildCamera;
    public Transform buildSetPos;

    /// <summary>
    /// Model taken from the pack in IELoadModel; it is null until then.
    /// </summary>
    private MapModel objModel;

    public MapShopJson mapShopJson;

    public bool isTest = false;
    private UIMapBuild uiMapBuild;
    /// <summary>
    /// Material put on the first MeshRenderer of the loaded model, which keeps its own main
    /// texture.
    /// </summary>
    public Material mat;

    private MapBuild() {
    }

    /// <summary>
    /// A null pack reports an error and stops. Otherwise the wait circle shown here stays up until
    /// IELoadModel hides it, whichever way that coroutine ends.
    /// </summary>
    private void Start() {
        //载入模型
        MapFileMa.ModelHTTPPack pack = TorroNia.Singleton<MapMa>.I.centerData.pack;
        if (pack == null) {
            ErrorModel();
            return;
        }

        mapShopJson = pack.shopInfo;
        uiMapBuild = UIMa.ShowUI(EUI.UIMapBuild) as UIMapBuild;
        UIMa.DisplayUI(EUI.UIMap, false);
        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, true);
        Debug.Log("哈哈 " + this.gameObject.name);
        StartCoroutine(IELoadModel(pack));
    }

    /// <summary>
    /// Shows an error popup and hides the wait circle, as every failure path in this class does.
    /// </summary>
    public void ErrorModel() {
        TorroNia.UIPopTool.ShowPop("模型数据为配置成功!");
        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
    }

    private IEnumerator IELoadModel(MapFileMa.ModelHTTPPack pack) {
        // Defers loading to the end of the current frame, after Start has returned.
        yield return new UnityEngine.WaitForEndOfFrame();

        GameObject obj = null;
        objModel = pack.objModel;

        if (objModel == null) {
            UIPopTool.ShowPop("模型数据为空");
            Debug.Log("模型数据不正确" + pack.shopInfo.id.ToString() + "  " + pack.shopInfo.shopowner);
            TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
            yield break;
        }

        

        // A model without an AssetBundle falls back to its buildPrefab. Otherwise the asset named
        // abName, which MapFileMa sets from the file name, is loaded from the bundle.
        if (pack.objModel.assetBundle == null) {
            obj = pack.objModel.buildPrefab;
            Debug.Log("使用BuildPrefab中的模型 ");
        }
        else {
            obj = pack.objModel.assetBundle.LoadAsset<GameObject>(pack.objModel.abName);
            Debug.Log("使用assetBundle中的模型 ");
        }

        if (obj == null) {
            UIPopTool.ShowPop("模型数据加载不正确");
            Debug.LogError("AssetBundle: " + pack.objModel.assetBundle + "  " + pack.objModel.abName);
            Debug.LogError("BuildPrefab: " + pack.objModel.buildPrefab);
            TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
            yield break;
        }

        Debug.Log("开始加载模型 " + obj.name + "  "  + obj.transform.localScale.ToString());

        // From here obj is a scene copy, so the prefab or bundle asset itself is not modified.
        obj = Instantiate<GameObject>(obj);
        if(obj == null) {
            UIPopTool.ShowPop("模型数据不是AB类型,无法加载");
            TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
            yield break;
        }

        obj.name = "Construction";
        // The scale logged above is discarded; the copy is always set to unit scale.
        obj.transform.localScale = new Vector3(1,1,1);

        // Only the first renderer found is changed. Its main texture is read before the material
        // swap and assigned back afterwards, so the mesh keeps its picture under mat.
        MeshRenderer[] mr = obj.GetComponentsInChildren<MeshRenderer>();
        if (mr.Length > 0) {
            Texture texture = mr[0].material.mainTexture;
            mr[0].material = mat;
            mr[0].material.mainTexture = texture;
        }

        obj.SetActive(true);
        obj.transform.position = buildSetPos.position;

        // Inactive children are included. If any MeshFilter exists, obj now means the object of
        // the first one, which may be a child rather than the root. The collider, MapShop and
        // layer then go on that mesh object.
        MeshFilter[] mf = obj.GetComponentsInChildren<MeshFilter>(true);
        if(mf.Length > 0) {
            obj = mf[0].transform.gameObject;
        }

        if (obj.GetComponent<UnityEngine.BoxCollider>() == null) {
            obj.gameObject.AddComponent<UnityEngine.BoxCollider>();
        }
        if (obj.GetComponent<MapShop>() == null) {
            obj.AddComponent<MapShop>();
        }
        obj.layer = UnityEngine.LayerMask.NameToLayer("BuildShop");

        TorroNia.UIMa.DisplayUI(EUI.UIWaitCircle, false);
    }

    /// <summary>
    /// Touch takes precedence: while any touch is present, a mouse release is not checked that
    /// frame. Only the first touch counts, and only in its Ended phase.
    /// </summary>
    public void Update() {
        bool isHit = false;
        Vector3 point = Vector3.zero;
        if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.touches.Length > 0) {
            Touch touch = UnityEngine.Input.touches[0];
            if (touch.phase == TouchPhase.Ended) {
                isHit = true;
                point = touch.position;
            }
        }
        else if (UnityEngine.Input.GetMouseButtonUp(0)) {
            isHit = true;
            point = UnityEngine.Input.mousePosition;
        }

        if (isHit) {
            //ScreenPointToRay
            Ray ray = buildCamera.ScreenPointToRay(point);
            RaycastHit res;

            // No layer mask is given, so the nearest collider along the ray decides. A shop behind
            // another collider is not found.
            if (Physics.Raycast(ray, out res)) {
                if (res.collider.GetComponent<MapShop>() != null) {
                    // When Start returned early or no UIMapBuild was obtained, this only asks UIMa
                    // to show the UI, and the panel is not opened on this hit.
                    if (uiMapBuild == null) {
                        TorroNia.UIMa.ShowUI<UIMapBuild>();
                        return;
                    }
                    uiMapBuild.ShowShopPL();
                }
            }
        }
    }
}

/// <summary>
/// Empty marker component; Update looks for it on the hit collider to recognise the shop model.
/// </summary>
public class MapShop : MonoBehaviour {
}
