/*
 * Lays a square grid of cells over the world area around the map's current center, sorts the shops
 * held by MapMa into those cells, and on each fixed step shows area markers or requests shop
 * models for the cells under the screen, hiding those that have left it. AFreshArea starts a
 * rebuild: it freezes interaction, sets the map state to GenerateMap and runs ReBuildMap, which
 * calls CreateRect and then CreateIcon before setting RunMap. FixedUpdate does nothing until that
 * state is reached. Markers are taken from recycle queues, and their slots in the use lists are
 * reused through queues of freed indices.
 */
using Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TencentMap.API;
using TencentMap.CoordinateSystem;
using TorroNia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MapRectInteraction : SingletonMono<MapRectInteraction>
{

	//类定义解说：本脚本的操作，不动态创建物体。创建的地形或建筑都是根据捏合缩放规模和相机移动位置来反映其复用。

	//所有区域统领
	[Header("矩阵大小")]
	public float size = 1000000;//这里的数值，是世界坐标的数值

	/// <summary>
	/// Cells per side, so the grid holds cellRow*cellRow cells; CreateRect recomputes it when
	/// isScreenAutoSplit is set.
	/// </summary>
	[Header("把矩阵分割成几行几列")]
	public int cellRow = 9;

	/// <summary>
	/// Freed slot indices in useShopLogos, which GetShop and AddShop fill before growing the list;
	/// this queue is static while the shop lists are per instance.
	/// </summary>
	public static Queue<int> recordNullShopLogos = new Queue<int>();

	/// <summary>
	/// The area lists and queues are static, so every instance shares them and they outlive this
	/// component; each marker's usePointIndex is its slot in useAreaLogos.
	/// </summary>
	public static List<MapAreaLogo> useAreaLogos = new List<MapAreaLogo>();//使用
	public static Queue<MapAreaLogo> recycleLogos = new Queue<MapAreaLogo>();//未用
	public static Queue<int> recordNullAreaLogos = new Queue<int>();

	/// <summary>
	/// Cells are reused across rebuilds and this list only grows; a cell's index is x + y*cellRow.
	/// </summary>
	public List<AreaCell> cells = new List<AreaCell>();
	public List<MapLogo> useShopLogos = new List<MapLogo>();
	public Queue<MapLogo> recycleShopLogos = new Queue<MapLogo>();

	[Header("随机的位置")]
	public float randomArea = 10;

	public int screenRow = 9;

	public int screenCol = 9;

	/// <summary>
	/// Read only when isScreenAutoSplit is true; CreateRect then sizes cells so that this many fit
	/// across the screen width.
	/// </summary>
	public int screenAutoSplit = 4;//屏幕的宽度分为四份

	/// <summary>
	/// Must run before CheckRectRebuild, which uses checkCounter without a null check.
	/// Dictionary.Add throws on a duplicate levelType, and a second call throws as well because
	/// infoDic is never cleared.
	/// </summary>
	public void Init()
	{
		//龟速进度条

		checkCounter = new FloatTimeCounter(1, () => { });
		//变成 “默认”
		Singleton<MapMa>.I.state = EMapState.Default;
		// Debug markers are kept only when running in the Windows editor.
		if (isDebug && Application.platform != RuntimePlatform.WindowsEditor)
		{
			isDebug = false;
			isSphereDebug = false; 
		}

		for (int i = 0; i < infos.Count; i++)
		{
			this.infoDic.Add(infos[i].levelType, infos[i]);
		}
	}


	public void FixedUpdate()
	{
		if (isUpdate == false)
		{
			return;
		}
		if (testOrigin != null)
		{
			testOrigin.transform.position = startPos;
		}
		//逐渐进度条
		checkCounter?.IsReachSus();
		//配置文件读取 JsonData  一定要判断是 下载好的数据。
		//只有当处于此状态，才加载。
		if (Singleton<MapMa>.I.state != EMapState.RunMap)
		{
			return;
		}

		// None and Street levels use area markers; every other level goes to the shop check, which
		// itself acts only at the Point level.
		if (curMapInfo.levelType == EMapLevel.None || curMapInfo.levelType == EMapLevel.Street)
		{
			CheckAreaPointSus();
		}
		else
		{
			CheckCellInShopSus();
		}
	}

	/// <summary>
	/// 创建重做 ；正常来说，应该在删除的时候才删除，但是为了创建流畅，应该再此之前把屏幕划出画面的mono，进行删除
	/// </summary>
	/// <returns></returns>
	IEnumerator ReBuildMap()
	{
		yield return new WaitForSeconds(0.1f);
		yield return CreateRect();//还没创建，就已经开始检查了
		yield return new WaitForSeconds(0.1f);
		yield return CreateIcon();
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.2f);
		// RunMap is set only here, after the grid and the shop counts exist, so FixedUpdate never
		// checks a half-built grid.
		Singleton<MapMa>.I.state = EMapState.RunMap;
		// A refresh requested during the rebuild runs once now; interaction stays frozen and the
		// wait circle stays up until that second rebuild ends.
		if (queueCount > 0)
		{
			queueCount = 0;
			CoroutineTool.I.AddOnlyWait(AFreshArea, 0.1f);//为了 只重置一次。
		}
		else
		{
			MapInteraction.I.Freeze(false);
			UIMa.DisplayUI(EUI.UIWaitCircle, false);
		}
	}


	public IEnumerator CreateRect()
	{
		// Picks the first level whose min to max range contains the zoom; if none matches,
		// curMapInfo keeps its previous value.
		double currentLevel = mapController.GetZoomLevel();
		for (int i = 0; i < infos.Count; i++)
		{
			if (currentLevel >= infos[i].minLevel && currentLevel <= infos[i].maxLevel)
			{
				this.curMapInfo = infos[i];
				break;
			}
		}
		yield return new WaitForEndOfFrame();//等待新地图加载完成
		size = curMapInfo.size;
		if (isScreenAutoSplit == true)
		{
			var startScreen = GetScreenPos(Vector3.zero);//滚动屏幕,则获取新的坐标点
			var endScreen = GetScreenPos(new Vector2(Screen.width, 0));
			var distance = Vector3.Distance(endScreen, startScreen);
			// Example: size 10000, a screen width measured as 2000 world units and screenAutoSplit
			// 4 give cells of 500 units and cellRow 20, and the visible window becomes 6 by 6
			// cells, one spare on each side.
			cellRow = (int)(size / (distance / screenAutoSplit));
			screenRow = screenAutoSplit + 2;
			screenCol = screenAutoSplit + 2;
		}
		// A rebuild triggers once the view center moves half the grid size from the center
		// recorded here, e.g. 5000 units for size 10000.
		moveDistance = size * 0.5f;
		width = (size / cellRow);
		halfWidth = width / 2;
		Coordinate coord = mapController.GetCoordinate();
		mapWorldPos = mapController.ConvertCoordinateToWorld(coord);
		var height = 20;
		bound = new Bounds(mapWorldPos, new Vector3(size, height, size));//设置判断的边框，不知道啥用，占时用来保存位置信息
		// startPos is the grid's lower-left corner on y=0, half a size below the center in both x
		// and z.
		startPos = this.GetRectStartPos();
		this.TestCube(startPos, "起始点");//方便显示
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		int cellRecord = this.cells.Count;
		// Cell i sits at column i % cellRow and row i / cellRow, and its position is the cell's
		// center; e.g. with width 500, cell 21 (column 1, row 1) lies at startPos + (750, 0, 750).
		for (int i = 0; i < cellRow * cellRow; i++)
		{
			int xRow = i % cellRow;
			int yRow = i / cellRow;
			Vector3 pos = startPos + new Vector3(xRow * width + halfWidth, 0, yRow * width + halfWidth);
			AreaCell cell = null;
			// Cells past the existing count are created; existing ones are released first so that
			// their area marker returns to the pool.
			if (i >= cellRecord)
			{
				cell = new AreaCell();
				this.cells.Add(cell);
			}
			else
			{
				cell = this.cells[i];
			}
			ReleaseArea(cell);
			cell.position = pos;
			cell.x = xRow;
			cell.y = yRow;
		}
		yield return new WaitForEndOfFrame();
	}

	public IEnumerator CreateIcon()
	{
		// At the Point level the cells are filled with shop lists; other levels need only the
		// per-cell counts.
		if (curMapInfo.levelType == EMapLevel.Point)
		{
			yield return CreateMinPoint();
		}
		else
		{
			yield return CreateAreaPoint();
		}
		yield return new WaitForSeconds(0.01f);
	}


	//最小地图 从缓存池  生成街景
	IEnumerator CreateMinPoint()
	{
		// Shop markers are left in place here; only the area markers go back to the pool, whereas
		// CreateAreaPoint releases both.
		this.ReleaseAllAreaLogo();
		yield return CalShopInCell();
		EventMa.Notify(ButtonTo3DWorldArgs.EventId);
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Maps a world position to the cell that contains it, measured from startPos. A point left of
	/// or below the grid, or past its far edge, gets -1 on that axis, so outIndex comes out
	/// negative and callers skip it. Example: startPos at the origin, width 500 and cellRow 20 turn
	/// (1250, 0, 3700) into column 2, row 7, index 142.
	/// </summary>
	Vector2Int ConvertIndex(Vector3 startPos, Vector3 worldPos, out int outIndex)
	{
		int xRow = 0;
		int yRow = 0;
		outIndex = 0;
		Vector2Int row = Vector2Int.zero;
		Vector3 d = (worldPos - startPos);
		if (startPos.x > worldPos.x)
		{
			xRow = -1;
		}
		if (startPos.z > worldPos.z)
		{
			yRow = -1;
		}
		if (startPos.x + size < worldPos.x)
		{
			xRow = -1;
		}
		if (startPos.z + size < worldPos.z)
		{
			yRow = -1;
		}
		if (xRow < 0 || yRow < 0 || xRow >= 1000 || yRow >= 1000)
		{
			row.x = xRow;
			row.y = yRow;
			outIndex = xRow + yRow * cellRow;
			return row;
		}
		xRow = (int)(d.x / width);
		yRow = (int)(d.z / width);
		row.x = xRow;
		row.y = yRow;
		outIndex = xRow + yRow * cellRow;
		return row;
	}

	/// <summary>
	/// Counts the shops in MapMa's mapCounty per cell; at the Point level each shop is also added
	/// to its cell's list for CheckCellInShopSus.
	/// </summary>
	IEnumerator CalShopInCell()
	{
		MapShops counties = Singleton<MapMa>.I.mapCounty;
		int shopCount = counties.result.Count;
		int outIndex = 0;
		double longitude = 0;
		double latitude = 0;
		AreaCell curCell = null;
		// The loop yields a frame after every 150 shops, so a large result is spread over several
		// frames.
		int uploadCount = 150;
		int upCounter = 0;
		for (var i = 0; i < shopCount; i++)
		{
			var shopJson = counties.result[i];
			shopJson.GetWorldPos(out longitude, out latitude);
			var coor = new Coordinate(longitude, latitude);
			var worldPos = mapController.ConvertCoordinateToWorld(coor);
			worldPos.y = 0;
			this.TestCube2(worldPos, "11");
			upCounter++;
			if (upCounter >= uploadCount)
			{
				upCounter = 0;
				yield return new WaitForEndOfFrame();
			}
			this.ConvertIndex(startPos, worldPos, out outIndex);
			// Shops outside the grid produce a negative index and are not counted.
			if (outIndex >= 0 && outIndex < cells.Count)
			{
				curCell = cells[outIndex];
				curCell.count++;
				if (curMapInfo.levelType == EMapLevel.Point)
				{
					curCell.shops.Add(shopJson);
				}
			}
		}
		yield return new WaitForSeconds(0.1f);
	}

	//全部地图 创建小区域
	IEnumerator CreateAreaPoint()
	{
		this.ReleaseAllAreaLogo();
		this.ReleaseAllShopLogo();
		yield return new WaitForEndOfFrame();
		yield return CalShopInCell();
		yield return new WaitForEndOfFrame();
		EventMa.Notify(ButtonTo3DWorldArgs.EventId);
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Entry point for a rebuild. With no county data it does nothing; with an empty result it
	/// clears the area markers and closes the wait circle without rebuilding.
	/// </summary>
	public void AFreshArea()
	{
		var ma = Singleton<MapMa>.I;
		if (ma.mapCounty == null)
		{
			return;
		}
		if (ma.mapCounty.result == null || ma.mapCounty.result.Count == 0)
		{
			ReleaseAllAreaLogo();
			UIMa.DisplayUI(EUI.UIWaitCircle, false);
			return;
		}
		// While a rebuild is running the refresh is queued and run once after it finishes.
		if (ma.state == EMapState.GenerateMap)
		{
			queueCount = 1;
			return;
		}
		// Freezing interaction and switching to GenerateMap keep input and the FixedUpdate checks
		// off the grid until ReBuildMap sets RunMap.
		MapInteraction.I.Freeze(true);
		UIMa.ShowUI<UIWaitCircle>(null);
		ma.state = EMapState.GenerateMap;
		Singleton<MapMa>.I.TestD();//测试专用
		this.StartCoroutine(ReBuildMap());
	}

	private FloatTimeCounter checkCounter;

	/// <summary>
	/// 屏幕滑动的时候
	/// </summary>
	/// <param name="moveWorldPos"></param>
	public void CheckRectRebuild(Vector3 moveWorldPos)
	{
		// While checkCounter is active, further crossings are ignored, so a drag that keeps
		// passing the threshold starts only one refresh.
		if (Vector3.Distance(moveWorldPos, mapWorldPos) >= moveDistance)
		{
			if (checkCounter.isActive)
			{
				return;
			}
			checkCounter.Launch();
			this.AFreshArea();
		}
	}


	public void AddShop(MapLogo logo)
	{
		// Puts the logo into the first freed slot if there is one, otherwise appends it; unlike
		// GetShop, it does not write usePointIndex.
		if (recordNullShopLogos.Count > 0)
		{
			var index = recordNullShopLogos.Dequeue();
			useShopLogos[index] = logo;
			return;
		}
		useShopLogos.Add(logo);
	}

	/// <summary>
	/// Takes a pooled marker or instantiates the MapBuildLogo prefab, then stores it in a freed
	/// slot or at the end, recording that slot in usePointIndex so HideShop can empty it later.
	/// </summary>
	public MapLogo GetShop()
	{
		MapLogo val = null;
		if (recycleShopLogos.Count > 0)
		{
			val = recycleShopLogos.Dequeue();
		}
		else
		{
			var obj = GameObject.Instantiate(PoolMa.GetPrefab(WuConstant.MapBuildLogo));
			val = obj.GetComponent<MapLogo>();
		}
		if (recordNullShopLogos.Count > 0)
		{
			int indx = recordNullShopLogos.Dequeue();
			val.usePointIndex = indx;
			useShopLogos[indx] = val;
		}
		else
		{
			useShopLogos.Add(val);
			val.usePointIndex = useShopLogos.Count - 1;
		}
		return val;
	}

	/// <summary>
	/// Returns the cell's area marker to the pool, nulls its slot and records the slot as free,
	/// then clears the cell; HideArea does the same but calls HideCell instead of Clear.
	/// </summary>
	private void ReleaseArea(AreaCell curCell)
	{
		if (curCell.AreaLogo != null)
		{
			useAreaLogos[curCell.AreaLogo.usePointIndex] = null;
			recordNullAreaLogos.Enqueue(curCell.AreaLogo.usePointIndex);
			recycleLogos.Enqueue(curCell.AreaLogo);
		}
		curCell.Clear();
	}

	private void HideArea(AreaCell curCell)
	{
		if (curCell.AreaLogo != null)
		{
			useAreaLogos[curCell.AreaLogo.usePointIndex] = null;
			recordNullAreaLogos.Enqueue(curCell.AreaLogo.usePointIndex);
			recycleLogos.Enqueue(curCell.AreaLogo);
		}
		curCell.HideCell();
	}

	/// <summary>
	/// Nulls the shop's slot, records it as free, pools the marker and parks it at MapInfo's
	/// recycle position.
	/// </summary>
	private void HideShop(MapLogo shop)
	{
		if (shop != null)
		{
			useShopLogos[shop.usePointIndex] = null;
			recordNullShopLogos.Enqueue(shop.usePointIndex);
			recycleShopLogos.Enqueue(shop);
		}
		shop.transform.position = SingletonMono<MapInfo>.I.recycleShopPos.position;
		shop.Clear();
	}

	/// <summary>
	/// Every used marker is parked and pooled with usePointIndex -1; the list and the free-slot
	/// queue are then replaced, since no slot remains in use.
	/// </summary>
	public void ReleaseAllShopLogo()
	{
		//用过的数据直接隐藏
		for (int i = 0; i < useShopLogos.Count; i++)
		{
			if (i < 0 || i >= useShopLogos.Count)
			{
				continue;
			}
			if (useShopLogos[i] == null)
			{
				continue;
			}
			useShopLogos[i].Clear();
			useShopLogos[i].transform.position = SingletonMono<MapInfo>.I.recycleShopPos.position;
			useShopLogos[i].usePointIndex = -1;
			recycleShopLogos.Enqueue(useShopLogos[i]);
		}
		if (useShopLogos.Count > 0)
		{
			useShopLogos = new List<MapLogo>();
			recordNullShopLogos = new Queue<int>();
		}
	}

	/// <summary>
	/// Same as ReleaseAllShopLogo but for area markers, using AreaLogoToCellClear to detach each
	/// one from its cell.
	/// </summary>
	public void ReleaseAllAreaLogo()
	{
		//用过的数据直接隐藏
		for (int i = 0; i < useAreaLogos.Count; i++)
		{
			if (i < 0 || i >= useAreaLogos.Count)
			{
				continue;
			}
			if (useAreaLogos[i] == null)
			{
				continue;
			}
			useAreaLogos[i].AreaLogoToCellClear();
			useAreaLogos[i].usePointIndex = -1;
			recycleLogos.Enqueue(useAreaLogos[i]);
		}
		if (useAreaLogos.Count > 0)
		{
			useAreaLogos = new List<MapAreaLogo>();
			recordNullAreaLogos = new Queue<int>();
		}
	}

	private Vector3 GetRectStartPos()
	{
		Coordinate coord = mapController.GetCoordinate();
		mapWorldPos = mapController.ConvertCoordinateToWorld(coord);
		var halfSize = size / 2;
		startPos = mapWorldPos - new Vector3(halfSize, 0, halfSize);
		startPos.y = 0;
		return startPos;
	}

	/// <summary>
	/// Passes the camera's y as the depth to ScreenToWorldPoint, which lands on the ground plane
	/// when the camera looks straight down; y is then forced to 0. Screen point (0,0) is the
	/// bottom-left corner.
	/// </summary>
	private Vector3 GetScreenPos(Vector2 screen)
	{
		Vector3 Position = new Vector3(screen.x, screen.y, mainCamera.transform.position.y);
		Vector3 worldPos = mainCamera.ScreenToWorldPoint(Position);
		worldPos.y = 0;
		return worldPos;
	}

	/// <summary>
	/// First hides markers whose cell lies more than 150 pixels outside the screen. It then walks a
	/// screenRow by screenCol window of cells that starts at the cell under the screen's
	/// bottom-left corner, hiding cells that are just off screen and giving a pooled or new marker
	/// to each visible cell that holds shops and has none.
	/// </summary>
	private void CheckAreaPointSus()
	{

		var count = useAreaLogos.Count;
		for (int i = 0; i < count; i++)
		{
			var logo = useAreaLogos[i];
			if (logo == null)
			{
				continue;
			}
			var cell = logo.Cell;
			if (mainCamera.IsScreenOut(cell.position, new Vector2(150, 150)))
			{
				this.HideArea(cell);
			}
		}
		var screenPos = this.GetScreenPos(Vector3.zero);
		this.ConvertIndex(startPos, screenPos, out var outIndex);
		TestCube(screenPos, "屏幕点");

		MapAreaLogo val = null;
		count = screenRow * screenCol;
		int xRow = 0;
		int yRow = 0;
		for (int i = 0; i < count; i++)
		{
			if (i > 0)
			{
				// Window cell i is offset by column i % screenRow and row i / screenRow from
				// outIndex; e.g. screenRow 6, cellRow 20 and i 8 give outIndex + 2 + 20.
				xRow = i % screenRow;
				yRow = (i / screenRow) * this.cellRow;
			}
			int index = outIndex + xRow + yRow;//正方形
			if (index < 0 || index >= cellRow * cellRow)
			{
				continue;
			}
			var indexCell = cells[index];
			// Empty cells never get a marker.
			if (indexCell.count == 0)
			{
				continue;
			}
			if (mainCamera.IsScreenOut(indexCell.position, new Vector2(0, 0)))
			{
				this.HideArea(indexCell);
				continue;
			}
			if (indexCell.AreaLogo == null)
			{
				if (recycleLogos.Count > 0)
				{
					val = recycleLogos.Dequeue();
				}
				else
				{
					val = new MapAreaLogo();
				}
				// Freed slots are filled first, so existing markers keep their indices.
				if (recordNullAreaLogos.Count > 0)
				{
					int indx = recordNullAreaLogos.Dequeue();
					val.usePointIndex = indx;
					useAreaLogos[indx] = val;
				}
				else
				{
					useAreaLogos.Add(val);
					val.usePointIndex = useAreaLogos.Count - 1;
				}
				indexCell.Set(val);
			}
		}
	}

	/// <summary>
	/// Hides shop markers that are more than 150 pixels off screen. Then, for each window cell, it
	/// asks MapFileMa to download the model of every shop not flagged isMapShow whose position is
	/// on screen, tagging the shop with its cell first.
	/// </summary>
	private void CheckCellInShopSus()
	{
		if (curMapInfo.levelType != EMapLevel.Point)
		{
			return;
		}
		//没到全部加载出来，不让进来
		if (Singleton<MapMa>.I.state != EMapState.RunMap)
		{
			return;
		}
		var count = useShopLogos.Count;
		for (int i = 0; i < count; i++)
		{
			var logo = useShopLogos[i];
			if (logo == null)
			{
				continue;
			}
			if (mainCamera.IsScreenOut(logo.transform.position, new Vector2(150, 150)))
			{
				this.HideShop(logo);
			}
		}
		var screenPos = this.GetScreenPos(Vector3.zero);
		this.ConvertIndex(startPos, screenPos, out var outIndex);
		TestCube(screenPos, "屏幕点");
		count = screenRow * screenCol;
		int xRow = 0;
		int yRow = 0;
		double longitude = 0;
		double latitude = 0;

		for (int i = 0; i < count; i++)
		{
			xRow = i % screenRow;
			yRow = (i / screenRow) * this.cellRow;
			int index = outIndex + xRow + yRow;//正方形
			if (index < 0 || index >= cellRow * cellRow)
			{
				continue;
			}
			var indexCell = cells[index];
			if (indexCell.count == 0)
			{
				continue;
			}
			for (var k = 0; k < indexCell.shops.Count; k++)
			{
				var shop = indexCell.shops[k];
				if (shop.isMapShow)
				{
					continue;
				}
				shop.GetWorldPos(out longitude, out latitude);
				var coor = new Coordinate(longitude, latitude);
				var worldPos = mapController.ConvertCoordinateToWorld(coor);
				if (mainCamera.IsScreenOut(worldPos, new Vector2(0, 0)))
				{
					continue;
				}
				shop.cell = indexCell;
				Singleton<MapFileMa>.I.DownloadModel(shop);
			}
		}
	}

	/// <summary>
	/// FixedUpdate does nothing while this is false.
	/// </summary>
	public bool isUpdate;

	public MapController mapController;

	public Camera mainCamera;

	public Transform pointParent;

	public bool isScreenAutoSplit;


	public bool isDebug;
	public bool isSphereDebug;

	private float width;

	private float halfWidth;

	[HideInInspector]
	public Bounds bound;//不知道啥用，占时用来保存位置信息

	private Vector3 mapWorldPos;

	private float moveDistance;

	private Vector3 startPos;

	public MapLevelInfo curMapInfo;
	public List<MapLevelInfo> infos = new List<MapLevelInfo>();
	private Dictionary<EMapLevel, MapLevelInfo> infoDic = new Dictionary<EMapLevel, MapLevelInfo>();

	[Header("调试相关")]
	public GameObject testOriginPre;
	private GameObject testOrigin;
	public GameObject testScreenCubePre;
	private GameObject testScreenCube;

	public GameObject testShopPre;

	/// <summary>
	/// Set to 1 when AFreshArea is called during a rebuild; ReBuildMap resets it and refreshes once
	/// more.
	/// </summary>
	private int queueCount = 0;

	List<GameObject> testPoints = new List<GameObject>();

	/// <summary>
	/// Debug-only marker: the two named markers are created once and only moved afterwards, while
	/// any other name creates a new cube on every call.
	/// </summary>
	private void TestCube(Vector3 center, string name)
	{
		if (!isDebug)
		{
			return;
		}
		GameObject cube = null;
		if (name == "起始点")
		{
			if (this.testOrigin == null)
			{
				cube = GameObject.Instantiate(testOriginPre);
				this.testOrigin = cube;
			}
			else
			{
				cube = this.testOrigin;
			}

		}
		else if (name == "屏幕点")
		{
			if (this.testScreenCube == null)
			{
				cube = GameObject.Instantiate(testScreenCubePre);
				this.testScreenCube = cube;
			}
			else
			{
				cube = this.testScreenCube;
			}
		}
		else
		{
			cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		}
		cube.transform.localScale = new Vector3(50, 50, 50);
		cube.transform.position = center;
		cube.name = name;
	}

	/// <summary>
	/// Creates a new small marker under pointParent on every call and keeps it in testPoints, one
	/// per shop while debugging.
	/// </summary>
	private void TestCube2(Vector3 center, string name)
	{
		if (!isDebug)
		{
			return;
		}
		GameObject cube = GameObject.Instantiate(testShopPre);
		cube.transform.localScale = new Vector3(5, 5, 5);
		cube.transform.SetParent(this.pointParent);
		cube.transform.position = center;
		cube.name = name;
		testPoints.Add(cube);
	}


	private void TestDebugSus()
	{
	}
}
