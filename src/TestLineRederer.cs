/*
 * Draws a curved line between two clicked points, adding one point per frame, and then fades the
 * line out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TestLineRederer : MonoBehaviour
{
    private Vector3 pos1;
    private Vector3 pos2;
    private int     clicks;
    private Color   color;
    private LineRenderer lineRenderer;

    // Start is called before the first frame update
    void Start()
    {
        clicks = 0;
        lineRenderer = GetComponent<LineRenderer>();
        color = lineRenderer.material.GetColor("_TintColor");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            if (clicks == 0) {
                // Screen pixels are scaled by 1/100, so a click at (500, 300) becomes (5, 3).
                pos1 = Input.mousePosition / 100f;
                clicks = clicks + 1;
            } else if (clicks == 1) {
                pos2 = Input.mousePosition / 100f;
                clicks = 0;
                StartCoroutine(DrawLine(pos1, pos2));
            }
        }
    }

    IEnumerator DrawLine(Vector3 start, Vector3 end) {
        // The curve is built from the two endpoints and two points one unit above them.
        Bezier bezier = new Bezier(start, start + Vector3.up, end + Vector3.up, end);
        lineRenderer.positionCount = 0;
        // Stops any earlier fade and restores the saved tint, so each new line starts fully
        // visible.
        lineRenderer.material.DOKill();
        lineRenderer.material.SetColor("_TintColor", color);

        int time = 0;
        // Runs for t = 0, 1/30, …, 1, which gives 31 points over 31 frames.
        while (time <= 30) {
            Vector3 current = bezier.GetPointAtTime(time / 30f);
            lineRenderer.positionCount = lineRenderer.positionCount + 1;
            lineRenderer.SetPosition(lineRenderer.positionCount - 1, current);
            time++;

            yield return new WaitForEndOfFrame();
        }

        lineRenderer.material.DOFade(0, "_TintColor", 1f);
    }
}
