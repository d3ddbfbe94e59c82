/*
 * On Start, gives the sprite renderer a random entry of sprites. The integer Random.Range excludes
 * its upper bound.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomSprite : MonoBehaviour
{
    public Sprite[] sprites;

    void Start()
    {
        int rand = Random.Range(0, sprites.Length);
        var sr = GetComponent<SpriteRenderer>();
        sr.sprite = sprites[rand];
    }
}
