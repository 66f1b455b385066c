using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClueCacheManager : Singleton<ClueCacheManager>
{
    /// <summary>
    /// Uses FIFO eviction: a cache hit does not refresh an entry, so the oldest load is dropped
    /// first.
    /// </summary>
    private const int MaxCacheCount = 10;

    private Queue<ClueCache> caches;

    public Sprite GetSprite(string key)
    {
        if (caches == null)
        {
            caches = new Queue<ClueCache>();
        }

        if (caches.Any(x => x.Key == key))
        {
            var cache = caches.First(x => x.Key == key);
            return cache.Sprite;
        }

        string path = string.Format("Clues/{0}", key);
        // Clue images are stored as raw PNG or JPG bytes in a TextAsset. A missing key makes
        // textAsset null and throws on .bytes.
        var textAsset = Resources.Load<TextAsset>(path);
        // LoadImage resizes this 1×1 placeholder to the decoded image size.
        var texture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        texture2D.LoadImage(textAsset.bytes);
        var sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.one * 0.5f);

        caches.Enqueue(new ClueCache {Key = key, Sprite = sprite});
        if (caches.Count > MaxCacheCount)
        {
            // An evicted sprite and its texture are only dropped from the queue and are not
            // destroyed here.
            caches.Dequeue();
        }

        return sprite;
    }
}

public class ClueCache
{
    public string Key;
    public Sprite Sprite;
}
