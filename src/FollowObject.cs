/*
 * Moves this object every physics step toward a target plus an offset: x eases there by damping.x,
 * z snaps there, and y snaps unless freezeY is set, in which case it eases by damping.y.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {
    public Transform target;
    public Vector3 offset = new Vector3(0f, 7.5f, 0f);
    public Vector2 damping = new Vector2(3f, 4f);
    public bool freezeY;

    private Vector3 origPos;

    // Use this for initialization
    void Start()
    {
        // Original position
        this.origPos = transform.position + this.offset;
    }

    void FixedUpdate()
    {
        if (target == null)
        {
            return;
        }

        Vector3 newPos = target.position;

        float currentY = Mathf.Lerp(transform.position.y, newPos.y + this.offset.y, this.damping.y * Time.deltaTime);

        // Each step closes damping times delta of the gap, e.g. 3 × 0.02 moves 6% closer.
        newPos.x = Mathf.Lerp(transform.position.x, newPos.x + this.offset.x, this.damping.x * Time.deltaTime);
        if (!freezeY)
        {
            transform.position = new Vector3(newPos.x, newPos.y + this.offset.y, newPos.z + this.offset.z);
        }
        else
        {
            transform.position = new Vector3(newPos.x, currentY, newPos.z + this.offset.z);
        }
    }
}
