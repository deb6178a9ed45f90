using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A power-up icon that is dragged onto a ball. The drop on a ball plays the explosion, then gives
/// the power-up (GuivePowerUp); a drop on no ball fails back. With none left, dragging opens the
/// shop instead.
/// </summary>
[RequireComponent(typeof(Image))]
public class PowerUnit : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public PowerUpManager PwrManager;
    public GameObject ShopGO;
    public RuntimeAnimatorController ExploseAnimatorCrtl;
    public AudioClip ExploseFX;
    public Text NumbreText;

    [HideInInspector]
    public bool IsLocked;
    [HideInInspector]
    public bool AffectAll;
    /// <summary>
    /// The power-up that left this one behind (the switcher's switch); it is already paid, and is
    /// dragged while its parent's phase lasts.
    /// </summary>
    [HideInInspector]
    public PowerUnit PwrParent;

    protected Boule CurrentBoule;
    protected GameObject m_DraggingIcon;

    private int Numbre;
    private Animator m_ExploseAnim;

    // Use this for initialization
    protected void Start()
    {
        if (PwrManager == null)
            PwrManager = FindObjectOfType<PowerUpManager>();
    }

    // Update is called once per frame
    protected void Update()
    {
        if (m_ExploseAnim && m_ExploseAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            m_ExploseAnim = null;
            GuivePowerUp();
        }
    }

    public void UpdateNumbre(ref int nb)
    {
        if (nb < 0)
            nb = 0;
        Numbre = nb;
        if (NumbreText)
            NumbreText.text = nb.ToString();
    }

    public bool IsPowerUpMoving()
    {
        return m_DraggingIcon != null && m_ExploseAnim == null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (IsLocked || m_DraggingIcon != null)
            return;
        if (GameManager.Phase != GameManager.GPhase.InGame && PwrParent == null)
            return;

        if (PwrParent == null && Numbre <= 0)
        {
            if (ShopGO)
                ShopGO.SetActive(true);
            return;
        }

        CreateIcone();
        if (m_DraggingIcon == null)
            return;
        m_DraggingIcon.transform.position = eventData.position;
        PwrManager.SetCurrentPowerUp(this);
        PwrManager.PlayDrag();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsPowerUpMoving())
            m_DraggingIcon.transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsPowerUpMoving())
        {
            PwrManager.StopDrag();
            Failed();
        }
    }

    /// <summary>
    /// The icon explodes over the ball; GuivePowerUp follows when the explosion has played.
    /// </summary>
    public virtual void SetExplose(Vector3 Pos, Boule _bb)
    {
        CurrentBoule = _bb;
        PwrManager.StopDrag();
        PwrManager.PlayExplose(ExploseFX);

        m_DraggingIcon.transform.position = Pos;
        m_ExploseAnim = m_DraggingIcon.AddComponent<Animator>();
        m_ExploseAnim.runtimeAnimatorController = ExploseAnimatorCrtl;
        m_ExploseAnim.Play("Explose");
    }

    protected virtual void GuivePowerUp()
    {
        Reinit();
    }

    protected virtual void Reinit()
    {
        // A drag that ends with neither an explosion nor a failure (the switcher dropped back on
        // its own ball) still stops its looping sound.
        if (PwrManager.AudioSrc.loop)
            PwrManager.StopDrag();
        if (m_DraggingIcon)
            Destroy(m_DraggingIcon);
        m_DraggingIcon = null;
        m_ExploseAnim = null;
        CurrentBoule = null;
    }

    protected virtual void Failed()
    {
        PwrManager.PlayRetract();
        PwrManager.PowerUpDone();
        Reinit();
    }

    protected virtual void CreateIcone()
    {
        Canvas C = FindInParents<Canvas>(gameObject);
        if (C == null)
            return;

        m_DraggingIcon = new GameObject("icon");
        m_DraggingIcon.transform.SetParent(transform.parent, false);
        m_DraggingIcon.transform.SetAsLastSibling();

        var image = m_DraggingIcon.AddComponent<Image>();
        image.sprite = GetComponent<Image>().sprite;

        RectTransform Tr = this.transform as RectTransform;
        RectTransform Tm = m_DraggingIcon.transform as RectTransform;

        Tm.anchorMin = Tr.anchorMin;
        Tm.anchorMax = Tr.anchorMax;
        Tm.sizeDelta = Tr.sizeDelta;
    }

    static public T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;

        T comp = go.GetComponent<T>();
        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
