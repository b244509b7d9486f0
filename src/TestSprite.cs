using UnityEngine;

public class TestSprite : MonoBehaviour
{
    public SpriteRenderer   sr;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) {
            Rect rect = sr.sprite.rect;
            // This logs the sprite's pixel size times its local scale; parent scales are not
            // included.
            Debug.LogFormat("h:{0}, w:{1}", rect.height * transform.localScale.y, rect.width * transform.localScale.x);
        }
    }
}
