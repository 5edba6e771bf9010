using UnityEngine;

/// <summary>
/// Snaps to the target each frame with no offset.
/// </summary>
public class PSFollow : MonoBehaviour
{
    [SerializeField]
    private GameObject Target;
    // Update is called once per frame
    void Update()
    {
        // Target must be assigned in the Inspector or this throws each frame.
        transform.position = Target.transform.position;
    }
}
