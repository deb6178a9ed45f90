/*
 * First half of a two-step swap power-up, available from ProgressLevel 4. When its dragged icon
 * hits a boule, GuivePowerUp selects that boule, spends a tmpNumberSwitch charge and spawns a
 * TemporarySwitch holding the boule. That second object is dragged onto another boule and ends the
 * power-up, so this class never calls PowerUpDone.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PowerSwitch : PowerUnit
{

    public Sprite IconeSprite;
    public Sprite ReplaceSprite;

    // Use this for initialization
    void Start()
    {
        base.Start();
        if (GameManager.ProgressLevel < 4)
        {
            gameObject.SetActive(false);
            IsLocked = true;
        }
        else
        {
            UpdateNumbre(ref GameManager.tmpNumberSwitch);
        }
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();


        if (m_DraggingIcon)
        {
            m_DraggingIcon.transform.Rotate(Vector3.forward * 240 * Time.deltaTime);
        }
    }

    protected override void GuivePowerUp()
    {
        CurrentBoule.SelectBoule(true);
        CreateSwitcher();

        GameManager.tmpNumberSwitch--;
        UpdateNumbre(ref GameManager.tmpNumberSwitch);

        base.GuivePowerUp();
    }


    void CreateSwitcher()
    {
        Canvas C = FindInParents<Canvas>(gameObject);
        if (C == null)
            return;

        GameObject go = new GameObject("Switcher");
        // The switcher shares this object's parent and is moved last so it draws above its
        // siblings.
        go.transform.SetParent(transform.parent, false);
        go.transform.SetAsLastSibling();

        var Ic = go.AddComponent<Image>();
        Ic.sprite = GetComponent<Image>().sprite;
        var Sw = go.AddComponent<TemporarySwitch>();
        Sw.ReplaceSprite = ReplaceSprite;
        Sw.IconeSprite = IconeSprite;
        Sw.ShopGO = ShopGO;

        Sw.ExploseAnimatorCrtl = ExploseAnimatorCrtl;
        var AN = go.AddComponent<Animator>();
        AN.runtimeAnimatorController = ExploseAnimatorCrtl;
        Sw.ExploseFX = ExploseFX;
        // The animator is stopped until TemporarySwitch plays its Explose state.
        AN.Stop();

        Sw.SwitchedBoule = CurrentBoule;
        Sw.PwrParent = this;

        RectTransform TrT = m_DraggingIcon.transform as RectTransform;
        RectTransform TmT = go.transform as RectTransform;

        // Copying the drag icon's rect drops the switcher exactly where the icon hit.
        TmT.anchorMin = TrT.anchorMin;
        TmT.anchorMax = TrT.anchorMax;
        TmT.sizeDelta = TrT.sizeDelta;
        TmT.position = TrT.position;
    }
}
