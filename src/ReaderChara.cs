/*
 * Drives the player's character: a held mouse press sets a heading, and each physics step turns
 * the body to it and moves it forward at a constant speed. Touching an uneaten DropChara pickup
 * eats it and may add a pooled follower that chases the current tail of the chain, so followers
 * form a line behind the player. Touching a wall or a ChaceChara without this player's name kills
 * it once, leaves a pickup at that spot and reports the death to GameSceneManager. Start must run
 * first, since it fetches the rigidbody, the manager and the name label.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class ReaderChara : MonoBehaviour {
	public  GameObject namePrefab;
    public GameObject myNameOb;
    public GameObject myCrown;
    GameObject migawari;
    //プレイヤーのスタートフラグ
    public bool start;

    //自分が追跡体を持っているかみるリスト
    public List<GameObject> myChaceChara = new List<GameObject>();
    //追跡体のスクリプトを記録している、子供を生み出すのにつかっている
    List<ChaceChara> ChaceSc = new List<ChaceChara>();



    //スワイプした始めの位置
    Vector2 startPos;
    //スワイプした終わりの位置
    Vector2 endPos;
    //プレイヤーの回転量を決める角度
    float radian;
    /// <summary>
    /// Set to 1.13 in Start and copied to each follower when it is spawned, so followers move at
    /// the player's speed.
    /// </summary>
    public float speed;
    //プレイヤーのリジッドボディー
    protected Rigidbody2D myrb;

    //プレイヤーが回転するか
    bool rotebool;
    /// <summary>
    /// True until the first fatal contact; it is cleared at once, so later contacts never run the
    /// death handling again.
    /// </summary>
    protected bool deadoneplay;


    //追跡体（子供）、自分の子供とする
    GameObject giveBirthChara;
    //子供の見た目
    public Sprite mysp;
    //子供の見た目を変える時にいる
    public SpriteRenderer myChildSpren;

    //子供を生み出す条件の割る数
    protected int waruKazu;
    /// <summary>
    /// Score at which waruKazu grows by one; it then moves 10 higher, so the divisor grows at
    /// scores 10, 20, 30 and so on.
    /// </summary>
    protected int kimattakazu;
    /// <summary>
    /// Counts GiveBirth calls plus one: it starts at 1, and the two calls in Start leave it at 3
    /// before anything is eaten.
    /// </summary>
    public int scoreCount;

    protected GameSceneManager gamema;

    //追跡体（子供）のスクリプト
    ChaceChara giveBirthChaceChara;

    //追跡体の数を指定するためのテキスト
    TextMesh myChaceCharaCount;
    TextMesh myNameDisplay;
    public string myname;
    /// <summary>
    /// Offset in screen pixels from the press point to the current pointer position.
    /// </summary>
    Vector2 dt;

    ChaceChara chace;
	void Start () {
        
        deadoneplay = true;
        speed = 1.13f;
        start = false;
        scoreCount = 1;
        waruKazu = 1;
        kimattakazu = 10;
        // Falls back to "Player" when no name is stored; followers, the label and the collision
        // check all use this name.
        gameObject.name = PlayerPrefs.GetString("MYNAME", "Player");
        myname = gameObject.name;
        myrb = GetComponent<Rigidbody2D>();
        gamema = GameObject.FindGameObjectWithTag("gamescene").GetComponent<GameSceneManager>();
        mysp = GetComponent<SpriteRenderer>().sprite;
        myChildSpren.sprite = mysp;
        // With scoreCount 1 and divisor 1, both calls spawn a follower: the first chases the
        // player and the second chases the first.
        for (int i = 0; i < 2; i++)GiveBirth();
        InstatiateName();
        // Both starting followers are placed on the player rather than trailing behind it.
        myChaceChara[0].transform.position = gameObject.transform.position;
        myChaceChara[1].transform.position = gameObject.transform.position;
        transform.GetChild(0).name= myname;
        
    }
	void Update () {
        SwipeAndDirection();
        showScore();
    }
    private void FixedUpdate()
    {
        rote();
        move();
    }
    protected void move()
    {
       
        // Velocity is reset on every physics step, so the speed stays constant and always points
        // the way the character faces.
        myrb.velocity=transform.up * speed;
    }
    void SwipeAndDirection(){
        //スワイプの初めと終わりの位置を記憶して動かすため
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // The origin is taken only on the press frame, so the heading is measured from where
            // the press began.
            startPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Input.GetKey(KeyCode.Mouse0))
        {
            
                endPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                //顔の向きをかえてるため
                dt = endPos - startPos;
                // Angle from the screen's up axis, with x negated so that turning about z points
                // transform.up along the drag: a drag to the right gives dt (1,0) and -90, and a
                // drag up gives 0. On the press frame dt is zero, which gives 0, facing up.
                radian = Mathf.Atan2(dt.x*-1, dt.y) * Mathf.Rad2Deg;
                rotebool = true;
            
           
        }
        else
        {
            rotebool = false;
        }

    }
    void rote()
    {
        if (rotebool)
        {
            // Quaternion.Slerp clamps t to 1, so a t of 10 snaps straight to the target angle.
            myrb.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, radian),10);
        }
    }
    /// <summary>
    /// Spawns a follower only when scoreCount divides by waruKazu. At 10 the divisor becomes 2, so
    /// 10 spawns and 11 does not; at 20 it becomes 3, so 20 does not spawn and 21 does.
    /// </summary>
    protected void GiveBirth(){
        //だんだん食べるものがスピードゆえに追跡するのが難しくなるので、waruKazuを作った、10個ぐらい食べるごとに条件が難しくなる
        if (scoreCount >= kimattakazu)
        {
            waruKazu+=1;
            kimattakazu += 10;
        }
        //子供こしらえる
        if (scoreCount % waruKazu == 0)
        {
            giveBirthChara = gamema.GetChaceChara();
            giveBirthChaceChara = giveBirthChara.GetComponent<ChaceChara>();
            giveBirthChaceChara.speed = speed;
            //追跡体（子供）をリストの一番後ろのやつの後にこしらえる
            if (myChaceChara.Count == 0)
                
            {
                
                giveBirthChara.transform.position = transform.position;
                //追跡体は自分を追いかけてくれる
                giveBirthChaceChara.target = gameObject;
            }
            else
            {
                
                // The new follower starts on the current tail, so it joins the end of the line.
                giveBirthChara.transform.position = myChaceChara[myChaceChara.Count-1].transform.position;
                //追跡体は一番後ろのやつを追いかけてくれる
                giveBirthChaceChara.target = myChaceChara[myChaceChara.Count-1];
            }
            // Sharing the owner's name lets OnTriggerEnter2D ignore contact with this player's own
            // followers.
            giveBirthChara.name = myname;
            //追跡対の見た目を自分と一緒にする
            giveBirthChara.GetComponent<SpriteRenderer>().sprite = mysp;
			giveBirthChara.SetActive (true);
            //ChaceCharaに従ってる人数を記録する（つまり自分に従っている人数）
            ChaceSc.Add(giveBirthChaceChara);
            myChaceChara.Add(giveBirthChara);
        }
        // Rises even when no follower is spawned.
        scoreCount++;

    }

    protected void InstatiateName()
    {
        
        // Created off-screen. Its children are read by index: 0 is the score text, 1 is the name
        // text and 2 is the crown, which starts hidden.
        myNameOb= Instantiate(namePrefab, new Vector2(-100,-100), transform.rotation);
        myNameOb.GetComponent<MyName>().target = gameObject;
        myChaceCharaCount =myNameOb.transform.GetChild(0).GetComponent<TextMesh>();
        myNameDisplay = myNameOb.transform.GetChild(1).GetComponent<TextMesh>();
        myNameDisplay.text = myname;
        myCrown = myNameOb.transform.GetChild(2).gameObject;
        myCrown.SetActive(false);
        myNameOb.SetActive(true);
    }

    protected void showScore()
    {
        //スコアを表示しているだけ
        if (myChaceCharaCount != null)
        {
            // Shows scoreCount, not the number of followers.
            myChaceCharaCount.text = scoreCount.ToString();

        }
        
    
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Runs before the name check, so a pickup is eaten whatever its name.
        Eat(other);
        //自分たち以外にタグがあるもの（追跡体をぶつからせている）
        if (other.gameObject.name != myname)
        {
            if (other.tag == "wall" || other.tag == "ChaceChara")
            {
                if (deadoneplay)
                {
                    deadoneplay = false;
                    


                    LeaveMigawari();
                    // Counts the player as well, so two followers give 3.
                    gamema.chacecharasuuG=myChaceChara.Count + 1;
                    GameObject.FindGameObjectWithTag("MainCamera").GetComponent<KoteiCamera>().enabled=false;
                    //GameOver処理、プレイヤーが追跡体とかにぶつかったとかだって生きているを消して
                    //deadしているをつけて
                    gamema._liveChara.Remove(this.gameObject);
                    gamema.deadChara.Add(this.gameObject);
                    // Passes the hit object's name, which for a follower spawned by GiveBirth is
                    // its owner's name.
                    gamema.totyuuGameOver(other.gameObject.name);
                    myNameOb.SetActive(false);
                    gameObject.SetActive(false);
                }
            }
        }
        




    }


    

    /// <summary>
    /// Eats a pickup that nobody has eaten yet. ReaderAI eats the same way.
    /// </summary>
    protected void Eat(Collider2D other)
    {
        //エサがチェイスくんの子供になる条件
        if (other.tag == "DropChara")
        {
            chace = other.GetComponent<ChaceChara>();
            // The eaten flag lets only the first eater have the pickup; later contacts with it do
            // nothing.
            if (chace.eaten != true)
            {
                 //エサにエサを食べたやつを登録している
                chace.eatenbytarget = gameObject;
                chace.eaten = true;
                
                GiveBirth();
            }
        }
    }

    /// <summary>
    /// Leaves a pickup in its place and frees its followers. ReaderAI falls the same way.
    /// </summary>
    protected void LeaveMigawari()
    {
        //身代わりを置いて、現在いるすべての追跡体の追跡対象を外している
        migawari = gamema.GetChaceChara();
        // The pooled object left at the death spot takes the player's sprite.
        migawari.transform.position = transform.position;
        migawari.GetComponent<SpriteRenderer>().sprite = mysp;
        migawari.SetActive(true);
        for (int a = 0; a < myChaceChara.Count; a++)
        {
            // The followers stay in myChaceChara but no longer have anything to chase.
            myChaceChara[a].GetComponent<ChaceChara>().target = null;
            
        }
    }
}
