using UnityEngine;

/// <summary>
/// The name tag over a character: every frame it moves onto its target.
/// </summary>
public class MyName : MonoBehaviour
{
    public GameObject target;

    void LateUpdate()
    {
        transform.position = target.transform.position;
    }
}
