using UnityEngine;

/// <summary>
/// On the main camera: while enabled it keeps the camera over the player. ReaderChara turns it off when
/// the player is knocked out.
/// </summary>
public class KoteiCamera : MonoBehaviour
{
    GameObject player;

    void LateUpdate()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            // Only x and y follow; the camera keeps its own depth.
            transform.position = new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z);
        }
    }
}
