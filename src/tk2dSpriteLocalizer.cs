/*
 * On a language change, this strips any English suffix from the sprite's name and re-adds it for
 * English. It then switches sprites if the id differs.
 */
using UnityEngine;

public class tk2dSpriteLocalizer : tk2dLocalizer
{
	private const string English = "_English";
	
	protected override void Localize(bool isEnglish)
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite == null)
			return;
		
		string textureName = sprite.GetTextureName();
		// For example, "title_English" becomes "title", and becomes "title_English" again only
		// when isEnglish is true.
		if (textureName.Contains(English))
		{
			textureName = textureName.Replace(English, string.Empty);
		}
		
		if (isEnglish)
		{
			textureName += English;
		}

		int spriteId = sprite.GetSpriteIdByName(textureName);
		if (sprite.spriteId != spriteId)
		{
			sprite.SetSprite(spriteId);
		}
	}
}
