/*
 * Moves the object along a curved path from one transform to another. Start picks a random offset
 * for the arc's centre. Update slerps between the two endpoints measured from that centre, and
 * once the object reaches the target it is destroyed 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;
public class TweenPositionArc : MonoBehaviour
{

    public Transform from;
    public Transform to;

    private float mOffsetY;
    private float mOffsetX;
    private float mElapsed;
    public bool isFlying;

    // Use this for initialization
    void Start()
    {

        mOffsetY = Random.Range(-5F, 5F);
        mOffsetX = Random.Range(0F, 1F);

        isFlying = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isFlying)
        {
            mElapsed += Time.deltaTime;

            Vector3 centerPos = (from.position + to.position) * 0.5F;
            centerPos -= new Vector3(mOffsetX, mOffsetY, 0);

            Vector3 riseRelCenter = from.position - centerPos;
            Vector3 setRelCenter = to.position - centerPos;

            // Slerp clamps mElapsed to the range 0 to 1, so the flight takes about one second.
            transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, mElapsed);
            transform.position += centerPos;

            if (transform.position == to.position)
            {
                StartCoroutine(Destroy());
            }
        }

    }

    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }
}
