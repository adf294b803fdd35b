/*
 * Shows the current player's backpack items of one kind as swipeable pages of pageCount entries
 * each. InitPage fetches the items for the kind, rebuilds every page through SetItems and returns
 * to page 0. AnimationShowPanel wraps that rebuild with scale changes and a bounce on the current
 * page, and AnimationHidePanel scales the current page to zero before deactivating the panel.
 * Initialize runs only once, and the scale calls all act on swipePage's current page.
 */
using UnityEngine;
using System.Collections.Generic;
using RSG;

public class BagPanel : MonoBehaviour, IItemPanel
{
    /// <summary>
    /// Arguments for SetScale: true gives full scale, false gives zero scale.
    /// </summary>
    public const bool SCALE_OPEN = true;
    public const bool SCALE_CLOSE = false;

    private List<BackpackItem> _items;
    public SwipePage swipePage;
    private bool _isInitialized;
    private GameObject _bagPage;
    public string currentKind;
    public int pageCount = 9;
    public float animationDuration = 0.3f;

    private void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (_isInitialized)
        {
            return;
        }
        swipePage.Initialize();
        SetScale(SCALE_CLOSE);
        _isInitialized = true;
    }

    public void SetItems(object items)
    {
        _items = (List<BackpackItem>)items;

        // Ceiling division: 10 items with pageCount 9 give 1, then the remainder bumps it to 2
        // pages; exactly 9 items stay at 1.
        int page = _items.Count / pageCount;
        if (_items.Count % pageCount != 0)
            page++;

        swipePage.RemoveAllPages();

        // An empty backpack still gets one empty page, so the scale calls always have a current
        // page to work on.
        if (page == 0)
        {
            addNewPage();
        }
        else
        {
            for (int i = 0; i < page; i++)
                addNewPage();
        }

        // Each chunk of at most pageCount items goes to the page with the same index.
        List<List<BackpackItem>> items2D = _items.SplitList<BackpackItem>(pageCount);
        for (int i = 0; i < items2D.Count; i++)
        {
            swipePage.GetPage(i).GetComponent<BagItemPage>()
                .SetItems(items2D[i]);
        }
    }

    private void addNewPage()
    {
        var newPage = GameObject.Instantiate(Resources.Load("Prefabs/Shop/ItemsPage")) as GameObject;
        swipePage.AddPage(newPage);
    }

    public IPromise AnimationShowPanel(string kind)
    {
        // The page that is current before the rebuild is set to full scale; after InitPage the new
        // current page is set to zero and then bounced in.
        SetScale(SCALE_OPEN);

        return InitPage(kind)
        .Then(() =>
        {
            SetScale(SCALE_CLOSE);
            ShowBagPanel();
            return Promise.Resolved();
        })
        .Then(() =>
        {
            return Singleton<EffectUtil>.Instance.ScaleBounce(swipePage.GetCurrentPage(), animationDuration);
        });
    }

    public IPromise AnimationHidePanel()
    {
        return Singleton<EffectUtil>.Instance.Scale(swipePage.GetCurrentPage(), animationDuration, SCALE_CLOSE).Then(() =>
        {
            HideBagPanel();
        });
    }

    public void ShowBagPanel()
    {
        // Starting from zero scale lets ScaleBounce grow the page in from nothing.
        swipePage.GetCurrentPage().transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
    }
    public void HideBagPanel()
    {
        gameObject.SetActive(false);
    }

    public IPromise InitPage(string kind)
    {
        currentKind = kind;
        SetItems(Singleton<UserManager>.Instance.CurrentGc().GetBackpackItemsByKind(kind));
        swipePage.SetToPage(0);
        return Promise.Resolved();
    }

    public void SetScale(bool isOpen)
    {
        swipePage.GetCurrentPage().transform.localScale = isOpen ? Vector3.one : Vector3.zero;
    }

}
