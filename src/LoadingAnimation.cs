/*
 * Animates a row of images as a loading indicator. The images fade in at start, or fade in or out
 * after SetShowing, and every frame each image's scale pulses between 70% and 100% of its initial
 * scale. Each image has its own phase offset, so the pulse travels along the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimation : MonoBehaviour {

    public Image[] Images;

    float Speed = 2.0f;

    bool IsShowing = true;
    bool IsHiding;
    float timer;

    float AnimTimer;
    int NbImages;

    float step;
    int currentImg;

    Vector3 InitScale;

    void Awake()
    {
        NbImages = Images.Length;
        InitScale = Images[0].transform.localScale;
        AnimTimer = Mathf.PI;
        // Each image lags the previous one by π/(2N), so the row spans half of the |sin| period;
        // with 4 images the step is -π/8.
        step = -Mathf.PI / (2 * NbImages);
    }

    void OnEnable()
    {
    }

    void Update()
    {
        if (IsShowing)
        {
            UpdateShowing();
        }
        else if (IsHiding)
        {
            UpdateHiding();
        }

        PlayAnimation();
    }

    void PlayAnimation()
    {
        AnimTimer += Speed * Time.deltaTime;
        // AnimTimer wraps at π, one full period of |sin|, so the pulse restarts without a jump.
        if(AnimTimer >= Mathf.PI)
        {
            AnimTimer = 0.0f;
            currentImg = (currentImg + 1) % NbImages;
        }

        float scaleVal = 0.7f;
        for (int i = 0; i < NbImages; i ++)
        {
            // Example: at AnimTimer = π/2, image 0 gets 0.7 + 0.3 × 1 = 1.0, and the Min keeps
            // every scale at or below 1.
            scaleVal += 0.3f * Mathf.Abs(Mathf.Sin(AnimTimer + step * i));
            scaleVal = Mathf.Min(1.0f, scaleVal);
            Images[i].transform.localScale = InitScale * scaleVal;
            scaleVal = 0.7f;
        }
    }

    void UpdateShowing()
    {
        // At 8 alpha units per second a fade completes after about 0.125 s.
        timer += 8.0f * Time.deltaTime;

        Color A = Color.white;
        if (timer < 1.0f)
        {
            A.a = timer;
            foreach(Image i in Images)
            {
                i.color = A;
            }
        }
        else
        {
            IsShowing = false;
            timer = 0.0f;
            A.a = 1.0f;
            foreach(Image i in Images)
            {
                i.color = A;
            }
        }
    }

    void UpdateHiding()
    {
        timer += 8.0f * Time.deltaTime;

        Color A = Color.white;
        if (timer < 1.0f)
        {
            A.a = 1 - timer;
            foreach (Image i in Images)
            {
                i.color = A;
            }
        }
        else
        {
            IsHiding = false;
            timer = 0.0f;
            A.a = 0.0f;
            foreach (Image i in Images)
            {
                i.color = A;
            }
        }
    }

    /// <summary>
    /// Re-enables every Image and restarts both timers; true fades in and false fades out.
    /// </summary>
    public void SetShowing(bool Val)
    {
        foreach(Image i in Images)
        {
            i.enabled = true;
        }
        timer = 0.0f;
        AnimTimer = 0.0f;
        IsShowing = Val;
        IsHiding = !Val;
    }
}
