/*
 * Places the single selection pointer on a hexagon. RenderSelectPointerOn destroys any existing
 * pointer, instantiates a new one at the hexagon's position and then applies the heights and
 * avatar. UpdateSelectPointerOn re-applies only the heights and avatar to the pointer already in
 * place.
 */
using UnityEngine;

public class SelectPointerRenderer : Singleton<SelectPointerRenderer>
{
	public GameObject selectPointerContainer;
	public GameObject selectPointerPrefab;

	public float selectPointerBaseHeightMargin = 0.7f;
	public float nonWildLandHeightMargin = 0.3f;

	private GameObject _selectPointerGo;
	private SelectPointer _selectPointer;

	public void RenderSelectPointerOn(Hexagon hexagon)
	{
		moveSelectPointerTo(hexagon.hexCoord);
		UpdateSelectPointerOn(hexagon);
	}

	public void UpdateSelectPointerOn(Hexagon hexagon)
	{
		updateSelectPointerHeight(calcSelectPointerBaseHeight(hexagon), calcSelectPointerHeight(hexagon));
		updateSelectPointerCharacterImage(hexagon);
	}

	public void DestroySelectPointer()
	{
		if (_selectPointerGo != null) {
			Destroy(_selectPointerGo);
		}
		_selectPointerGo = null;
	}

	private void moveSelectPointerTo(HexCoord hexCoord)
	{
		if (selectPointerPrefab == null) {
			// Without a prefab the old pointer, if any, stays where it was and the following
			// update still applies to it.
			return;
		}
		if (_selectPointerGo != null) {
			Destroy(_selectPointerGo);
		}
		_selectPointerGo = Instantiate(selectPointerPrefab,
		                                               hexCoord.ToPix(),
		                                               selectPointerPrefab.transform.rotation) as GameObject;
		_selectPointer = _selectPointerGo.GetComponent<SelectPointer>();
		if (selectPointerContainer != null) {
			_selectPointerGo.transform.parent = selectPointerContainer.transform;
		}
	}

	private void updateSelectPointerHeight(float baseHeight, float pointerHeight)
	{
		if (_selectPointerGo == null || _selectPointer == null) {
			return;
		}
		Vector3 pos = _selectPointerGo.transform.position;
		pos.z = baseHeight;
		_selectPointerGo.transform.position = pos;
		_selectPointer.SetPointerHeight(pointerHeight);
	}

	private float calcSelectPointerBaseHeight(Hexagon hexagon)
	{
		// With baseHeight 1.0 and the default margins, a wild hexagon gives 1.7 and any other
		// gives 2.0.
		float height = hexagon.baseHeight + selectPointerBaseHeightMargin;
		if (!hexagon.isWild) {
			height += nonWildLandHeightMargin;
		}
		return height;
	}

	private float calcSelectPointerHeight(Hexagon hexagon)
	{
		// The root takes the base height as its z, while this sum becomes the inner pointer's
		// local z.
		return hexagon.terrainHeight + hexagon.landStatusHeight;
	}

	private void updateSelectPointerCharacterImage(Hexagon hexagon)
	{
		if (_selectPointer == null) {
			return;
		}
		// Wild hexagons pass 0, which hides the avatar.
		int characterId = hexagon.hexData.isWild ? 0 : hexagon.hexData.characterId;
		_selectPointer.SetGcImage(characterId);
	}
}
