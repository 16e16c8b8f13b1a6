using UnityEngine;

/// <summary>
/// A rival, the computer-driven counterpart of ReaderChara: it eats and grows a trail the same way, picks
/// its own heading every 0.5 s, and is knocked out on a wall or on a trail under another name.
/// GameSceneManager sets its sprite, name, position, randomMax and bornCount before activating it.
/// </summary>
public class ReaderAI : ReaderChara {
    // How many followers it starts with.
    public int bornCount;
    // A heading towards food is chosen when Random.Range(0, randomMax) is below 50, so a lower
    // randomMax makes a hungrier rival.
    public int randomMax;
    float thinkTime;

	void Start () {
        deadoneplay = true;
        speed = 1.13f;
        scoreCount = 1;
        waruKazu = 1;
        kimattakazu = 10;
        myname = gameObject.name;
        myrb = GetComponent<Rigidbody2D>();
        gamema = GameObject.FindGameObjectWithTag("gamescene").GetComponent<GameSceneManager>();
        mysp = GetComponent<SpriteRenderer>().sprite;
        for (int i = 0; i < bornCount; i++) GiveBirth();
        InstatiateName();
    }
	void Update () {
        showScore();
    }
    private void FixedUpdate()
    {
        think();
        move();
    }
    /// <summary>
    /// Every 0.5 s: back to the centre when beyond the pickup circle of radius 7.7, else to the
    /// nearest pickup or a random heading.
    /// </summary>
    void think()
    {
        thinkTime -= Time.deltaTime;
        if (thinkTime < 0)
        {
            thinkTime = 0.5f;
            Vector2 here = transform.position;
            if (here.magnitude > 7.7f)
            {
                turnTo(Vector2.zero);
            }
            else if (Random.Range(0, randomMax) < 50)
            {
                GameObject nearest = null;
                foreach (GameObject drop in gamema._poolDropChara)
                {
                    if (drop.activeSelf && drop.tag == "DropChara" && (nearest == null || Vector2.Distance(drop.transform.position, here) < Vector2.Distance(nearest.transform.position, here)))
                    {
                        nearest = drop;
                    }
                }
                if (nearest != null)
                {
                    turnTo(nearest.transform.position);
                }
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
            }
        }
    }
    void turnTo(Vector2 point)
    {
        Vector2 dt = point - (Vector2)transform.position;
        // Measured from the up axis, as ReaderChara does for a swipe.
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dt.x * -1, dt.y) * Mathf.Rad2Deg);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Eat(other);
        if (other.gameObject.name != myname && (other.tag == "wall" || other.tag == "ChaceChara") && deadoneplay)
        {
            deadoneplay = false;
            LeaveMigawari();
            // A trail under the player's name scores a kill for the player.
            if (other.gameObject.name == gamema.homema.seiseiChara.name)
            {
                gamema.killcount++;
                gamema.killcounttext.text = "kill x " + gamema.killcount.ToString();
            }
            gamema._liveChara.Remove(this.gameObject);
            gamema.deadChara.Add(this.gameObject);
            myNameOb.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
