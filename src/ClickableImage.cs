/*
 * Forwards pointer clicks on an image to an assigned Button, but only when that button exists and
 * is interactable, so the image acts as an extra hit area for it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class ClickableImage : MonoBehaviour, IPointerClickHandler
{
    public Button CorrespandingBtn;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (CorrespandingBtn && CorrespandingBtn.interactable)
            CorrespandingBtn.OnPointerClick(eventData);
    }
}
