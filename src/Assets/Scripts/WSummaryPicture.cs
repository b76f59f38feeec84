/*
 * Lays out a mosaic of cell images from the Reg grid, one per nonzero entry, and animates it with
 * iTween. Show fades it in through SetAlpha while scaling and moving it, and Hide shrinks and
 * moves it without touching alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class WSummaryPicture : MonoBehaviour
{
	private Image CellBase;
	private CanvasGroup PictureCG;
	private ScreenMosaics Parent;

	private void Start() 
	{
		CellBase = GetComponentInChildren<Image>();
		PictureCG = GetComponent<CanvasGroup>();
		Parent = gameObject.transform.parent.parent.GetComponent<ScreenMosaics>();

		// The picture starts invisible, and only Show's fade raises alpha.
		PictureCG.alpha = 0f;
		CellBase.gameObject.SetActive(false);

		for (int x = 0; x < Reg.Matrix_X; x++)
			for (int y = 0; y < Reg.Matrix_Y; y++)
			{
				if (Reg.Matrix[x, y] == 0)
				{
					continue;
				}
				else
				{
					Image cell;
					
					// The template itself serves as the (0,0) cell; if that entry is zero, it
					// stays inactive and every cell is a clone.
					if (x == 0 && y == 0)
						cell = CellBase;
					else
						cell = Instantiate(CellBase, gameObject.transform);
					
					cell.gameObject.SetActive(true);

					float xx = Reg.CellSize * x + Reg.CellsOffX;
					// Y is negated so rows run downward from CellsOffY.
					float yy = -(Reg.CellSize * y) + Reg.CellsOffY;
					cell.transform.position = new Vector2(xx, yy);

					// The matrix value indexes the sprite list, so zero marks an empty cell.
					cell.sprite = Parent.imagesCells[Reg.Matrix[x,y]];
				}
			}
	}

	public void Show()
	{
		// iTween calls SetAlpha by name each frame with a value from 0 to 1.
		iTween.ValueTo(gameObject, iTween.Hash
			(
				"from", 0,
				"to", 1,
				"time", 2f,
			       	"easetype", iTween.EaseType.easeInOutSine,
				"onupdate", "SetAlpha"
			));
		iTween.ScaleTo(gameObject, iTween.Hash
			(
				"x", 0.33f,
				"y", 0.33f,
				"time", 4f,
				"easetype", iTween.EaseType.easeInBack
			));
		iTween.MoveTo(gameObject, iTween.Hash
			(
				"x", 0f,
				"y", 2.75f,
				"time", 2.5f,
				"delay", 1.5f,
				"easetype", iTween.EaseType.easeInSine
			));
	}

	public void Hide()
	{
		iTween.ScaleTo(gameObject, iTween.Hash
			(
				"x", 0.2475f,
				"y", 0.2475f,
				"time", 0.25f,
				"easetype", iTween.EaseType.easeInOutSine
			));
		iTween.MoveTo(gameObject, iTween.Hash	
			(
				"x", 0f,
				"y", 2.4f,
				"time", 0.25f,
				"easetype", iTween.EaseType.easeInOutSine
			));
	}

	protected void SetAlpha(float _alpha)
	{
		PictureCG.alpha = _alpha;
	}
}
