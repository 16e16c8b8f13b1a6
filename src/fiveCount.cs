/*
 * Pops a UI element up on enable by growing its scale until it passes 1.2. Only the first enable
 * starts it from zero, waits one second, shrinks it below zero and then disables it. Later enables
 * only grow it.
 */
using UnityEngine;
using UnityEngine.UI;


public class fiveCount : MonoBehaviour
{
    public int kaisuu;
    public Text mytext;
    bool bigger;
    bool smaller;
    float time;
    public RectTransform myrect;

    void OnEnable()
    {
        time = 1;
        bigger = true;
        smaller = false;
        kaisuu += 1;
        if (kaisuu == 1)
        {
            myrect.transform.localScale = new Vector2(0,0);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (bigger)
        {
            if (myrect.transform.localScale.x <= 1.2f)
            {
                // Grows 5 units per second, so from zero it passes 1.2 in about a quarter second.
                myrect.transform.localScale += new Vector3(Time.deltaTime * 5, Time.deltaTime * 5, 0);
            }
            else
            {
                bigger = false;
            }
        }
        if (kaisuu == 1)
        {
            if (!bigger)
            {
                time -= Time.deltaTime;
                if (time < 0)
                {
                    smaller = true;
                }
            }
            if (!bigger&&smaller)
            {
                if (myrect.transform.localScale.x >= 0)
                {
                    myrect.transform.localScale -= new Vector3(Time.deltaTime * 5, Time.deltaTime * 5, 0);
                }
                else
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
