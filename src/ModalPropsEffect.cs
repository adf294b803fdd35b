/*
 * Shows the effect for a placed monster or a used prop. ShowEffect picks a panel by monster name
 * and, for quota and land-HP props, also shows a value bar animated up to the new value.
 * getEffectValue must run first because it fills the bar fields that showEffect and valueBarUpdate
 * read. The returned promise is already resolved with the effect's length in seconds, or with 0
 * for an unknown name, so any waiting is up to the caller.
 */
using System.Linq;
using UnityEngine;


public class ModalPropsEffect : Modal
{
    private const int SECONDS_PUT_MONSTER = 3;
    private const int SECONDS_ADD_AP = 3;
    private const int SECONDS_FERTILIZER = 4;
    public GameObject panelPutMonsterA;
    public GameObject panelPutMonsterB;
    public GameObject panelPutMonsterC;
    public GameObject panelEffectAddAp1;
    public GameObject panelEffectAddAp2;
    public GameObject panelEffectAddAp3;
    public GameObject panelFertilizer1;
    public GameObject panelFertilizer2;
    public GameObject panelFertilizer3;
    public GameObject barQuota;
    public GameObject barLandHP;
    /// <summary>
    /// Set by showEffect to the ValueBar under the shown bar, and read by each valueBarUpdate call.
    /// </summary>
    private ValueBar currentValueBar;
    /// <summary>
    /// Bar maximum, start value and gain, filled by getEffectValue for the current prop.
    /// </summary>
    private int valueBarTotal;
    private int valueBarCurent;
    private int valueBarAdd;


    /// <summary>
    /// Props whose effect shows the quota bar; these names must match the switch cases in
    /// ShowEffect.
    /// </summary>
    private string[] QUOTA_RELATE_PROPS = new string[] { "add_ap1", "add_ap2", "add_ap3" };
    private string[] LAND_HP_RELATE_PROPS = new string[] { "fertilizer1", "fertilizer2", "fertilizer3" };

    public void HideAllEffect()
    {
        this.panelPutMonsterA.SetActive(false);
        this.panelPutMonsterB.SetActive(false);
        this.panelPutMonsterC.SetActive(false);

        this.panelEffectAddAp1.SetActive(false);
        this.panelEffectAddAp2.SetActive(false);
        this.panelEffectAddAp3.SetActive(false);

        this.panelFertilizer1.SetActive(false);
        this.panelFertilizer2.SetActive(false);
        this.panelFertilizer3.SetActive(false);

        this.barQuota.SetActive(false);
        this.barLandHP.SetActive(false);
    }

    /// <summary>
    /// An unknown name still shows the modal, but with every effect hidden and a result of 0.
    /// </summary>
    public RSG.IPromise<int> ShowEffect(Monster monster, Hexagon targetHexagon)
    {
        getEffectValue(monster, targetHexagon);
        this.HideAllEffect();
        this.Show();
        switch (monster.name)
        {
            case "A":
                return showEffect(panelPutMonsterA, null, SECONDS_PUT_MONSTER);
            case "B":
                return showEffect(panelPutMonsterB, null, SECONDS_PUT_MONSTER);
            case "C":
                return showEffect(panelPutMonsterC, null, SECONDS_PUT_MONSTER);
            case "add_ap1":
                return showEffect(panelEffectAddAp1, barQuota, SECONDS_ADD_AP);
            case "add_ap2":
                return showEffect(panelEffectAddAp2, barQuota, SECONDS_ADD_AP);
            case "add_ap3":
                return showEffect(panelEffectAddAp3, barQuota, SECONDS_ADD_AP);
            case "fertilizer1":
                return showEffect(panelFertilizer1, barLandHP, SECONDS_FERTILIZER);
            case "fertilizer2":
                return showEffect(panelFertilizer2, barLandHP, SECONDS_FERTILIZER);
            case "fertilizer3":
                return showEffect(panelFertilizer3, barLandHP, SECONDS_FERTILIZER);

        }
        return RSG.Promise<int>.Resolved(0);
    }

    private RSG.IPromise<int> showEffect(GameObject sprite, GameObject valueBar, int seconds)
    {
        sprite.SetActive(true);
        if (valueBar != null)
        {
            valueBar.SetActive(true);
            this.currentValueBar = valueBar.GetComponentInChildren<ValueBar>();
            // Animates from the start value up to start plus gain, passing seconds - 1; for
            // add_ap2 that is a rise of 25 with an argument of 2.
            Singleton<AnimationUtil>.Instance.AnimateChange(this.valueBarCurent, this.valueBarCurent + this.valueBarAdd, seconds - 1, valueBarUpdate);
        }
        return RSG.Promise<int>.Resolved(seconds);
    }

    /// <summary>
    /// The start value is the current figure minus the gain, floored at 0. Example: a quota of 40
    /// out of 100 with add_ap2 gives total 100, add 25 and start 15, so the bar rises from 15 back
    /// to 40.
    /// </summary>
    private void getEffectValue(Monster props, Hexagon targetHexagon = null)
    {
        if (QUOTA_RELATE_PROPS.Any(name => name == props.name))
        {
            this.valueBarTotal = (int)Singleton<UserManager>.Instance.CurrentGc().quota_maximum;
            this.valueBarAdd = this.getAddQuotaValue(props);
            this.valueBarCurent = System.Math.Max((int)Singleton<UserManager>.Instance.CurrentGc().quota - valueBarAdd, 0);
        }
        else if (LAND_HP_RELATE_PROPS.Any(name => name == props.name))
        {
            // targetHexagon is read here, so fertilizer props need a target hexagon.
            this.valueBarTotal = targetHexagon.hexInfo.maxHp;
            this.valueBarAdd = this.getHealValue(props);
            this.valueBarCurent = System.Math.Max(targetHexagon.hexInfo.currentHp - valueBarAdd, 0);
        }
    }

    private void valueBarUpdate(float value)
    {
        // Values above the total are drawn as full; for example, 110 with a total of 100 draws
        // 100.
        if (value > this.valueBarTotal)
        {
            value = valueBarTotal;
        }
        this.currentValueBar.UpdateValueBar(value, valueBarTotal);
    }

    /// <summary>
    /// Any name other than add_ap1, add_ap2 or add_ap3 gives 0.
    /// </summary>
    private int getAddQuotaValue(Monster props)
    {
        if (props.name == "add_ap1")
        {
            return 10;
        }
        else if (props.name == "add_ap2")
        {
            return 25;
        }
        else if (props.name == "add_ap3")
        {
            return 60;
        }
        return 0;
    }

    /// <summary>
    /// Any name other than fertilizer1, fertilizer2 or fertilizer3 gives 0, as with
    /// getAddQuotaValue.
    /// </summary>
    private int getHealValue(Monster props)
    {
        if (props.name == "fertilizer1")
        {
            return 50;
        }
        else if (props.name == "fertilizer2")
        {
            return 125;
        }
        else if (props.name == "fertilizer3")
        {
            return 300;
        }
        return 0;
    }
}
