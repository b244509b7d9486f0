/*
 * Flashes a sprite once. Start caches the renderer's colour and hides the object. Each DoLighting
 * call shows the object, fades its alpha up to 0.8 and back to 0 over 0.35 seconds each, and then
 * hides it again.
 */
using UnityEngine;
using DG.Tweening;

public class SquareLighting : MonoBehaviour
{

    Color originalColor;
    SpriteRenderer spriteRenderer;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        originalColor = spriteRenderer.color;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 進行閃爍
    /// </summary>
    public void DoLighting()
    {
        gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();

        seq.Append(spriteRenderer.DOFade(0.8f, 0.35f));

        seq.Append(spriteRenderer.DOFade(0, 0.35f));

        seq.AppendCallback(
             delegate ()
            {
                gameObject.SetActive(false);
            });

        seq.Play();

    }



}
