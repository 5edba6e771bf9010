/*
 * Raises the flag when any collider enters this trigger and lowers it when one leaves.
 */
using UnityEngine;

public class FlagMover : MonoBehaviour
{
    [SerializeField] Animator flagAnim;

    private void OnTriggerEnter(Collider col)
    {
        flagAnim.SetTrigger("Up");
    }

    private void OnTriggerExit(Collider col)
    {
        flagAnim.SetTrigger("Down");
    }
}
