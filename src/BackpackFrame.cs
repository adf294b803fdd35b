/*
 * Slides a paged backpack panel up into view and back down, filled with the current user's
 * backpack items that suit the selected hexagon. Showing reloads and filters the items and builds
 * one swipe page per chunk, and the page counter follows each swipe. The showing and toggling
 * flags gate show and hide so a slide cannot start while another runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Linq;
using RSG;

public class BackpackFrame : MonoBehaviour
{
    public Button btnBack;
    public SwipePage swipePage;
    public List<BackpackItem> items = new List<BackpackItem>();
    public Text txtPageCount;
    public ItemDescPanel itemDescPanel;

    public static int DEFAULT_COUNT_PER_PAGE = 8;

    private Vector3 _origPosition;
    private Vector3 _hidePosition;

    private bool _isItemFrameShowing = false;
    private bool _isItemFrameToggling = false;

    private int _count_per_page;

    private List<BackpackItem> _items;

    void Start()
    {
        _count_per_page = DEFAULT_COUNT_PER_PAGE;
        swipePage.Initialize();
        _origPosition = gameObject.transform.position;
        // The hidden spot is the start position moved down by the panel's own rect height; the
        // panel starts there.
        _hidePosition = new Vector3(_origPosition.x, _origPosition.y - gameObject.GetComponent<RectTransform>().rect.height, _origPosition.z);
        gameObject.transform.position = _hidePosition;  
        btnBack.onClick.AddListener(() =>
        {
            HideItemFrame();
        });
    }

    public void AddItem(BackpackItem item)
    {
        _items.Add(item);
        SetItems(_items);
    }

    public void SetItems(List<BackpackItem> items)
    {
        _items = items;
        // Page count is a ceiling division: 17 items at 8 per page give 2, and the remainder of 1
        // adds a third page.
        var total = items.Count / _count_per_page;
        if (items.Count % _count_per_page != 0)
        {
            total += 1;
        }
        swipePage.RemoveAllPages();
        // With no items one empty page is still added, so the counter reads 1/1 rather than 1/0.
        if (total == 0)
        {
            addNewPage();
        }
        for (int i = 0; i < total; i++)
        {
            addNewPage();
        }
        // Each chunk from the split goes to the page at the same index, so page i shows the items
        // from i times the page size onward.
        var itemLists = CommonUtil.SplitList<BackpackItem>(items, _count_per_page);
        for (int i = 0; i < itemLists.Count; i++)
        {
            swipePage.GetPage(i).GetComponent<ItemPage>().SetItems(itemLists[i]);
        }
        UpdatePageCountText();
        // The swipe callback is set again on every call and refreshes the counter after each
        // swipe.
        swipePage.SetOnSwipeDone(() => {
            UpdatePageCountText();
        });
    }

    private void addNewPage()
    {
        var item_page = Instantiate(Resources.Load("Prefabs/Map/Backpack/ItemsPage")) as GameObject;
        swipePage.AddPage(item_page);
    }


    public void SetCountPerPage(int count)
    {
        _count_per_page = count;
    }


    public void UpdatePageCountText()
    {   
        txtPageCount.text = (swipePage.GetCurrentPageIndex()+1).ToString() + "/" + (swipePage.GetPageCount()).ToString();
    }

    public void ShowItemFrame()
    {
        if (_isItemFrameShowing || _isItemFrameToggling)
        {
            return;
        }
        SetItems(GetUseableProps(HexagonSelectManager.Instance.selectedHexagon));
        // If the stored page index now lies past the last page, e.g. index 2 with only 2 pages, it
        // moves to the last page.
        if (swipePage.GetCurrentPageIndex() != 0 && swipePage.GetPageCount() < swipePage.GetCurrentPageIndex()+1)
        {
            swipePage.SetToPage(swipePage.GetPageCount() - 1);
        }
        MoveItemFrame(_hidePosition, _origPosition, 0.2f, UpdateBackpackFramePosition);
        UpdatePageCountText();
        _isItemFrameShowing = true;
    }

    /// <summary>
    /// Filters the user's backpack by hexagon kind; wild is tested before self, and any other
    /// hexagon uses the KINDS_FOR_OTHER list.
    /// </summary>
    public List<BackpackItem> GetUseableProps(Hexagon currentHexagon)
    {
        var items = Singleton<UserManager>.Instance.CurrentGc().GetBackpackItems();
        if (currentHexagon.isWild)
        {
            return items.Where(i => { return PropsManager.KINDS_FOR_WILD.Contains(i.monster.kind); }).ToList();
        } else if (currentHexagon.isSelf)
        {
            return items.Where(i => { return PropsManager.KINDS_FOR_SELF.Contains(i.monster.kind); }).ToList();
        } else
        {
            return items.Where(i => { return PropsManager.KINDS_FOR_OTHER.Contains(i.monster.kind); }).ToList();            
        }
    }

    public void HideItemFrame()
    {
        if (!_isItemFrameShowing || _isItemFrameToggling)
        {
            return;
        }
        itemDescPanel.HidePanel();
        MoveItemFrame(_origPosition, _hidePosition, 0.2f, UpdateBackpackFramePosition);
        _isItemFrameShowing = false;
    }

    public void MoveItemFrame(Vector3 startPos, Vector3 endPos, float durationTime, Action<Vector3> update)
    {
        // Ignores the request while a slide runs; the toggling flag clears only when the move
        // animation's promise resolves.
        if (_isItemFrameToggling)
        {
            return;
        }
        _isItemFrameToggling = true;
        Singleton<AnimationUtil>.Instance
            .AnimateMove(startPos,endPos, 0.2f, update)
            .Then(()=> {
                _isItemFrameToggling = false;
            });
    }

    private void UpdateBackpackFramePosition(Vector3 position)
    {
        gameObject.transform.position = position;
    }

}
