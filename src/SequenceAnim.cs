/*
 * Flip-book animation for a UI Image: Start caches the Image and the sprite count, and Update
 * shows the next sprite each time a 0.03 s countdown drops below zero, wrapping back to the first.
 * An empty array keeps it idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SequenceAnim : MonoBehaviour
{
    public Sprite[] sprites;

    private int index = 0;
    private int length;
    private Image image; 
    void Start()
    {
        image = this.GetComponent<Image>();
        length = sprites.Length;
    }

    private float duration = 0.03f;
    void Update()
    {
        if(length>0 )
        {
            if (duration < 0f)
            {
                image.sprite = sprites[index];
                index++;
                if (index == length)
                {
                    index = 0;
                }

                duration = 0.03f;
            }
            duration -= Time.deltaTime;
        }
      
       
    }
}
