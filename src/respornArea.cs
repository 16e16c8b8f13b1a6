/*
 * Sets tekiiru while an AI, player or follower collider stays inside this respawn zone.
 */
using UnityEngine;

public class respornArea : MonoBehaviour {
    public bool tekiiru;
	// Use this for initialization
	void Start () {
        tekiiru = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //リスポーンするエリアの当たり判定
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "AI" || other.tag=="Player" ||other.tag=="ChaceChara")
        {
            tekiiru = true;
            
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "AI" || other.tag == "Player" || other.tag == "ChaceChara")
        {
            // Any single exit clears it, even if others remain, until the next stay callback sets
            // it again.
            tekiiru = false;

        }
    }
}
