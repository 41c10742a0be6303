/*
 * Swaps this button's Image sprite between highlighted and normal versions, tracking which is
 * shown.
 */
using NGettext;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StickyNotesAnswerButton : MonoBehaviour
{

	public Sprite highlightedSprite;
	public Sprite normalSprite;
	private bool highlighted;
	private Image image;

	public void Start()
	{
		// SetHighlighted and SetNormal use this reference, so they need Start to have run first.
		image = GetComponent<Image>();
	}

	public void SetHighlighted()
	{
		image.sprite = highlightedSprite;
		highlighted = true;
	}

	public void SetNormal()
	{
		image.sprite = normalSprite;
		highlighted = false;
	}
}
