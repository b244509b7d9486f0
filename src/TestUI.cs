using UnityEngine;
using UnityEngine.UI;

using PribeZa.UI;

public class TestUI : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        // This opens the grade page as soon as the scene starts.
        TTUIPage.ShowPage<GradePage>();
    }

    // Update is called once per frame
    void Update() {

    }
}
