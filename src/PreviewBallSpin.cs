using UnityEngine;

public class PreviewBallSpin : MonoBehaviour
{
    /// <summary>
    /// Grows without bound; Euler accepts angles past 360.
    /// </summary>
    private int rotation;
    [SerializeField] int spinSpeed = 5;

    // Update is called once per frame
    void FixedUpdate()
    {
        // Runs in FixedUpdate, so speed is per physics step rather than per rendered frame.
        rotation = rotation + spinSpeed;
        transform.rotation = Quaternion.Euler(new Vector3(0,0, rotation));
    }
}
