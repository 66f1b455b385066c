/*
 * An ordered clue whose key names an image, which GetSprite fetches through the shared clue sprite
 * cache on each call.
 */
using SimpleJSON;
using UnityEngine;

public class Clue
{
    public int Order { get; private set; }
    public string Key { get; private set; }

    public static Clue ParseClue(JSONNode node)
    {
        return new Clue
        {
            Order = node["order"].AsInt,
            Key = node["key"],
        };
    }

    public Sprite GetSprite()
    {
        return ClueCacheManager.Instance.GetSprite(Key);
    }
}
