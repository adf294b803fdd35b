/*
 * Builds and disposes of the visual objects placed on map hexagons: terrain models, land-status
 * markers for fighting or constructing, and ocean grid tiles. A terrain or status object is first
 * taken from its recycler by key, or else instantiated from a prefab. It is then parented to the
 * hexagon with a reset local transform so it sits at the hexagon's origin. Disposal hands it back
 * to the recycler under the same key or destroys it. Terrain prefab lists loaded from Resources,
 * and the bounds for each terrain name and status key, are cached in dictionaries for the life of
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Valderix;

public class MapRenderer : Singleton<MapRenderer>
{
	private const string MAP_RESOURCE_ROOT = "Prefabs/Map";
	private const string LAND_RESOURCE_ROOT = "Lands";

	public float oceanHeight = 0.12f;

	public GameObject[] defaultPrefabs;
	public GameObjectRecycler terrainRecycler;

	public GameObject landStatusFightingPrefab;
	public GameObject landStatusConstructingPrefab;
	public GameObjectRecycler landStatusRecycler;

	public GameObject oceanContainer;
	public GameObject oceanPrefab;

	private Dictionary<string, Object[]> _preloadTerrainPrefabs = new Dictionary<string, Object[]>();
	private Dictionary<string, Bounds> _allTerrainBounds = new Dictionary<string, Bounds>();
	private Dictionary<string, Bounds> _allLandStatusBounds = new Dictionary<string, Bounds>();

	public void RenderTerrain(Hexagon hexagon)
	{
		GameObject land = null;
		// Ocean hexagons get no terrain object; terrainObject is still set, to null, below.
		if (hexagon.terrain.name == "ocean") {
			// Skip horizon level ocean terrain
		} else {
			if (terrainRecycler != null) {
				land = terrainRecycler.AcquireGameObject(hexagon.terrain.key);
			}

			// If cannot recycle old one, create a new one.
			if (land == null) {
				GameObject prefab = getLandPrefab(hexagon.terrain);
				if (prefab != null) {
					land = Object.Instantiate(prefab) as GameObject;
				}
			}

			if (land != null) {
				// Bounds are cached by terrain name, so every later object of that name reuses the
				// bounds measured on the first one, even when a different random prefab was
				// picked.
				Bounds bounds = getTerrainBounds(hexagon.terrain.name, land);
				hexagon.terrainBounds = bounds;

				land.transform.parent = hexagon.gameObject.transform;
				resetGameObjectTransform(land);
			}
		}

		hexagon.terrainObject = land;
	}

	public void RecycleTerrain(Terrain terrain, GameObject terrainObject)
	{
		if (terrainObject == null) {
			return;
		}
		// The object is destroyed when there is no recycler or the recycler does not take it back.
		if (terrainRecycler == null || !terrainRecycler.RecycleGameObject(terrain.key, terrainObject)) {
			Object.Destroy(terrainObject);
		}
	}

	public void RenderLandStatus(Hexagon hexagon, string[] landStatusKeys)
	{
		foreach (string landStatusKey in landStatusKeys) {
			// Any object already on the hexagon for this key is released first, so rendering the
			// same key twice replaces rather than stacks.
			RecycleLandStatus(landStatusKey, hexagon.GetLandStatusObject(landStatusKey));

			GameObject landStatus = acquireLandStatusGameObject(landStatusKey);
			if (landStatus == null) {
				// Only the fighting and constructing keys have prefabs; any other key yields no
				// object.
				GameObject prefab = getLandStatusPrefab(landStatusKey);
				if (prefab != null) {
					landStatus = Object.Instantiate(prefab) as GameObject;
				}
			}

			if (landStatus != null) {
                hexagon.SetOrAddLandStatusObject(landStatusKey, landStatus);
				
				Bounds bounds = getLandStatusBounds(landStatusKey, landStatus);
				hexagon.SetOrAddLandStatusBounds(landStatusKey, bounds);

				landStatus.transform.parent = hexagon.gameObject.transform;
				resetGameObjectTransform(landStatus);
			}
		}
	}

	public void RecycleLandStatus(string landStatusKey, GameObject landStatusObject)
	{
		if (landStatusObject == null) {
			return;
		}
		if (landStatusRecycler == null ||
			!landStatusRecycler.RecycleGameObject(landStatusKey, landStatusObject)) {
			Object.Destroy(landStatusObject);
		}
	}

	public OceanGrid RenderOceanGrid(PixCoord gridCoord)
	{
		Vector3 position = gridCoord * MapUtils.mapSetting.oceanGridDistance;
		position.z = oceanHeight;
		GameObject oceanGo = Object.Instantiate(oceanPrefab, position, oceanPrefab.transform.rotation) as GameObject;
		if (oceanContainer != null) {
			oceanGo.transform.parent = oceanContainer.transform;
		}
		OceanGrid oceanGrid = oceanGo.GetComponent<OceanGrid>();
		oceanGrid.Initialize(gridCoord, oceanHeight);
		return oceanGrid;
	}

	private Bounds getTerrainBounds(string terrainName, GameObject land)
	{
		Bounds bounds;
		if (!_allTerrainBounds.TryGetValue(terrainName, out bounds)) {
			bounds = calcObjectBounds(land);
			_allTerrainBounds.Add(terrainName, bounds);
		}
		return bounds;
	}

	private Bounds getLandStatusBounds(string landStatusName, GameObject landStatusGo)
	{
		Bounds bounds;
		if (!_allLandStatusBounds.TryGetValue(landStatusName, out bounds)) {
			bounds = calcObjectBounds(landStatusGo);
			_allLandStatusBounds.Add(landStatusName, bounds);
		}
		return bounds;
	}

	private Bounds calcObjectBounds(GameObject go)
	{
		Vector3 center = Vector3.zero;
		// Starting from a zero-size box at the world origin, Encapsulate keeps the origin inside
		// the result: a renderer spanning x 5 to 7 gives bounds spanning x 0 to 7. With no
		// renderers the zero box is returned.
		Bounds bounds = new Bounds(center, Vector3.zero);

		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0) {
			return bounds;
		}

		foreach (Renderer render in renderers) {
			center += render.bounds.center;
		}
		center /= renderers.Length;

		foreach (Renderer render in renderers) {
			bounds.Encapsulate(render.bounds);
		}

		return bounds;
	}

	private void resetGameObjectTransform(GameObject go)
	{
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}

	private GameObject getLandPrefab(Terrain terrain)
	{
		string prefabName = FileUtil.JoinPath(MAP_RESOURCE_ROOT,
		                                      LAND_RESOURCE_ROOT,
		                                      terrain.kind,
		                                      terrain.name);
		Object[] prefabs = getLandPrefabs(prefabName);
		if (prefabs.Length > 0) {
			// Random.Range with ints excludes the upper limit, so any loaded asset from index 0 to
			// Length-1 can be picked.
			return prefabs[Random.Range(0, prefabs.Length)] as GameObject;
		}
		if (terrain.name == "ocean") {
			return null;
		}
		// This fallback serves non-ocean terrain with no assets in its folder; index 0 of
		// defaultPrefabs is never chosen here.
		return defaultPrefabs[Random.Range(1, defaultPrefabs.Length)];
	}

	private Object[] getLandPrefabs(string prefabName)
	{
		Object[] prefabs;
		if (!_preloadTerrainPrefabs.TryGetValue(prefabName, out prefabs)) {
			// The result is cached even when empty, so a missing folder is looked up only once.
			prefabs = Resources.LoadAll(prefabName);
			_preloadTerrainPrefabs.Add(prefabName, prefabs);
		}
		return prefabs;
	}

	private GameObject getLandStatusPrefab(string landStatusKey)
	{
		switch (landStatusKey) {
		case "land_status_fighting":
			return landStatusFightingPrefab;
		case "land_status_constructing":
			return landStatusConstructingPrefab;
		}
		return null;
	}

	private GameObject acquireLandStatusGameObject(string landStatusKey)
	{
		if (landStatusRecycler == null) {
			return null;
		}
		return landStatusRecycler.AcquireGameObject(landStatusKey);
	}
}
