/*
 * Shows a short-lived achievement banner. On enable it moves to its start position shifted up by a
 * quarter of the inherited offset and is flagged to show. After more than two seconds of Update it
 * flags itself to hide, and when the base class disables it, it destroys itself and its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchieveElement : SpringComponent {

    public Text AchieveText;

    float timer;

    void Awake ()
    {
        base.Awake();
        OffsetY *= 0.25f;
    }

    void OnEnable()
    {
        Vector3 pos = StartPos;
        pos.y += OffsetY;
        transform.position = pos;
        IsShowing = true;
        IsHiding = false;
        timer = 0.0f;
    }

    void Update ()
    {
        base.Update();

        if(!IsHiding)
        {
            timer += Time.deltaTime;
            if(timer > 2)
                IsHiding = true;
        }


    }
    protected override void DisableObject()
    {
        base.DisableObject();
        DestroyParent();
    }

    public void SetText(string Txt)
    {
        AchieveText.text = Txt;
    }


    void DestroyParent()
    {
        Destroy(gameObject);
        // Destroy is deferred to the end of the frame, so transform is still readable after
        // destroying this object; the null check covers a banner with no parent.
        if(transform.parent != null)
            Destroy(transform.parent.gameObject);
    }
}
