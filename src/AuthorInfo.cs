/*
 * Holds one level's image credit read from JSON and picks a Creative Commons page from its source
 * URL.
 */
using SimpleJSON;

public class AuthorInfo
{
    public int LevelId { get; private set; }
    public string Author { get; private set; }
    public string Url { get; private set; }

    /// <summary>
    /// Null without a URL; URLs on one fixed image site get that site's page, and all others get
    /// one fixed license page.
    /// </summary>
    public string CCUrl
    {
        get
        {
            if (string.IsNullOrEmpty(Url))
            {
                return null;
            }

            if (Url.StartsWith("https://www.pexels.com"))
            {
                return "https://www.pexels.com/creative-commons-images/";
            }

            return "https://creativecommons.org/licenses/by/2.0/";
        }
    }

    public static AuthorInfo Parse(JSONNode node)
    {
        return new AuthorInfo
        {
            LevelId = node["level"].AsInt,
            Author = node["author"],
            Url = node["url"],
        };
    }
}
