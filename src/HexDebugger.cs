/*
 * A debug overlay that the slash key toggles. While it is on, each frame labels every
 * "Land"-tagged object with its rounded hex coordinates. The label is a box centred on the
 * object's screen position, and objects outside the screen are skipped.
 */
using UnityEngine;

public class HexDebugger : MonoBehaviour
{
	private bool showDebugInfoGUI = false;

	public float boxWidth = 65;
	public float boxHeight = 25;

	private void OnGUI()
	{
		if(showDebugInfoGUI)
		{
			GameObject[] lands = GameObject.FindGameObjectsWithTag("Land");
			foreach (GameObject land in lands)
			{
				ShowHexCoordForLand(land);
			}
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Slash))
		{
			showDebugInfoGUI = !showDebugInfoGUI;
		}
	}

	private void ShowHexCoordForLand(GameObject targetObject)
	{
		Vector2 pos = (Vector2)Camera.main.WorldToScreenPoint(targetObject.transform.position);
		if(!(pos.x >= 0 && pos.x < Screen.width && pos.y >= 0 && pos.y < Screen.height)) return;
		// Screen points count y up from the bottom, while GUI rectangles count down from the top,
		// so y is flipped.
		pos.y = Screen.height - pos.y;
		// Moving by half the box size centres it on the point; with a width of 65, x moves left by
		// 32.5.
		pos.x = pos.x - (boxWidth * 0.5f);
		pos.y = pos.y - (boxHeight * 0.5f);
		Vector3 hpos = HexUtils.Pixel2Hex(targetObject.transform.position);
		// Coordinates are rounded to the nearest whole number for display.
		GUI.Box(new Rect(pos.x, pos.y, boxWidth, boxHeight), "(" + Mathf.Round(hpos.x) + ", " + Mathf.Round(hpos.y) + ")");
	}

	private void ShowObjectNameInGUIForObject(GameObject targetObject)
	{
		Vector2 pos = (Vector2)Camera.main.WorldToScreenPoint(targetObject.transform.position);
		pos.y = Screen.height - pos.y;
		pos.x = pos.x - (boxWidth * 0.5f);
		pos.y = pos.y - (boxHeight * 0.5f);
		GUI.Box(new Rect(pos.x, pos.y, boxWidth, boxHeight), targetObject.name);
	}
}
