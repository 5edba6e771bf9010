using UnityEngine;

public class AngularDragSwitch : MonoBehaviour
{
    private Rigidbody rb;
    [SerializeField] private float AngularDrag = 0.5f;
    private int contacts;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter(Collision col)
    {
        // Each new contact restores the tuned drag.
        contacts++;
        rb.angularDrag = AngularDrag;
    }

    void OnCollisionExit(Collision col)
    {
        // Drag is zeroed only once the last contact has ended.
        if (--contacts == 0)
            rb.angularDrag = 0f;
    }
}
