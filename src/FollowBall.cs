/*
 * Moves this object onto the ball named Golfball each frame while GameManager allows the camera to
 * follow.
 */
using UnityEngine;

public class FollowBall : MonoBehaviour
{
    private Transform golfball;
    private void Start()
    {
        golfball = GameObject.Find("Golfball").transform;
    }

    // Update is called once per frame
    void Update()
    {
        if(GameManager.Instance.shouldCamFollow)
        {
            transform.position = golfball.position;
        }
    }
}
