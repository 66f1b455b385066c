/*
 * Decodes the assigned image bytes into a texture at Awake and shows it, pivoted at its centre, on
 * this object's SpriteRenderer.
 */
using UnityEngine;

public class SpriteBytesLoader : MonoBehaviour {

	/// <summary>
	/// 精灵二进制资源
	/// </summary>
	public TextAsset SpriteBytes;

	void Awake () {
	
		if(!SpriteBytes) return;
		Texture2D texture = new Texture2D(1,1);
		texture.LoadImage(SpriteBytes.bytes);

		SpriteRenderer mSpRender = GetComponent<SpriteRenderer>();
		mSpRender.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));

	}
	
}
