/*
 * Deactivates DropChara pickups that enter this wall's trigger.
 */
using UnityEngine;

public class wall : MonoBehaviour {
    ChaceChara chace;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag=="DropChara")
        other.gameObject.SetActive(false);
    }
}
