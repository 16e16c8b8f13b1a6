/*
 * Runs one match scene: it pools pickup drops and AI characters, places the player and AIs on
 * spawn points, and scatters drops inside a circle. It ranks live characters by score once a
 * second, moves crowns onto the top three and, in "vs" mode, counts down a one-minute clock. A
 * knockout or time-up saves the high score and previous rank to PlayerPrefs and shows a result
 * panel whose rank or score counts toward the final value, after which the ranking list can be
 * dragged. Start freezes time with Time.timeScale = 0; readysetting must then be called so the
 * ready coroutine can spawn AIs and set start, which turns on the per-frame gameplay steps in
 * Update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSceneManager : MonoBehaviour {
	public string gamemode;

	private Vector3 AiPos;
	private GameObject poolinchara;
	private GameObject poolindrop;
	public List <GameObject> _poolDropChara;
	public List <GameObject> _poolChara;
	public List <GameObject> sortedChara;
	public List <GameObject> respornPos;
	private GameObject player;
	private GameObject seiseidrop;
	private GameObject seiseiAI;
	public GameObject drop;
	public GameObject mynamepre;
	public GameObject totyuuPanel;
	public GameObject finalPanel;
	public GameObject seiseiAItoyuu;
	public GameObject readerChara;
	public GameObject readerAI;
	public GameObject timeUI;
	public GameObject scoreModeGameOverUI;
	public GameObject myrankingOb;
	public GameObject myscoreob;
	public GameObject searchedChara;
	public GameObject crownFirst;
	public GameObject crownSecond;
	public GameObject crownThird;
	public GameObject yubiOb;
	public GameObject yubiOb2;
	public GameObject gameUI;
	public GameObject readyUI;

	public GameObject fivecountOb;

	public Sprite erabaretaSp;
	public Sprite skullSp;

	public Sprite[] sprites;

	public List <string> randomnameG;

	private int randomChara;
	private int ranMAX;
	private int randomnumber;

	public int highscore;
	public int chacecharasuuG;
	private int AICount;
	private int minute;
	private int randomerabu;
	[SerializeField]
	private int beforeRank;
	public int killcount;
	[SerializeField]
	private int randomMax;
	private int playerRank;
	private int hyouziRank;
	private int timelimit;
	private int randomCount;
	private int playerScore;
	private int HyouziScore;
	private int rankingmy;
	private int generateRandom;

	/// <summary>
	/// PlayerPrefs key for the stored best score, shared with other classes through getkey.
	/// </summary>
	public static string key = "HIGH SCORE";

	private string erabaretaname;
	private string imageName;

	private float seiseidistance;
	private float totalTime;
	private float seconds;
	private float oldSeconds;
	public float rankingtime = 1f;
	private float rankSwipeDelay = 3f;
	private float produceDropTime;
	private float produceInterval;
	private float seiseiradius;
	private float time3;

	public bool start;
	private bool onesetting;
	private bool finalRankUp;
	private bool onewarp;
	private bool fickbool;
	private bool changescale;
	private bool onehyouzi = true;

	public Text timerText;
	public Text readyText;

	private ReaderChara reaChara;

	public List <GameObject> _liveChara;
	public List <GameObject> deadChara;
	public List <int> Allscore;
	/// <summary>
	/// Rebuilt on each ranking pass from the live characters, keyed by GameObject so two characters
	/// with equal scores both get an entry.
	/// </summary>
	private Dictionary<GameObject,int> nameScore = new Dictionary <GameObject,int> ();

	public RectTransform myrankRect;
	public RectTransform allrakingObRect;

	public float readyTime;

	public List <RectTransform> allrect;
	/// <summary>
	/// Sorted lazily by OrderByDescending; it is enumerated straight away in rankingSystem while
	/// nameScore still holds the current pass.
	/// </summary>
	private IOrderedEnumerable<KeyValuePair<GameObject,int>> newNameScore;

	private float firstTouchY;
	private float nowTouchY;
	private float differenceY;

	public Text first;
	public Text second;
	public Text third;
	public Text myscore;
	public Text fiveCount;
	public Text totyuuRank;
	public Text totyuuRank2;
	public Text killedName;
	public Text finalscore;
	public Text finalscore2;
	public Text finalrank;
	public Text finalrank2;
	public Text totyuuscore;
	public Text totyuuscore2;
	public Text killtext;
	public Text killtext2;
	public Text killcounttext;

	public Image playerSp;

	public List <GameObject> Allranking;

	public List <Image> rankingChara;
	public List <Image> rankingIma;
	public List <Text> rankingScore;
	public List <Text> rankingName;

	public HomeSceneManager homema;
	/// <summary>
	/// Order matters: Declaration sets AICount and the previous rank before the pools are filled,
	/// and the player exists before any AI takes a spawn point. Time stays frozen until
	/// OneChangeSetting runs after the ready countdown.
	/// </summary>
	void Start () {
		Declaration ();
		DropTOpool ();
		AITOpool ();
		CharaInstatiate ();
		Time.timeScale = 0;
	}

	/// <summary>
	/// Before start, only the first two entries of the player's myChaceChara list are kept on the
	/// player's position each frame.
	/// </summary>
	void Update () {
		if(start)
		{
			OneChangeSetting ();
			rankingSystem ();
			keepProducingDrop ();
			timeCount ();
			rankUp ();
			rankSwipe ();
		}
		else
		{
			if (reaChara.myChaceChara.Count > 0) {
				if(player.transform.position != reaChara.myChaceChara [0].transform.position)
				{
					reaChara.myChaceChara [0].transform.position = player.transform.position;
				}
				if(player.transform.position != reaChara.myChaceChara [1].transform.position )
				{
					reaChara.myChaceChara [1].transform.position = player.transform.position;
				}
			}
		}
	}

	/// <summary>
	/// Mode decides the AI count: 29 in "vs", 25 in "score", and 0 for any other string, so no AIs
	/// are pooled or spawned. Ranking first refreshes after 0.5 s and the result-list swipe after
	/// 0.5 s.
	/// </summary>
	private void Declaration ()
	{
		rankSwipeDelay = 0.5f;
		onewarp = true;
		killcount = 0;
		onesetting = true;
		start = false;
		seiseiradius = 7.7f;
		if (gamemode == "vs") {
			AICount = 29;
		}
		if (gamemode == "score") {
			AICount = 25;
		}


		ranMAX = 57;
		rankingtime = 0.5f;
		imageName = PlayerPrefs.GetString ("IMAGENAME", "waraunaname");
		erabaretaSp = Resources.Load <Sprite> (imageName);
		minute = 1;
		// One-minute round: minute = 1 gives totalTime = 60, which timeCount then splits into
		// minute and seconds again.
		totalTime = (minute * 60);
		oldSeconds = 0f;
		hyouziRank = 30;
		HyouziScore = 0;
		timelimit = 0;
		readyTime = 1.5f;
		produceDropTime = 1.0f;
		produceInterval = 0.11f;
		if (gamemode == "score") {
			timeUI.SetActive (false);
		}
		for (int i = 0; i < Allranking.Count; i++) {
			rankingChara.Add (Allranking [i].transform.GetChild (2).GetComponent <Image> ());
			rankingScore.Add (Allranking [i].transform.GetChild (3).GetComponent <Text> ());
			rankingName.Add (Allranking [i].transform.GetChild (4).GetComponent <Text> ());
		}
		// The rank saved by the last match sets the randomMax handed to every AI: 1 gives 75, 2 or
		// 3 gives 85, anything else (default 30) gives 100.
		beforeRank = PlayerPrefs.GetInt ("BEFORERANK", 30);
		if (beforeRank <= 3) {
			randomMax = 85;
			if (beforeRank <= 1) {
				randomMax = 75;
			}
		} else {
			randomMax = 100;
		}
	}


	public static string getkey ()
	{
		return key;
	}

	public void readysetting ()
	{
			StartCoroutine ("beforeStart");
	}

	/// <summary>
	/// Uses WaitForSecondsRealtime because Time.timeScale is still 0, so scaled waits would never
	/// finish. AIs appear at once, "GO!" shows after 1 s, and play begins 0.8 s later.
	/// </summary>
	IEnumerator beforeStart ()
	{
		readyUI.SetActive (true);
		yubiOb.SetActive (true);
		yubiOb2.SetActive (true);
		AiInstatiate ();
		yield return new WaitForSecondsRealtime (1f);
		readyText.text = "GO!";
		yield return  new WaitForSecondsRealtime (0.8f);
		readyUI.SetActive (false);
		start = true;
		PrepareDropOnStage ();
	}

	/// <summary>
	/// Runs every frame once start is set, but the onesetting flag lets the time-scale and UI
	/// switch happen once. The pointer hint hides on the first mouse press.
	/// </summary>
	private void OneChangeSetting ()
	{
		if (onesetting) {
			Time.timeScale = 1f;
			onesetting = false;
			gameUI.SetActive (true);
		}
		if (yubiOb.activeSelf && Input.GetKeyDown (KeyCode.Mouse0)) {
			yubiOb2.SetActive (false);
			yubiOb.SetActive (false);
		}

	}

    /// <summary>
    /// Throttled by rankingtime: the first pass comes when Declaration's 0.5 s runs out, then one
    /// every second. Crowns of the previous top three are hidden before the lists are cleared,
    /// because sortedChara still names them at that point.
    /// </summary>
    public void rankingSystem()
	{
        rankingtime -= Time.deltaTime;
        if (rankingtime < 0f)
        {
            rankingtime = 1f;
            if (sortedChara.Count > 0)
            {
                if (sortedChara[0].tag == "Player")
                {
                    reaChara.myCrown.SetActive(false);
                }
                if (sortedChara[0].tag == "AI")
                {
                    sortedChara[0].GetComponent<ReaderAI>().myCrown.SetActive(false);
                }
            }
            if (sortedChara.Count > 1)
            {
                if (sortedChara[1].tag == "Player")
                {
                    reaChara.myCrown.SetActive(false);
                }
                if (sortedChara[1].tag == "AI")
                {
                    sortedChara[1].GetComponent<ReaderAI>().myCrown.SetActive(false);
                }
            }
            if (sortedChara.Count > 2)
            {
                if (sortedChara[2].tag == "Player")
                {
                    reaChara.myCrown.SetActive(false);
                }
                if (sortedChara[2].tag == "AI")
                {
                    sortedChara[2].GetComponent<ReaderAI>().myCrown.SetActive(false);
                }
            }
            sortedChara.Clear();
            Allscore.Clear();
            nameScore.Clear();
            for (int i = 0; i < _liveChara.Count; i++)
            {
                GameObject g = _liveChara[i];
                if (g.tag == "Player")
                {
                    nameScore.Add(g, reaChara.scoreCount);
                }
                if (g.tag == "AI")
                {
                    ReaderAI a = g.GetComponent<ReaderAI>();
                    nameScore.Add(g, a.scoreCount);
                }
            }
			// Example: scores Player 12, A 30, B 7 give sortedChara [A, Player, B] and Allscore
			// [30, 12, 7], so both lists share the same index for rank minus one.
			newNameScore = nameScore.OrderByDescending(x => x.Value);
			foreach ( KeyValuePair<GameObject,int> v in newNameScore) {
				sortedChara.Add (v.Key);
                Allscore.Add (v.Value);
			}
			if (sortedChara.Count > 0) {
				first.text = "#1  ●x" + Allscore [0].ToString () + "  " + sortedChara [0].name;
  		} if (sortedChara.Count > 1) {
				second.text = "#2 ●x" + Allscore [1].ToString () + "  " + sortedChara [1].name;
			} if (sortedChara.Count > 2) {
				third.text = "#3  ●x" + Allscore [2].ToString () + "  " + sortedChara [2].name;
            }
			// The separate "my score" line shows only when the player ranks 4th or lower, since
			// the top-three lines already show the player otherwise.
			for (int i = 0; i < sortedChara.Count; i++) {
				if (sortedChara[i].tag == "Player") {
					rankingmy = i + 1;
					if (rankingmy < 4) {
						myscoreob.SetActive (false);
					} else {
						myscoreob.SetActive (true);
						if(sortedChara[i].tag == "Player"){
							myscore.text = "#" + rankingmy.ToString () + " ●x" + Allscore[i].ToString() + "  " + player.name;
						}
					}
				}
			}
            crownRotate();
        }
	}

    /// <summary>
    /// The crown flags on the HUD show which of the top three the player holds, matched by name.
    /// With fewer than three ranked, the all-off branch cannot run and the flags keep their last
    /// state. The second half turns on each top-three character's own crown.
    /// </summary>
    private void crownRotate()
    {
        if (sortedChara.Count > 0 && sortedChara[0].name == player.name)
        {
            crownFirst.SetActive(true);
            crownSecond.SetActive(false);
            crownThird.SetActive(false);
        }
        if (sortedChara.Count > 1 && sortedChara[1].name == player.name)
        {
            crownFirst.SetActive(false);
            crownSecond.SetActive(true);
            crownThird.SetActive(false);
        }
        if (sortedChara.Count > 2 && sortedChara[2].name == player.name)
        {
            crownFirst.SetActive(false);
            crownSecond.SetActive(false);
            crownThird.SetActive(true);
        }
        if (sortedChara.Count > 2 && sortedChara[0].name != player.name && sortedChara[1].name != player.name && sortedChara[2].name != player.name)
        {
            crownFirst.SetActive(false);
            crownSecond.SetActive(false);
            crownThird.SetActive(false);
        }


        if (sortedChara.Count > 0)
        {
            if (sortedChara[0].tag == "Player")
            {
                reaChara.myCrown.SetActive(true);
            }
            if (sortedChara[0].tag == "AI")
            {
                sortedChara[0].GetComponent<ReaderAI>().myCrown.SetActive(true);
            }
        }
        if (sortedChara.Count > 1)
        {
            if (sortedChara[1].tag == "Player")
            {
                reaChara.myCrown.SetActive(true);
            }
            if (sortedChara[1].tag == "AI")
            {
                sortedChara[1].GetComponent<ReaderAI>().myCrown.SetActive(true);
            }
        }
        if (sortedChara.Count > 2)
        {
            if (sortedChara[2].tag == "Player")
            {
                reaChara.myCrown.SetActive(true);
            }
            if (sortedChara[2].tag == "AI")
            {
                sortedChara[2].GetComponent<ReaderAI>().myCrown.SetActive(true);
            }
        }
    }

	/// <summary>
	/// The clock runs only in "vs" mode. Each frame rebuilds totalTime from minute and seconds,
	/// then splits it again: 60 − 0.02 = 59.98 gives minute 0 and seconds 59.98.
	/// </summary>
	private void timeCount()
	{
		if(gamemode == "vs"){
			totalTime = (minute * 60) + seconds;
			totalTime -= Time.deltaTime;
			minute = (int)totalTime / 60;
			seconds = totalTime - (minute * 60);
			// The label is rewritten only when the whole-second part changes, not every frame.
			if (totalTime >= 0f && (int)seconds != (int)oldSeconds) {
				timerText.text = minute.ToString ("00") + ":" + ((int)seconds).ToString ("00");
			}
			oldSeconds = seconds;
			// timelimit is 0, so time-up fires once the clock reaches zero; it keeps being called
			// on later frames, but timeup's panel check lets the result setup happen once.
			if (totalTime <= timelimit) {
				timeup ();
			} 
			if (totalTime <= 30f && onehyouzi) {
				fivecountOb.SetActive (true);
				onehyouzi = false;
			}
			// In the last six seconds the large counter shows the whole seconds left, e.g. 5.7
			// shows "5".
			if (totalTime <= 6f) {
				fivecountOb.SetActive (true);
				fiveCount.text = ((int)seconds).ToString ();
			}

		}
		
	}

	/// <summary>
	/// Called with the name of whoever knocked the player out. Both modes raise the stored high
	/// score if beaten and set finalRankUp so rankUp starts animating the result. Only "vs" adds
	/// the score to the MYEMOJI total and saves the rank that Declaration reads next match.
	/// </summary>
	public void totyuuGameOver(string enemyN)
	{
		if (gamemode == "vs") {
			// In versus mode, the knockout rank is the number of characters still alive at that
			// moment plus the player, whom ReaderChara has already taken out of _liveChara.
			playerRank = _liveChara.Count + 1;
			killedName.text = enemyN;
			highscore = PlayerPrefs.GetInt (key, 0);
			if ( highscore < reaChara.scoreCount) {
				PlayerPrefs.SetInt (key, reaChara.scoreCount);
			}
			PlayerPrefs.SetInt ("MYEMOJI", PlayerPrefs.GetInt ("MYEMOJI",0) + reaChara.scoreCount);
			finalRankUp = true;
			totyuuPanel.SetActive (true);
			PlayerPrefs.SetInt ("BEFORERANK", playerRank);
		}
		if (gamemode == "score") {
			playerScore = reaChara.scoreCount;
			highscore = PlayerPrefs.GetInt (key, 0);
			if ( highscore < reaChara.scoreCount) {
				PlayerPrefs.SetInt (key, reaChara.scoreCount);
			}
			finalRankUp = true;
			scoreModeGameOverUI.SetActive (true);
		}
	}

	/// <summary>
	/// Freezes time, then skips the result setup if a knockout or final panel is already showing.
	/// Setting rankingtime to 0 forces one last ranking pass; 1000 afterward keeps later calls from
	/// running another.
	/// </summary>
	private void timeup()
	{
		highscore = PlayerPrefs.GetInt (key, 0);
		if ( highscore < reaChara.scoreCount) {
			PlayerPrefs.SetInt (key, reaChara.scoreCount);
		}
		Time.timeScale = 0f;
		if (!totyuuPanel.activeSelf && !finalPanel.activeSelf) {
			rankingtime = 0f;
			rankingSystem ();
			rankingtime = 1000f;
			// The player's row gives the final rank, score, kill count and sprite, and adds the
			// score to MYEMOJI.
			for (int i = 0; i < sortedChara.Count; i++) {
				if (sortedChara [i].tag == "Player") {
					playerRank = i + 1;
					finalscore.text = Allscore [i].ToString ();
					finalscore2.text = Allscore [i].ToString ();
					PlayerPrefs.SetInt ("MYEMOJI", PlayerPrefs.GetInt ("MYEMOJI",0) + Allscore [i]);
					killtext.text = "kill x " + killcount.ToString ();
					killtext2.text = "kill x " + killcount.ToString ();
					playerSp.sprite = player.GetComponent<SpriteRenderer> ().sprite;
					PlayerPrefs.SetInt ("BEFORERANK", playerRank);
				}
			}
			for (int i = 0; i < sortedChara.Count; i++) {
				if (sortedChara [i].tag == "Player") {
					rankingChara [i].sprite = player.GetComponent<SpriteRenderer> ().sprite;
					rankingScore [i].text = "x" + Allscore [i].ToString ();
					rankingName [i].text = player.name;
					rankingIma [i].color = new Color32 (242, 80, 209, 255);
					myrankingOb = Allranking [i];
				myrankRect = myrankingOb.GetComponent<RectTransform>();
				} 
				if(sortedChara[i].tag == "AI"){
					rankingChara [i].sprite = sortedChara [i].GetComponent<SpriteRenderer> ().sprite;
					rankingScore [i].text = "x" + Allscore [i].ToString ();
					rankingName [i].text = sortedChara [i].name;
				}
			}
			// Rows below the survivors take dead characters from the end of deadChara, removing
			// each one, so the most recent death is listed just under the last survivor. deadChara
			// needs at least as many entries as these rows.
			for (int i = sortedChara.Count; i < Allranking.Count; i++) {
				rankingName [i].text = deadChara [deadChara.Count - 1].name;
				rankingChara [i].sprite = skullSp;
				deadChara.Remove (deadChara [deadChara.Count - 1]);
			}
			finalRankUp = true;
			finalPanel.SetActive (true);
		}
	}

	/// <summary>
	/// Each AI is parked at (-20, -20) with a random sprite index 0–56. Its name is removed from
	/// randomnameG, so no two pooled AIs share a name and the list needs at least AICount names.
	/// </summary>
	private void AITOpool()
	{
		for (int i = 0; i < AICount; i++) {
			poolinchara = Instantiate (readerAI, new Vector2 (-20f,-20f), transform.rotation);
			randomChara = Random.Range (0, ranMAX);
			poolinchara.GetComponent<SpriteRenderer> ().sprite = sprites [randomChara];
			erabaretaname = randomnameG [Random.Range (0, randomnameG.Count)];
			randomnameG.Remove (erabaretaname);
			poolinchara.name = erabaretaname;
			_poolChara.Add (poolinchara);
		}

	}

	/// <summary>
	/// Pre-creates 1000 drops parked at (20, 20) so play rarely needs new instances.
	/// </summary>
	private void DropTOpool()
	{
		for(int i = 0; i < 1000; i++)
		{
			poolindrop = Instantiate (drop,new Vector2 (20f,20f ),transform.rotation);
			_poolDropChara.Add (poolindrop);
		}
	}

	/// <summary>
	/// Places 110 drops at random points within radius 7.7 of the origin when play begins.
	/// </summary>
	private void PrepareDropOnStage()
	{
		for (int i = 0; i < 110; i++) {
			seiseidrop = GetChaceChara ();
			seiseidrop.transform.position = Random.insideUnitCircle * seiseiradius;
			randomChara = Random.Range (0, ranMAX);
			seiseidrop.GetComponent <SpriteRenderer> ().sprite = sprites [randomChara];
			seiseidrop.SetActive (true);
		}
	}

	/// <summary>
	/// First batch after 1.0 s, then every 0.11 s. Random.Range(0, 5) excludes 5, so each batch
	/// adds 0 to 4 drops. They start at zero scale, so their growth is left to the drop's own code.
	/// </summary>
	private void keepProducingDrop()
	{
		produceDropTime -= Time.deltaTime;
		if (produceDropTime < 0) {
			produceDropTime = produceInterval;
			generateRandom = Random.Range (0, 5);
			for (int i = 0; i < generateRandom; i++) {
				seiseidrop = GetChaceChara ();
				seiseidrop.transform.position = Random.insideUnitCircle * seiseiradius;
				randomChara = Random.Range (0, ranMAX);
				seiseidrop.GetComponent <SpriteRenderer> ().sprite = sprites [randomChara];
				seiseidrop.transform.localScale = new Vector2 (0f,0f);
				seiseidrop.SetActive (true);
			}
		}
	}

	/// <summary>
	/// The spawn point is removed from respornPos so no AI can start on it; with AIs taking one
	/// each, the list needs AICount + 1 points.
	/// </summary>
	private void CharaInstatiate()
	{	
		player = Instantiate (readerChara, transform.position, transform.rotation);
		randomnumber = Random.Range (0, respornPos.Count);
		player.transform.position = respornPos [randomnumber].transform.position;
		respornPos.Remove (respornPos [randomnumber]);
		player.GetComponent <SpriteRenderer> ().sprite = erabaretaSp;
		player.SetActive (true);
		_liveChara.Add (player);
		homema.seiseiChara = player;
		reaChara = player.GetComponent <ReaderChara> ();
	}

	/// <summary>
	/// In "score" mode each AI gets a random bornCount. Random.Range(0, 1001) gives 1001 outcomes:
	/// 0–499 gives 2–19, 500–799 gives 2–49, 800–989 gives 2–99, 990–999 gives 2–199, and 1000
	/// gives 2–299.
	/// </summary>
	private void AiInstatiate()
	{	
		for (int i = 0; i < AICount; i++) {
			seiseiAI = GetAI ();
			randomnumber = Random.Range (0, respornPos.Count);
			seiseiAI.transform.position = respornPos [randomnumber].transform.position;
			respornPos.Remove (respornPos [randomnumber]);
			seiseiAI.GetComponent <ReaderAI> ().randomMax = randomMax;
			if (gamemode == "score") {
				randomerabu = Random.Range (0,1001);
				if (randomerabu >= 0 && randomerabu < 500) {
					randomCount = Random.Range (2, 20);
				}
				if (randomerabu >= 500 && randomerabu < 800) {
					randomCount = Random.Range (2, 50);
				}
				if (randomerabu >= 800 && randomerabu < 990) {
					randomCount = Random.Range (2, 100);
				}
				if (randomerabu >= 990 && randomerabu < 1000) {
					randomCount = Random.Range (2, 200);
				}
				if (randomerabu == 1000) {
					randomCount = Random.Range (2, 300);
				}
				seiseiAI.GetComponent <ReaderAI> ().bornCount = randomCount;
			}
			seiseiAI.SetActive (true);
			_liveChara.Add (seiseiAI);
		}
	}


	/// <summary>
	/// Returns the first inactive pooled AI. If none is free it makes a new one at (-100, -100)
	/// with a sprite index 1–56 and no name from randomnameG.
	/// </summary>
	public GameObject GetAI ()
	{
		foreach (GameObject chara in _poolChara) {

			if (!chara.activeSelf) {
				return chara;
			}
		}
		Debug.Log ("seiseiAI");
		poolinchara = Instantiate (readerAI, new Vector2 (-100f,-100f), transform.rotation);
		randomChara = Random.Range (1, ranMAX);
		poolinchara.GetComponent <SpriteRenderer> ().sprite = sprites [randomChara];
		_poolChara.Add (poolinchara);
		return poolinchara;
	}

	/// <summary>
	/// A pooled drop is reused only if it is inactive and still "Untagged". Otherwise a new drop is
	/// made at (100, 100) and added to the pool.
	/// </summary>
	public GameObject GetChaceChara ()
	{
		foreach (GameObject inChara in _poolDropChara) {
			if (!inChara.activeSelf && inChara.tag == "Untagged") {
				return inChara;
			}
		}
		Debug.Log ("seiseiDrop");
		GameObject ownerChara = Instantiate (drop, new Vector2 (100f,100f), transform.rotation);
		_poolDropChara.Add (ownerChara);

		return ownerChara;
	}

	/// <summary>
	/// The time scale is reset first because a finished match leaves it at 0, and that would carry
	/// into the reloaded scene.
	/// </summary>
	public void OnClickReturnHome()
	{
		Time.timeScale = 1f;
		SceneManager.LoadScene ("2dGameScene");
	}

	/// <summary>
	/// Runs each frame once finalRankUp is set. In "vs" the ranking list slides up 25 units per
	/// frame until the player's row drops below y = -93, and clearing onewarp then enables
	/// rankSwipe. The shown rank steps from 30 down by one per frame until it reaches playerRank.
	/// </summary>
	private void rankUp()
	{
		if (finalRankUp) {
			if (gamemode == "vs") {
				if (onewarp && myrankRect != null) {
					if (myrankRect.localPosition.y >= -93f) {
						for (int i = 0; i < allrect.Count; i++) {
							allrect [i].localPosition -= new Vector3 (0, 25f, 0);
						}
					} else {
						onewarp = false;
					}
				} 
				if (playerRank != hyouziRank) {
					hyouziRank -= 1;
					finalrank.text = "#" + hyouziRank.ToString ();
					finalrank2.text = "#" + hyouziRank.ToString ();
					totyuuRank.text = "#" + hyouziRank.ToString ();
					totyuuRank2.text = "#" + hyouziRank.ToString ();
				}
				// Colors change as the count passes 20, 15, 10, 3 and 1, so the final color
				// depends on how far it got.
				if (hyouziRank == 20) {
					finalrank2.color = new Color32 (144, 255, 173, 255);
					totyuuRank2.color = new Color32 (144, 255, 173, 255);
				}
				if (hyouziRank == 15) {
					finalrank2.color = new Color32 (180, 255, 144, 255);
					totyuuRank2.color = new Color32 (180, 255, 144, 255);
				}
				if (hyouziRank == 10) {
					finalrank2.color = new Color32 (226, 255, 144, 255);
					totyuuRank2.color = new Color32 (226, 255, 144, 255);
				}
				if (hyouziRank == 3) {
					finalrank2.color = new Color32 (255, 247, 144, 255);
					totyuuRank2.color = new Color32 (255, 247, 144, 255);
				}
				if (hyouziRank == 1) {
					finalrank2.color = new Color32 (251, 255, 0, 255);
					totyuuRank2.color = new Color32 (251, 255, 0, 255);
				}
			}
			// In "score" the shown score climbs by one per frame toward playerScore, with colors
			// repeating every 125 points from 1 to 225.
			if (gamemode == "score") {
				if (playerScore != HyouziScore) {
					HyouziScore += 1;
					totyuuscore.text = HyouziScore.ToString ();
					totyuuscore2.text = HyouziScore.ToString ();
				}
				if (HyouziScore == 1 || HyouziScore == 125) {
					totyuuscore2.color = new Color32 (144, 255, 173, 255);
				}
				if (HyouziScore == 25 || HyouziScore == 150) {
					totyuuscore2.color = new Color32 (180, 255, 144, 255);
				}
				if (HyouziScore == 50 || HyouziScore == 175) {
					totyuuscore2.color = new Color32 (226, 255, 144, 255);
				}
				if (HyouziScore == 75 || HyouziScore == 200) {
					totyuuscore2.color = new Color32 (255, 247, 144, 255);
				}
				if (HyouziScore == 100 || HyouziScore == 225) {
					totyuuscore2.color = new Color32 (251, 255, 0, 255);
				}
			}
		}
	}

	/// <summary>
	/// Uses unscaledDeltaTime because time is frozen on the result screen. Drag distance is divided
	/// by 30, pushed 1.5 toward zero, and dropped if still within ±3: a 150 px drag gives 5 → 3.5
	/// and moves the list 3.5 per frame, but 120 px gives 4 → 2.5 → 0.
	/// </summary>
	private void rankSwipe()
	{
		if (!onewarp) {
			rankSwipeDelay -= Time.unscaledDeltaTime;
			if (rankSwipeDelay < 0) {
				if (Input.GetKeyDown (KeyCode.Mouse0)) {
					firstTouchY = Input.mousePosition.y;
				} if (Input.GetKey (KeyCode.Mouse0)) {
					nowTouchY = Input.mousePosition.y;
					differenceY = nowTouchY - firstTouchY;
					differenceY /= 30f;
					
				} if (differenceY < -1f) {
					differenceY += 1.5f;
				} if (differenceY > 1f) {
					differenceY -= 1.5f;
				} if (differenceY < 3f && differenceY > -3f) {
					differenceY = 0f;
				}
				allrakingObRect.localPosition += new Vector3 (0f,differenceY, 0f);
				// The start point creeps 4 units per frame toward the current pointer, so a held
				// drag slows until it falls into the dead zone. After release the last value
				// passes through the ±1.5 step again and drops to zero within a frame or two.
				if (firstTouchY < nowTouchY) {
					firstTouchY += 4;
				}
				if (firstTouchY > nowTouchY) {
					firstTouchY -= 4;
				}
			}

}

	}

}
