using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class ImageUtil 
{
    /// <summary>
    /// Swaps the image's sprite once the download completes, pivoted at the centre.
    /// </summary>
    public static void SetImageSpriteFromeUrl(string url, Image img)
    {
        HTTPRequest request = new HTTPRequest(new System.Uri(url), (req, resp) => {
            // A failed or timed-out download has no response and leaves the image as it is.
            if (resp == null) return;
            Texture2D texture = resp.DataAsTexture2D;
            img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        });

        request.Send();
    }
}
