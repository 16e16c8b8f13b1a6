using UnityEngine;

public class fingerMove : MonoBehaviour
{
    public ReaderChara playerSc;
    public Animator animator;
    public float time;
    public bool change;
    public bool yubisousaDerete;
    public GameObject yubi;
    public GameObject hatinozi;
    public GameSceneManager gamema;
    void Start()
    {
        time = 0.8f;
        change = true;
        // Unscaled time keeps the hand animation running while the game is paused through
        // timeScale.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    // Update is called once per frame
    void Update()
    {
        time -= Time.unscaledDeltaTime;
        // Every 0.8 seconds of real time the direction flips, so the finger shuttles along a diagonal.
        if (time < 0)
        {
            time = 0.8f;
            change = !change;
        }
        if (change)
        {
            transform.position += new Vector3(10, -9, 0);
        }
        else
        {
            transform.position += new Vector3(-10, 9, 0);
        }
        // Hides the tutorial only once play has started and the button is held.
        if (gamema.start && Input.GetMouseButton(0))
        {
            hatinozi.SetActive(false);
            yubi.SetActive(false);
        }
    }
}
