using UnityEngine;

public class AngularDragSwitch : MonoBehaviour
{
    private Rigidbody rb;
    [SerializeField] private float AngularDrag = 0.5f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter(Collision col)
    {
        // Each new contact restores the tuned drag.
        rb.angularDrag = AngularDrag;
    }

    void OnCollisionExit(Collision col)
    {
        // Any exit zeroes drag, even while other contacts remain.
        rb.angularDrag = 0f;
    }
}
