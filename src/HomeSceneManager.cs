using UnityEngine;

/// <summary>
/// The home screen's manager. GameSceneManager hands it the player it spawns.
/// </summary>
public class HomeSceneManager : MonoBehaviour
{
    public GameObject seiseiChara;
}
