/*
 * Loads sprites from Resources by name and puts them on UI Images; a missing sprite only logs a
 * warning and yields null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Finds sprites by their asset name.
    /// </summary>
    public class SpriteLoader : TSingleton<SpriteLoader>
    {
        public Sprite GetSpriteByName(string spriteName)
        {
            Sprite sprite = Resources.Load<Sprite>(spriteName);
            if (sprite == null)
            {
                Log.w("Sprite not found: " + spriteName);
            }
            return sprite;
        }

        public void ResetImageSprite(string spriteName, Image image)
        {
            // A missing sprite clears the Image's sprite to null rather than keeping the old one.
            image.sprite = GetSpriteByName(spriteName);
        }
    }
}
