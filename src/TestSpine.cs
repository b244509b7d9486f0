using UnityEngine;
using Spine.Unity;

public class TestSpine : MonoBehaviour
{
    public SkeletonAnimator   sa;
    public Animator           animator;

    private bool a0;
    private bool a1;
    private bool a2;
    // Start is called before the first frame update
    void Start()
    {
        a0 = false;
        a1 = false;
        a2 = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Keys 0 to 4 pick skins f0 to f4.
        for (int i = 0; i < 5; i++) {
            if (Input.GetKeyDown(KeyCode.Alpha0 + i)) {
                sa.skeleton.SetSkin("f" + i);
            }
        }

        // Q, W and E each toggle one animator bool.
        if (Input.GetKeyDown(KeyCode.Q)) {
            a0 = !a0;
            animator.SetBool("a0", a0);
        }
        if (Input.GetKeyDown(KeyCode.W)) {
            a1 = !a1;
            animator.SetBool("a1", a1);
        }
        if (Input.GetKeyDown(KeyCode.E)) {
            a2 = !a2;
            animator.SetBool("a2", a2);
        }
    }
}
