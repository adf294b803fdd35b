/*
 * A paging scroll view: when a drag ends, the content animates to the previous, next or same page,
 * depending on how far the pointer moved. Initialize runs once from Start; it records the
 * content's starting world position and its children as pages. CalculateContentSize then sizes the
 * content to one viewport per page and caches each page's target position along the paging axis.
 * MovetoPage animates to a cached position, blocks further moves until it finishes, then calls the
 * callback from SetOnSwipeDone. Adding or removing pages recalculates sizes and positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SwipePage : ScrollRect
{
    /// <summary>
    /// Divides the first page's size: a drag must exceed size/threshold to change page, for example
    /// 100 pixels for a 400-wide page at 4.
    /// </summary>
    public float threshold = 4;

    public bool IsElastic = true;
    public bool isVertical = false;

    private Vector2 _pressedPoint;
    private List<GameObject> _pages = new List<GameObject>();
    private List<Vector3> _pagesPosition = new List<Vector3>();
    private UnityEngine.Events.UnityAction _afterSwipe;
    /// <summary>
    /// Page 0's position, and the origin from which every other page position is measured.
    /// </summary>
    private Vector3 _contentInitPosition;
    private int _currentIndex;
    private bool _isInitialized = false;
    /// <summary>
    /// True while a MovetoPage animation runs; other MovetoPage calls return at once until it
    /// completes.
    /// </summary>
    private bool _isSwiping = false;

    new void Start()
    {
        base.Start();
        Initialize ();
    }

    public void Initialize()
    {
        if (_isInitialized) {
            return;
        }
        if (IsElastic) {
            movementType = IsElastic ? MovementType.Elastic : MovementType.Clamped;
        }
        _contentInitPosition = content.transform.position;
        if (this.content.childCount != 0) {
            for (int i = 0; i < this.content.childCount; i++) {
                _pages.Add (content.GetChild (i).gameObject);
            }
            CalculateContentSize ();
        }
        _isInitialized = true;
    }

    public void OnDrag(PointerEventData data)
    {
        base.OnDrag(data);
    }

    public override void OnBeginDrag(PointerEventData data)
    {
        base.OnBeginDrag(data);
        // Recorded in screen pixels, to be compared with the release point.
        _pressedPoint = data.position;
        
    }



    public override void OnEndDrag(PointerEventData data)
    {
        if (this.content.childCount == 0) {
            return;
        }
        // A positive x means a rightward drag; a positive y means an upward one.
        var x = data.position.x - _pressedPoint.x;
        var y = data.position.y - _pressedPoint.y;
        var w = content.GetChild (0).GetComponent<RectTransform> ().sizeDelta.x / threshold;
        var h = content.GetChild (0).GetComponent<RectTransform> ().sizeDelta.y / threshold;
        if (!isVertical) {
            // With a limit of 100, a drag of 80 snaps back, +150 moves to the previous page and
            // -150 moves to the next.
            if (Mathf.Abs (x) - w <= 0) {
                MovetoPage (_currentIndex);
                return;
            } else if (x - w > 0) {
                MoveToPrevious ();
                return;
            } else if (x - w < 0) {
                MoveToNext ();
                return;
            }
        } else {
            // Vertically, an upward drag past h goes to the previous page and a downward one goes
            // to the next.
            if (Mathf.Abs (y) - h <= 0) {
                MovetoPage (_currentIndex);
                return;
            } else if (y - h > 0) {
                MoveToPrevious ();
                return;
            } else if (y - h < 0) {
                MoveToNext ();
                return;
            }
        }
    }

    public void MoveToNext()
    {
        // On the last page this snaps back to the current page instead.
        if (_currentIndex + 1 < this._pages.Count) {
            MovetoPage (_currentIndex + 1);
            return;
        } else {
            MovetoPage (_currentIndex);
        }
    }

    public void MoveToPrevious()
    {
        if (_currentIndex-1 >= 0) {
            MovetoPage (_currentIndex-1);
            return;
        } else {
            MovetoPage (_currentIndex);
        }
    }

    public void MovetoPage(int index)
    {
        if (_isSwiping) {
            return;
        }
        _isSwiping = true;

        var target = GetPagePosition (index);
        // The index changes before the animation starts, so GetCurrentPageIndex already reports
        // the target.
        _currentIndex = index;
        Singleton<AnimationUtil>.Instance.AnimateMove (content.transform.position, target, 0.25f, UpdateContentPosition)
            .Then (() => {
                _isSwiping = false;
                if (_afterSwipe != null) {
                    _afterSwipe ();
                }
            });
    }

    private void UpdateContentPosition(Vector3 pos)
    {
        content.transform.position = pos;
    }

    public void SetToPage(int index)
    {
        var target = GetPagePosition (index);
        _currentIndex = index;
        UpdateContentPosition (target);
    }

    public void CalculateContentSize()
    {
        // fix content size
        _pagesPosition = new List<Vector3> ();
        RectTransform viewRT = this.viewport.GetComponent<RectTransform> ();
        // With 3 horizontal pages in a 400x300 viewport, the content becomes 1200x300 and the
        // pages sit at x0, x0-400 and x0-800.
        var contentWidth = _pages.Count * viewRT.rect.width;
        var contentHeight = _pages.Count * viewRT.rect.height;
        content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (!isVertical ? contentWidth : viewRT.rect.width,
                               !isVertical ? viewRT.rect.height : contentHeight);
        // Page 0 is always the content's initial position.
        _pagesPosition.Add (_contentInitPosition);
        for (int i = 1; i < _pages.Count; i++) {
            _pagesPosition.Add (new Vector3 (!isVertical ? _contentInitPosition.x + viewRT.rect.width*i * -1 : content.transform.position.x,
                                           !isVertical ? _contentInitPosition.y : _contentInitPosition.y + viewRT.rect.height*i * -1,
                                           _contentInitPosition.z));
        }
    }

    public void AddPage(GameObject go)
    {
        this._pages.Add(go);
        this.CalculateContentSize();
        go.transform.parent = this.content.transform;
    }

    public void RemoveAllPages()
    {
        RemoveLastPages (this._pages.Count);
    }

    public void RemoveLastPages(int count=1)
    {
        if(count == 0) {
            return;
        }
        for (int i = 0; i < count; i++) {
            // Always takes the current last page, so pages go in reverse order of adding.
            GameObject lastItemObj = this._pages [this._pages.Count - 1];
            this._pages.Remove (lastItemObj);
            GameObject.Destroy (lastItemObj);
        }

        this.CalculateContentSize ();
    }

    public Vector3 GetPagePosition(int index)
    {
        // Only the paging-axis coordinate comes from the cache; the other follows the content's
        // current position.
        var pagePos = _pagesPosition [index];
        var defaultY = content.transform.position.y;
        var defaultX = content.transform.position.x;
        if (!isVertical) {
            return new Vector3 (pagePos.x, defaultY, pagePos.z);
        } else {
            return new Vector3 (defaultX, pagePos.y, pagePos.z);
        }
    }

    public GameObject GetCurrentPage()
    {
        return this._pages [this._currentIndex];
    }

    public GameObject GetPage(int index)
    {
        return this._pages [index];
    }

    public List<GameObject> GetAllPages()
    {
        // Returns the internal list itself, so changes made by callers affect paging.
        return this._pages;
    }

    public void SetOnSwipeDone(UnityEngine.Events.UnityAction callback)
    {
        this._afterSwipe = callback;
    }

    public int GetCurrentPageIndex()
    {
        return _currentIndex;
    }

    public int GetPageCount()
    {
        return this._pages.Count;
    }


}
