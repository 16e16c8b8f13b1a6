/*
 * Runs a character that either chases a target or lies on the ground as a pickup that can be
 * eaten. Each physics step, a target whose name matches this object's keeps it chasing: it turns
 * its up axis toward the target and moves at a speed set by distance. With no target it switches
 * to drop mode, shrinking toward eatenbytarget once eaten is set and otherwise regrowing to full
 * size.
 */
using UnityEngine;


public class ChaceChara : MonoBehaviour
{
    //target = reader 
    public GameObject target;
    public GameObject eatenbytarget;
    public GameObject plusone;

    public GameObject light1;
    public GameObject light2;
    public float speed;
    public float distance;
    public float chacespeed;
    public float randomkakudo;
    public bool eaten;
    public bool eatenoneplay;
    float radian;

    Rigidbody2D myrb;
    public bool dropSetting;
    public bool chaceSetting;
    CapsuleCollider2D capcol;
    CircleCollider2D circol;

    Vector2 dt;

    // Start is called before the first frame update
    void Start()
    {
        myrb = GetComponent<Rigidbody2D>();
        speed = 1.13f;
        dropSetting = true;
        chaceSetting = true;
        capcol = this.GetComponent<CapsuleCollider2D>();
        circol = this.GetComponent<CircleCollider2D>();
    }
    /// <summary>
    /// Resets tag, name, layer, scale and flags to drop defaults, so the object starts fresh if
    /// enabled again, with drop setup set to run again.
    /// </summary>
    private void OnDisable()
    {
        target = null;
        eatenbytarget = null;
        this.transform.localScale = new Vector3(0.046f, 0.046f, 0);
        eaten = false;
        this.gameObject.tag = "Untagged";
        dropSetting = true;
        chaceSetting = true;
        this.gameObject.name = "DropItem";
        this.gameObject.layer = LayerMask.NameToLayer("DropItem");
        this.eatenoneplay = true;
        light1.SetActive(false);
        light2.SetActive(false);
    }

    void FixedUpdate()
    {
        if (target != null)
        {
            // A name mismatch clears the target, and the null check below then switches to drop
            // mode in the same step.
            if (this.gameObject.name != target.name)
            {
                target = null;
            }
            else
            {
                ChaceSetting();
                move();
                rote();
            }
        }
        if (target == null)
        {
            DropSetting();
            EatenByReader();
            bigger();
        }
    }
    void move()
    {
        distance = Vector2.Distance(target.transform.position, transform.position);
        // Holds a distance band: with speed 1.13, closer than 0.21 gives about 0.66, farther than
        // 0.28 gives about 1.58, and in between gives 1.13.
        if (distance < 0.21f)
        {
            chacespeed = speed * 0.58f;
        }
        else if (distance > 0.28f)
        {
            chacespeed = speed * 1.4f;
        }
        else
        {
            chacespeed = speed;
        }
        myrb.velocity = transform.up * chacespeed;
    }
    void rote()
    {
        dt = target.transform.position - this.transform.position;
        // This is the angle that points the up axis at the target: a target straight to the right
        // gives Atan2(-1, 0), which is -90 degrees.
        radian = (Mathf.Atan2(dt.x * -1, dt.y)) * Mathf.Rad2Deg;

        myrb.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, radian), Time.deltaTime * speed * 9);
    }
    void EatenByReader()
    {
        if (eaten)
        {
            // Runs once per eating: both colliders are turned off, and a plusone object is spawned
            // only when the eater is tagged "Player".
            if (eatenoneplay)
            {
                capcol.enabled = false;
                circol.enabled = false;
                if (eatenbytarget.tag == "Player")
                {
                    Instantiate(plusone, transform.position + transform.forward * -0.01f, Quaternion.Euler(0, 0, 0));

                }
                eatenoneplay = false;
            }

            myrb.transform.position = Vector2.Lerp(transform.position, eatenbytarget.transform.position, Time.deltaTime * 3);
            // bigger also runs in this step and adds 0.003 back, so from 0.046 the scale drops
            // below zero on the seventh step.
            myrb.transform.localScale -= new Vector3(0.01f, 0.01f, 0);
            if (this.transform.localScale.x < 0)
            {
                this.gameObject.SetActive(false);
            }


        }

    }
    void DropSetting()
    {
        // Each setup sets the other mode's flag, so the two setups take turns and each runs once
        // per switch.
        if (dropSetting)
        {

            this.gameObject.tag = "DropChara";
            dropSetting = false;
            chaceSetting = true;
            capcol.enabled = false;
            circol.enabled = true;
            myrb.velocity = Vector2.zero;
            randomkakudo = Random.Range(0, 360);
            transform.Rotate(new Vector3(0, 0, randomkakudo));
            transform.position += transform.up * Random.Range(0, 0.3f);
            this.gameObject.name = "DropItem";
            this.gameObject.layer = LayerMask.NameToLayer("DropItem");
            this.eatenoneplay = true;
            light1.SetActive(true);
            light2.SetActive(true);
        }
    }
    void ChaceSetting()
    {
        if (chaceSetting)
        {
            this.gameObject.tag = "ChaceChara";
            circol.enabled = false;
            capcol.enabled = true;
            chaceSetting = false;
            dropSetting = true;
            this.gameObject.layer = LayerMask.NameToLayer("Chacechara");
            light1.SetActive(false);
            light2.SetActive(false);
        }
    }
    public void bigger()
    {
        if (this.transform.localScale.x < 0.046f)
        {
            myrb.transform.localScale += new Vector3(0.003f, 0.003f, 0);

        }
    }
}
