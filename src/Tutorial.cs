/*
 * Steps through tutorial sprites on image. Next and Back clamp the index to the ends of the array,
 * so pressing past either end shows that image again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	public Sprite[] sprites;
	public Image image;
	int i;

	public void Next ()
	{
		i++;
		// sprites must not be empty: with zero entries the upper bound becomes -1 and the index no
		// longer points at a sprite.
		i = Mathf.Clamp (i, 0, sprites.Length - 1);
		SetImage ();
	}	
	public void Back ()
	{
		i--;
		i = Mathf.Clamp (i, 0, sprites.Length - 1);
		SetImage ();
	}

	void SetImage ()
	{
		image.sprite = sprites [i];
		image.SetNativeSize ();
	}
}
