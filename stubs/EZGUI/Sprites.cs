// Stand-in for the EZ GUI / SpriteManager kit's text and sprites (SpriteText, PackedSprite, Sprite,
// SpriteManager), written for this project from the game's calls. Nothing is drawn: they keep their text,
// colour, alignment, sizes, hidden flag and current animation.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Alignment_Type { Left, Center, Right }

	public float characterSize = 20f;	// the inspector's character height; a character is half as wide

	private string _text = "";
	private Color _color = Color.white;
	private Alignment_Type _alignment = Alignment_Type.Left;

	/// <summary>The text as set, with any inline colour tags (a Color written into the string).</summary>
	public string Text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color Color
	{
		get { return _color; }
		set { _color = value; }
	}

	public void SetColor(Color c) { _color = c; }

	public Alignment_Type alignment { get { return _alignment; } }

	public void SetAlignment(Alignment_Type a) { _alignment = a; }

	/// <summary>Width of the text without its colour tags, at characterSize.</summary>
	public float GetWidth(string text)
	{
		if (string.IsNullOrEmpty(text))
			return 0f;
		string plain = Regex.Replace(text, @"RGBA\([^)]*\)", "");
		int widest = 0;
		foreach (string line in plain.Split('\n'))
			if (line.Length > widest)
				widest = line.Length;
		return widest * characterSize * 0.5f;
	}
}

public class PackedSprite : MonoBehaviour
{
	public string[] States = new string[0];	// names of the sprite's animations (inspector)

	private bool _hidden;
	private int _anim = -1;

	public void Hide(bool hide) { _hidden = hide; }

	public bool IsHidden() { return _hidden; }

	/// <summary>Starts animation number index (there is no art, so it only becomes the current one).</summary>
	public void PlayAnim(int index)
	{
		if (index >= 0 && index < States.Length)
			_anim = index;
	}

	public int CurrentAnim { get { return _anim; } }
}

public class Sprite : MonoBehaviour
{
	public bool Managed;
	public SpriteManager manager;
	public float width;
	public float height;

	/// <summary>Sizes the sprite; the image (a pixel rectangle of the material's texture) has no art to show.</summary>
	public void Setup(float w, float h, Vector2 lowerLeftPixel, Vector2 pixelDimensions, Material material)
	{
		width = w;
		height = h;
	}
}

public class SpriteManager : MonoBehaviour
{
	private readonly List<Sprite> _sprites = new List<Sprite>();

	/// <summary>Takes the sprite into this manager's batch (once).</summary>
	public void AddSprite(Sprite sprite)
	{
		if (sprite == null)
			return;
		if (!_sprites.Contains(sprite))
			_sprites.Add(sprite);
		sprite.manager = this;
		sprite.Managed = true;
	}
}
