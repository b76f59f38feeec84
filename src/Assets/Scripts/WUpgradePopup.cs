/*
 * Shows an upgrade offer for one buff or decor item. The caller fills it through Setup, and Start
 * runs Init and then Open, which plays the elastic scale-in and fade-in. Upgrade or Close plays
 * the shrink-and-fade-out and names a method for iTween to call on this object when the fade ends.
 * BuyBonus and BuyDecor pass numItem to the parent with SendMessage and then destroy the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WUpgradePopup : MonoBehaviour
{
	public Image[] Images;
	public Text TextComment;
	public Button ButtonUpgrade;
	private Button[] buttons;
	private CanvasGroup cg;
	private Component window;
	private Sprite NormSprite;
	private GameObject parent;

	private bool isBuff;
	private int numItem;
	private int price;

	private void Start()
	{
		Init();
		Open();
	}

	public void Open()
	{
		cg.alpha = 0f;
		iTween.ScaleTo(window.gameObject, iTween.Hash
			(
				"x", 1f,
				"y", 1f,
				"time", 1.2f,
		                "easetype", iTween.EaseType.easeOutElastic
			));
		iTween.ValueTo(gameObject, iTween.Hash
			(
				"from", 0,
				"to", 1, 
				"time", 0.5f, 
		                "easetype", iTween.EaseType.easeInOutSine,
				"onupdate", "SetAlpha"
			));
	}

	public void Close()
	{
		CloseParam("Destroy", 0.25f, 0.2f);
	}

	public bool Enabled
	{
		set
		{
			// Caches the button's original sprite on first use, so that enabling the button again
			// restores it after the disabled sprite was shown.
			if (NormSprite == null) NormSprite = ButtonUpgrade.GetComponent<Image>().sprite;

			ButtonUpgrade.enabled = value;
			if (value)
			{
				ButtonUpgrade.GetComponent<Image>().sprite = NormSprite;
				TextComment.gameObject.SetActive(false);
			}
			else
			{
				ButtonUpgrade.GetComponent<Image>().sprite = ButtonUpgrade.spriteState.disabledSprite;
				TextComment.text = Loc.GetString("GIVE_ME_A_MONEY");
			}
		}
	}

	public void Setup(GameObject _parent, bool _is_buff, int _num_item, int _price)
	{
		parent = _parent;
		isBuff = _is_buff;
		numItem = _num_item;
		price = _price;

		// The button is clickable only when the bank covers the price.
		Enabled = Reg.Bank >= _price;
		ButtonUpgrade.GetComponentInChildren<Text>().text = price.ToString();

		if (isBuff)
		{
			// Each item takes nine slots and each level three, so item 1 at level 2 reads index 9
			// + 6 = 15.
			Images[0].sprite = Reg.CachedBonuses[numItem * 9 + Reg.UpBuffs[numItem] * 3];
			// Next-level preview, for example index 18, or null when that index runs past the
			// array.
			Images[1].sprite = (numItem * 9 + (Reg.UpBuffs[numItem] + 1) * 3) < Reg.CachedBonuses.Length ? 
				Reg.CachedBonuses[numItem * 9 + (Reg.UpBuffs[numItem] + 1) * 3] : null;
		}
		else
		{
			Images[0].sprite = Reg.CachedUpgrades[numItem * 3];
		}

		// A buff price of -1, or a decor flag of 1, shows the item as already owned and hides the
		// upgrade controls.
		if (isBuff ? price == -1 : Reg.UpDecors[numItem] == 1)
		{
			Enabled = false;
			TextComment.color = Color.green;
			TextComment.text = Loc.GetString("ITEM_IS");
			TextComment.gameObject.SetActive(true);
			TextComment.transform.position -= new Vector3(0f, 0.33f, 0f);
			Images[0].transform.position = new Vector2(0f, Images[0].transform.position.y);
			Images[1].gameObject.SetActive(false);
			ButtonUpgrade.gameObject.SetActive(false);
		}
	}

	public void Upgrade()
	{
		if (isBuff) CloseParam("BuyBonus", 0.25f, 0.2f);
		else CloseParam("BuyDecor", 0.25f, 0.2f);
	}

	private void CloseParam(string _onClose, float _time_scale = 0.25f, float _time_blend = 0.2f)
	{
		Reg.PlaySound("snd_click");
		iTween.ScaleTo(window.gameObject, iTween.Hash
			(
				"x", 0.75f, 
				"y", 0.75f, 
				"time", _time_scale, 
                            	"easetype", iTween.EaseType.easeInOutSine
			));
		// iTween calls SetAlpha and the oncomplete method by name on this GameObject, so these
		// names must match existing methods.
		iTween.ValueTo(gameObject, iTween.Hash
			(
				"from", 1,
				"to", 0,
				"time" ,_time_blend,
		                "easetype", iTween.EaseType.easeInOutSine,
				"onupdate", "SetAlpha",
				"oncomplete", _onClose
			));
	}

	private void Init()
	{
		cg = GetComponent<CanvasGroup>();
		cg.alpha = 0f;
		// Takes the second Canvas found, because GetComponentsInChildren also returns this
		// object's own component. Its 0.75 start scale is what Open grows to 1 and closing returns
		// to.
		window = cg.GetComponentsInChildren<Canvas>()[1];
		window.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
	}

	private void BuyBonus()
	{
		parent.SendMessage("BuyBonus", numItem);
		Destroy();
	}

	private void BuyDecor()
	{
		parent.SendMessage("BuyDecor", numItem);
		Destroy();
	}

	private void Destroy()
	{
		Destroy(gameObject);
	}

	private void SetActive(bool _active)
	{
		gameObject.SetActive(_active);
	}

	private void SetAlpha(float _alpha)
	{
		cg.alpha = _alpha;
	}
}
