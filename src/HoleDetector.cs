using UnityEngine;

public class HoleDetector : MonoBehaviour
{
    /// <summary>
    /// Spawned half a unit above the ball, rotated 90 degrees on X.
    /// </summary>
    [SerializeField] ParticleSystem inHole;

    private GameObject player;

    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Golfball");
    }

    // Update is called once per frame
    void Update()
    {
    }

    // Fires the win conditions
    void OnTriggerEnter(Collider col)
    {
        // Fires for any collider entering the trigger, not only the ball.
        Instantiate(inHole, new Vector3(player.transform.position.x, player.transform.position.y + 0.5f, player.transform.position.z), Quaternion.Euler(new Vector3(90,0,0)));
        GameManager.Instance.MadeInHole();
    }


}
