/*
 * Swings the x scale by 0.005 per physics step and reverses once it passes plus or minus 0.123, so
 * the object seems to flip.
 */
using UnityEngine;

public class crown : MonoBehaviour
{
    public bool hanten;

    void FixedUpdate()
    {

        if (transform.localScale.x > 0.123f || transform.localScale.x < -0.123f)
        {
            hanten = !hanten;
        }
        if (hanten)
        {
            transform.localScale += new Vector3(0.005f, 0, 0);
        }
        if (!hanten)
        {
            transform.localScale += new Vector3(-0.005f, 0, 0);
        }
    }
}
