/*
 * Shows the current level's puzzle name in a spring panel that drops from a tenth of a screen
 * height above its place, stays about 1.5 s and then rises away and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleName : SpringComponent 
{
    private float PTimer = 0;

    private void Awake ()
    {
        base.Awake();
        // base.Awake has already placed the object a full screen height up; OnEnable then
        // re-places it using this reduced offset.
        OffsetY *= 0.1f;

        Text txt = GetComponentInChildren<Text>();
        PuzzleHandler puzzle = FindObjectOfType<PuzzleHandler>();
        txt.text = puzzle.PuzzleNames[GameManager.CurrentLevel];
    }
    /// <summary>
    /// This replaces SpringComponent's OnEnable, so enabling the name leaves GameManager.Phase
    /// unchanged.
    /// </summary>
    private void OnEnable()
    {
        Vector3 pos = StartPos;
        pos.y += OffsetY;
        transform.position = pos;
        IsShowing = true;
        IsHiding = false;
        PTimer = 0;
    }
    
    // Update is called once per frame
    private void Update () 
    {
        base.Update();

        if(!IsHiding)
        {
            // PTimer also counts during the drop-in, so hiding starts 1.5 s after enabling.
            PTimer += Time.deltaTime;
            if (PTimer > 1.5f)
            {
                IsHiding = true;
            }
        }
	}

    protected override void DisableObject()
    {
        base.DisableObject();
        Destroy(gameObject);
    }
}
