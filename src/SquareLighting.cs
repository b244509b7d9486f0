using UnityEngine;
using DG.Tweening;

public class SquareLighting : MonoBehaviour
{

    Color originalColor;
    SpriteRenderer spriteRender;
    private void Start()
    {
        spriteRender = GetComponent<SpriteRenderer>();

        originalColor = spriteRender.color;

        // Starts hidden; DoLighting re-enables it, so the color must be cached before this line
        // runs.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 進行閃爍
    /// </summary>
    public void DoLighting()
    {
        gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();

        // Fades to 0.8 alpha then back to 0 over 0.7 s in total, after which the callback hides
        // the object again.
        seq.Append(spriteRender.DOFade(0.8f, 0.35f));

        seq.Append(spriteRender.DOFade(0, 0.35f));

        seq.AppendCallback(
             delegate ()
            {
                gameObject.SetActive(false);
            });

        seq.Play();

    }



}
