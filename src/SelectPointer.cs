/*
 * Selection pointer component that shows or hides a character avatar and sets the height of its
 * inner pointer.
 */
using UnityEngine;

public class SelectPointer : MonoBehaviour
{
	public Texture[] avatarTextures;

	public GameObject characterImagePlane;
	public GameObject pointerContainer;

	void ShowGcImage()
	{
		if (characterImagePlane != null) {
			characterImagePlane.SetActive(true);
		}
	}

	void ResetGcImage()
	{
		if (characterImagePlane != null) {
			characterImagePlane.SetActive(false);
		}
	}

	public void SetGcImage(int characterId)
	{
		if (characterImagePlane == null) {
			return;
		}

		Renderer renderer = characterImagePlane.GetComponent<Renderer>();
		if (renderer == null) {
			return;
		}

		// 0 hides the avatar; any other id selects avatarTextures[id - 1], so id 3 uses index 2.
		if (characterId == 0) {
			ResetGcImage();
		} else {
			ShowGcImage();
			renderer.material.mainTexture = avatarTextures[characterId - 1];
		}
	}

	public void SetPointerHeight(float height)
	{
		if (pointerContainer != null) {
			Vector3 pos = pointerContainer.transform.localPosition;
			// Only the local z changes, moving the inner container relative to the pointer's own
			// root.
			pos.z = height;
			pointerContainer.transform.localPosition = pos;
		}
	}
}
