/*
 * Loads animationSize frames from Resources at
 * Images/Characters/<characterName>-<animationName>_<index>, starting at index 0; any frame not
 * found is left as a null entry.
 */
using UnityEngine;

public class BaseAnimation : MonoBehaviour
{
    public string animationName;
    [HideInInspector]
    public Sprite[] sprites;
    public float timeBetweenFrames = 0.1f;
    public int animationSize = 10;

    public void LoadFrames(string characterName)
    {
        sprites = new Sprite[animationSize];

        for (int i = 0; i < sprites.Length; i++)
        {
            string loadPath = "Images/Characters/" + characterName + "-" + animationName + "_" + i;

            sprites[i] = Resources.Load<Sprite>(loadPath);
        }
    }
}
