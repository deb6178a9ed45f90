/*
 * Tracks hits on a block and animates its reaction. SetHited subtracts damage, swaps in MatHit2 or
 * MatHit1 when two or one hits remain, and starts a side-to-side shake. At zero or below it either
 * places an explosion image on the canvas named MasterCanvas or starts a fade, and Update plays
 * that out before destroying the block. Timer is shared by the shake, the sprite steps and the
 * fade, so each path sets it when it starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Obstacle : MonoBehaviour
{
    public Material MatHit1;
    public Material MatHit2;
    [HideInInspector]
    public int NbHit = 3;
    public GameObject ExplosePrefab;
    public Sprite[] ExploseSprites;
    public string AudioClp;

    /// <summary>
    /// Seconds between explosion sprite steps; with 0.16 and four sprites, the block is destroyed
    /// after about 0.8 s.
    /// </summary>
    public float tmp = 0.16f;

    private GameObject ExploseGO;
    private bool disapear;
    private int vibrate;
    private Vector3 InitialPos;
    private float Timer;
    private int currentSprite;
    private bool JustHited;

    // Use this for initialization
    void Start()
    {

        InitialPos = transform.position;

    }

    // Update is called once per frame
    void Update()
    {

        if (JustHited)
        {
            JustHited = false;
        }
        if (disapear) // Si on veut de l'explosion
        {
            if (ExploseGO)
            {
                Timer += Time.deltaTime;
                if (Timer > tmp)
                {
                    if (currentSprite < ExploseSprites.Length)
                    {
                        Timer = 0;
                        Image I = ExploseGO.GetComponent<Image>();
                        I.sprite = ExploseSprites[currentSprite];
                        ExploseGO.transform.localScale *= 0.2f;
                        currentSprite++;
                    }
                    else
                    {
                        Destroy(ExploseGO);
                        disapear = false;
                    }

                }
            }
            else
            {
                // Fade path: Timer starts at 1 as alpha and drops 8 per second, so the block fades
                // out in about 0.125 s.
                Timer -= 8 * Time.deltaTime;
                if (Timer <= 0)
                {
                    disapear = false;
                    Timer = 0;
                }
                MeshRenderer mr = GetComponent<MeshRenderer>();
                if (mr)
                {
                    Color col = Color.white;
                    col.a = Timer;
                    mr.material.color = col;
                }
            }
            if (!disapear)
            {
                Destroy(gameObject);
            }
        }

        else if (vibrate != 0)
        {
            // Shake: Timer rises 8 per second and the block steps every 0.1 of it, about every
            // 0.0125 s. Odd counts push left and even counts push right; once vibrate reaches 11,
            // the block snaps back to InitialPos.
            Timer += 8 * Time.deltaTime;

            if (vibrate > 10)
            {
                vibrate = 0;
                Timer = 0;
                transform.position = InitialPos;
            }
            else if (Timer > 0.1f)
            {
                Timer = 0;
                if (vibrate % 2 == 0)
                {
                    transform.position = InitialPos + 0.05f * Vector3.right;
                }
                else
                {
                    transform.position = InitialPos - 0.05f * Vector3.right;
                }
                vibrate++;
            }

        }
    }

    public int SetHited(int hit)
    {
        if (JustHited)
            return NbHit;

        SoundManager.SPlayAudioClip(AudioClp, 4);

        JustHited = true;
        NbHit -= hit;
        if (NbHit <= 0)
        {
            // On supprime le cube
            if (ExplosePrefab)
            {
                Canvas[] TcC;
                TcC = FindObjectsOfType<Canvas>();
                foreach (Canvas C in TcC)
                {
                    // If no canvas carries this name, ExploseGO stays null and Update uses the
                    // fade branch with whatever Timer holds.
                    if (C.name.Equals("MasterCanvas"))
                    {
                        ExploseGO = Instantiate(ExplosePrefab, transform.position, Quaternion.identity);

                        ExploseGO.transform.SetParent(C.transform, false);
                        ExploseGO.transform.SetAsLastSibling();
                        // The UI image is moved to the block's screen position, and the block's
                        // mesh is hidden so only the explosion shows.
                        Vector3 vp = Camera.main.WorldToScreenPoint(this.transform.position);
                        RectTransform rt = ExploseGO.GetComponent<RectTransform>();
                        rt.position = vp;

                        MeshRenderer mr = GetComponent<MeshRenderer>();
                        if (mr)
                        {
                            mr.enabled = false;
                        }
                    }
                }
            }
            else
            {
                Timer = 1;
            }
            disapear = true;
        }
        else
        {
            // SINON; On anime le cube
            vibrate = 1;
            // 0.5 already exceeds the 0.1 step, so the first shake offset happens on the next
            // frame.
            Timer = 0.5f;
            // Et on met a jour sa texture s'il a des texture d'hits
            if (NbHit == 2 && MatHit2)
            {
                MeshRenderer mr = GetComponent<MeshRenderer>();
                if (mr)
                {
                    mr.material = MatHit2;
                }
            }
            else if (NbHit == 1 && MatHit1)
            {
                MeshRenderer mr = GetComponent<MeshRenderer>();
                if (mr)
                {
                    mr.material = MatHit1;
                }
            }
        }
        return NbHit;
    }
}
