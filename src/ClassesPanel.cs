/*
 * Shows a slide-down list of class groups. Callers hand over the groups with SetClasses. Each time
 * the panel is about to slide in, it scrolls to the top, clears the list and adds one ClassItem
 * prefab per stored group. Init wires the back-button toggle and the row callback that binds each
 * new row to its Group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RSG;
using Pathfinding.Serialization.JsonFx;
using Valderix.AnalyticsEvents;

public class ClassesPanel : SlideDownPanel
{
	private const float SCALE_TIME_IN_SECONDS = 0.2f;
	private const string CLASS_ITEM_PATH = "Prefabs/Map/UserInfo/ClassItem";
	
	public GameObject frameClasses;
	public ListViewVertical content;
	public ScrollRect panel;

	private bool _isInit;
	private List<Group> _groups;

	private void Start()
	{
		Init();
	}

	private void addListeners()
	{
		if (btnBack != null)
		{
			btnBack.onClick.AddListener(() =>
			{
				TogglePanel();
			});
		}
	}

	public void SetClasses(List<Group> groups)
	{
		_groups = groups;
	}

	private void onGroupAdded(GameObject gameObject, object data, int order)
	{
		Group grp = data as Group;
		ClassItem classItem = gameObject.GetComponent<ClassItem>();
		classItem.SetClassGroup(grp);
	}

	public void Init()
	{
		// Start and outside callers may both call Init, and this flag keeps listeners and the row
		// callback from being registered twice.
		if (_isInit)
		{
			return;
		}
		base.init();
		content.InitProperties();
		addListeners();
		// 本層
		content.SetPaddingTop(0.0f);
		content.SetPaddingBottom(0.0f);
		// 新增事件
		content.SetOnAddedEvent(onGroupAdded);
		_isInit = true;
	}

	private void panelInit()
	{
		content.ClearList();
		if (_groups != null)
		{
			foreach (Group grp in _groups)
			{
				content.AddToList(CLASS_ITEM_PATH, grp);
			}
		}
	}

	protected override void beforePanelSlidedIn()
	{
		panel.MoveToTop();
		panelInit();
	}
}
