/*
 * Shows a pop-up panel describing one usable item and carries out its use. Selecting an item fades
 * the text and image out, swaps in the new item's details and fades them back. Confirming either
 * uses the item at the selected hexagon or, for attack items, just closes the panel. A use applies
 * local effects first, then runs the use animation and the server request together and afterwards
 * refreshes the item's frame from backpack data. Opening and closing scale the panel with a short
 * bounce and switch the input bypass flag.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using System.Collections.Generic;

public class ItemDescPanel : MonoBehaviour {

    public Text txtItemName;
    public ScrollableText txtDescription;
    public Text txtSellPrice;
    public Image itemImage;
    public Button btnUseConfirm;
    public Button btnUseCancel;
    public ItemFrame itemFrame;

    public Vector3 openedScale = Vector3.one;
    public Vector3 expandScale = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 closedScale = new Vector3(0.8f, 0f, 0f);

    /// <summary>
    /// Set as soon as an open or close starts, not when its animation ends.
    /// </summary>
    private bool _isDescPenelShowing = false;

    private Monster _monster;
    private HexCoord _placeCoord;
    private HexCoord _targetCoord;
    // Description fade out and fade in animation
    private List<GameObject> fadeObjects = new List<GameObject>();

    void Start()
    {
        if (txtItemName != null)
        {
            fadeObjects.Add(txtItemName.gameObject);
        }
        if (txtDescription != null)
        {
            fadeObjects.Add(txtDescription.txtContent.gameObject);
        }
        if (txtSellPrice != null)
        {
            fadeObjects.Add(txtSellPrice.gameObject);
        }
        if (itemImage != null)
        {
            fadeObjects.Add(itemImage.gameObject);
        }
        transform.localScale = closedScale;
    }

    public void SetItemInfo(Monster prop)
    {
        FadeOutDescription()
        .Then(()=>
        {
            // The swap happens only after the fade-out resolves, while the fields are invisible.
            _monster = prop;
            itemImage.sprite = PropsManager.Instance.GetMonsterSprite(prop.id);
            txtItemName.text = prop.GetTranslastedName();
            txtDescription.SetContentText(prop.GetTranslatedFeature());
            txtSellPrice.text = prop.sell_price.ToString() + " P";
        })
        .Then(()=>
        {
            return FadeInDescription();
        });
    }

    public void Confirm()
    {
        // The place coordinate is taken from the hexagon selected at confirm time.
        _placeCoord = HexagonSelectManager.Instance.selectedHexagon.hexCoord;
        if (_monster.kind != "attack_prop")
        {
            UseItem();
        } else
        {
            SelectTarget();
        }
    }

    public IPromise UseItem()
    {
        // Local effects run before any request: the panel closes, the count drops by one and quota
        // or HP rise at once.
        doPropsEffectLocal();
        // The use animation and the server request run in parallel; the after-animation starts
        // only when both succeed.
        return Promise.All(
            PropsEffectHandler.Instance.LoadUsingAnimation(_monster, HexagonManager.Instance.GetHexagon(_placeCoord))
                , PropsManager.Instance.DoUse(_monster, _placeCoord, _targetCoord)
        )
        .Then(()=> { return PropsEffectHandler.Instance.AfterUsingAnimation(_monster, HexagonManager.Instance.GetHexagon(_placeCoord), null); })
        .Then(()=> {
            updateBackpackUi();
        })
        .Catch((err) =>
        {
            // On any failure the effect is force-closed and the frame is rebuilt from the stored
            // backpack item, then the error message is shown.
            PropsEffectHandler.Instance.ForceClose();
            updateBackpackUi();
            ModalFactory.Instance.ShowTip(err.Message, null);
        });
    }

    private void updateBackpackUi()
    {
        itemFrame.SetItem(Singleton<UserManager>.Instance.CurrentGc().FindBackpackItemByMonsterId(_monster.id));
    }

    public void SelectTarget()
    {
        HidePanel();
        ModalFactory.Instance.HideLoadingModal();
    }

    public void ShowPanel()
    {
        if (_isDescPenelShowing)
        {
            return;
        }
        AnimationShowing();
        _isDescPenelShowing = true;
    }

    public void HidePanel()
    {
        if (!_isDescPenelShowing)
        {
            return;
        }
        AnimationClosing();
        _isDescPenelShowing = false;
    }

    public IPromise AnimationShowing()
    {
        // Scales from closedScale up to expandScale, then settles at openedScale, 0.1 s each;
        // input bypass is enabled only once the panel is fully open.
        transform.localScale = closedScale;
        gameObject.SetActive(true);
        return EffectUtil.Instance.ChangeScale(gameObject, closedScale, expandScale, 0.1f)
        .Then(() =>
            {
                return EffectUtil.Instance.ChangeScale(gameObject, expandScale, openedScale, 0.1f);
            }).Then(()=> 
            {
                InputManager.Instance.IsBypassAllEvent(true);
            });
    }

    public IPromise AnimationClosing()
    {
        // The bypass flag is cleared only after the panel is deactivated.
        return EffectUtil.Instance.ChangeScale(gameObject, openedScale, closedScale, 0.1f)
            .Then(() =>
            {
                gameObject.SetActive(false);
            }).Then(()=> 
            {
                InputManager.Instance.IsBypassAllEvent(false);
            });
    }

    public void ScaleUpdate(Vector3 scale)
    {
        transform.localScale = scale;
    }


    public IPromise FadeOutDescription()
    {
        return EffectUtil.Instance.FadeList(fadeObjects, 0.08f, false);
    }

    public IPromise FadeInDescription()
    {
        return EffectUtil.Instance.FadeList(fadeObjects, 0.08f, true);
    }

    public void AddQuota(float value)
    {
        Singleton<UserManager>.Instance.CurrentGc().AddQuota(value);
        Singleton<MapMenu>.Instance.UpdateGcDataValues();
    }

    public void AddHexHP(int value)
    {
        // Changes the selected hexagon's HP and redraws the info panel's bar with its new current
        // and max values.
        HexInfo hexinfo = HexagonSelectManager.Instance.selectedHexagon.hexInfo;
        hexinfo.AddHP(value);
        HexagonInfoPanel.Instance.hpBar.UpdateValueBar(hexinfo.currentHp, hexinfo.maxHp);
    }

    private void doPropsEffectLocal()
    {
        HidePanel();
        itemFrame.UpdateItemCount();
        updateUiValue();
    }

    private void updateUiValue()
    {
        // Maps item names to local gains: add_ap items raise quota by 10, 25 or 60, and
        // fertilizers raise hexagon HP by 50, 125 or 300; other items change nothing here.
        switch (_monster.name)
        {
            case "add_ap1":
                AddQuota(10);
                break;
            case "add_ap2":
                AddQuota(25);
                break;
            case "add_ap3":
                AddQuota(60);
                break;
            case "fertilizer1":
                AddHexHP(50);
                break;
            case "fertilizer2":
                AddHexHP(125);
                break;
            case "fertilizer3":
                AddHexHP(300);
                break;
            default:
                break;
        }
    }

}
