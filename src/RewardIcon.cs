/*
 * Shows one entry of sprites on icon; SetIconSprite indexes the array directly, so i must be in
 * range.
 */
using UnityEngine;
using UnityEngine.UI;
public class RewardIcon : MonoBehaviour
{
	public Sprite[] sprites;
	public Image icon;
	// Use this for initialization
	void Start ()
	{
	}
	
	public void SetIconSprite (int i)
	{
		icon.sprite = sprites[i];
	}
}
