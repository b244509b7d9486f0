using UnityEngine;
using System.Collections;
public class TweenPositionArc : MonoBehaviour
{

    public Transform from;
    public Transform to;

    private float mF1;
    private float mF2;
    private float mFloat;
    public bool isYes;

    // Use this for initialization
    void Start()
    {

        // A random offset per instance moves the arc center, so icons flying between the same
        // points take different curves.
        mF1 = Random.Range(-5F, 5F);
        mF2 = Random.Range(0F, 1F);

        isYes = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isYes == true)
        {
            // Slerp clamps t to 1, so the flight lasts about one second no matter the distance.
            mFloat += Time.deltaTime;

            Vector3 centerPos = (from.position + to.position) * 0.5F;
            centerPos -= new Vector3(mF2, mF1, 0);

            Vector3 riseRelCenter = from.position - centerPos;
            Vector3 setRelCenter = to.position - centerPos;

            // Slerp between vectors relative to the offset center gives the curved path; centerPos
            // is added back afterward.
            transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, mFloat);
            transform.position += centerPos;

            // Vector3 == uses approximate equality; once t reaches 1 this holds on every frame, so
            // a coroutine starts each frame until the object is destroyed.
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
