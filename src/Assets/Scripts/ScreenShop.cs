/*
 * Runs the shop screen, where coins buy four leveled buffs and decorations grouped in fours, and
 * earned trophies are shown. Start reads the configs, builds every decoration sprite, hides the
 * ones not yet bought, and then calls UpdateAll. UpdateAll redraws the coin counter, buff buttons,
 * current decoration group and trophies from Reg. The upgrade price table lists the four buffs
 * first and the decorations after them, which is why decoration indexes are offset by NumBuffs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScreenShop : ScreenBase {
	
	[SerializeField] private SpriteRenderer OriginalDecor;
	[SerializeField] private SpriteButtonUpgrade[] BonusBuffs;
	[SerializeField] private SpriteButtonUpgrade[] DecorBuffs;
	[SerializeField] private TextMesh Bank;
	
	/// Local
	private SpriteRenderer[][] Decorations;
	/// <summary>
	/// Ids follow child order, so the trophy index doubles as its slot in Reg.UpTrophies.
	/// </summary>
	private Trophy[] Trophies;
	
	private Dictionary<string, Sprite> dictSprites = new Dictionary<string, Sprite>();
	
	private const int NumInQuad = 4;
	private const int NumBuffs = 4;
	private const int NumSprites = 3;
	private const int NumBuffUpgrades = 2;
	
	
	/// Class functions
	///////////////////////////////////
	
	protected override void Start () {

		Reg.PreCaching ("Shop");
		
		Config.ReadDecorConfig();
		Config.ReadUpgradesConfig();
		
		// trophies
		Trophies = GetComponentsInChildren<Trophy>();
		for (int i = 0; i < Trophies.Length; i++) {
			Trophies[i].SetId(i);
		}
		
		// collect sprites
		foreach (Sprite sp in Reg.DecorSpritesCached) {
			// Dictionary.Add throws if two cached sprites share a name.
			dictSprites.Add(sp.name, sp);
		}
		
		// import decorations
		Decorations = new SpriteRenderer[Config.Decorations.Length][];
		
		for (int i = 0; i < Config.Decorations.Length; i++ ) {
			
			// One row per decoration, and each row holds every sprite that the decoration shows.
			Decorations[i] = new SpriteRenderer[Config.Decorations[i].Length];
			
			for (int j = 0; j < Config.Decorations[i].Length; j++ ) {
				
				ImportedObject obj = Config.Decorations[i][j];
				
				// The scene's own renderer is reused for the first sprite, and the rest are clones
				// parented to the shop.
				SpriteRenderer decor = (i==0 && j==0) ? OriginalDecor : Instantiate(OriginalDecor, transform);
				
				// Throws KeyNotFoundException if a config name has no cached sprite.
				decor.sprite = dictSprites[obj.name];
				
				// The config point is moved by half the sprite's size in pixels before conversion,
				// so the config gives a corner rather than the centre.
				decor.transform.position = Reg.UnityPos(obj.x + decor.bounds.size.x*decor.sprite.pixelsPerUnit*0.5f, obj.y + decor.bounds.size.y*decor.sprite.pixelsPerUnit*0.5f);
				// Later decorations draw above earlier ones.
				decor.sortingOrder = OriginalDecor.sortingOrder + i;
				decor.name = obj.name;
				decor.gameObject.SetActive(Reg.UpDecors[i] == 1);
				
				Decorations[i][j] = decor;
			}
		}
		
		UpdateAll();
		
		// first start
		base.Start();
	}
	
	protected override void Close() {
		
		OpenScene("ScreenMap", true);
	}
	
	
	/// Upgrades
	///////////////////////////////////
	
	// buffs
	public void UpgradeBonus(string _num_bonus) {
		
		int num = int.Parse(_num_bonus);
		
		// The price of the next level, or -1 once the buff reaches NumBuffUpgrades (2).
		int price = (Reg.UpBuffs[num]<NumBuffUpgrades) ? Config.Upgrades[num].price[Reg.UpBuffs[num]+1] : -1;
		
		WUpgradePopup window = Instantiate(Reg.WindowUpgradeCached, this.transform);
		window.Setup( gameObject, true, num, price );
	}
	
	// decorations
	public void UpgradeDecor(string _num_decor) {
		
		int num = int.Parse(_num_decor);
		
		WUpgradePopup window = Instantiate(Reg.WindowUpgradeCached, this.transform);
		// Decorations have a single purchase, so their price is always index 1.
		window.Setup( gameObject, false, num, Config.Upgrades[num+NumBuffs].price[1] );
	}


	/// UI
	///////////////////////////////////

	// update bank
	private void UpdateBank() {
		
		if (Reg.Coins.y != Reg.Coins.x) Reg.PlaySound("snd_coins");
		
		iTween.ValueTo(gameObject, iTween.Hash("from", Reg.Coins.y, "to", Reg.Coins.x, "time", 1d, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetBank"));
		
		Reg.Coins.y = Reg.Coins.x;
	}
	
	// blend function
	private void SetBank(float _value) {
		Bank.text = Mathf.RoundToInt(_value).ToString();
	}
	

	/// Shop
	///////////////////////////////////


	private void SetQuad(int _num_quad) {
		
		// buffs indicators
		for (int b = 0; b < NumInQuad; b++) {
			
			// sprite[]
			for (int s = 0; s < NumSprites; s++) {
				// CachedUpgrades is flat with three sprites per button and twelve per group.
				// Example: group 2, button 1, sprite 0 gives 24+3+0=27.
				DecorBuffs[b].sprites[s] = Reg.CachedUpgrades[_num_quad*NumInQuad*NumSprites + b*NumSprites + s];
			}
			
			DecorBuffs[b].NumPack = 0;
			DecorBuffs[b].parent = gameObject;
			DecorBuffs[b].onUp = "UpgradeDecor";
			// This is the global decoration index. Example: group 2, button 1 gives "9".
			DecorBuffs[b].onUpParameter = (_num_quad*NumInQuad + b).ToString();
		}
		
	}
	
	private void UpdateQuad(int _num_quad) {
		
		// buffs invocators
		for (int b = 0; b < NumInQuad; b++) {
			
			int price = Config.Upgrades[_num_quad*NumInQuad + b + NumBuffs].price[1];
			
			// Tick means owned, Plus means affordable from Reg.Bank, and Hidden means neither.
			if (Reg.UpDecors[_num_quad*NumInQuad + b] == 1) DecorBuffs[b].SetIcon(ExtraIcon.Type.Tick);
			else {
				if (price <= Reg.Bank) DecorBuffs[b].SetIcon(ExtraIcon.Type.Plus);
				else DecorBuffs[b].SetIcon(ExtraIcon.Type.Hidden);
			}
		}
	}



	private void SetBuffs() {
		
		// buffs indicators
		for (int b = 0; b < NumBuffs; b++) {
			
			// sprite[]
			for (int s = 0; s < BonusBuffs[b].sprites.Length; s++) {
				BonusBuffs[b].sprites[s] = Reg.CachedBonuses[b*BonusBuffs[b].sprites.Length + s];
			}
			
			// Shows the buff's current level.
			BonusBuffs[b].NumPack = Reg.UpBuffs[b];
			BonusBuffs[b].parent = gameObject;
			BonusBuffs[b].onUp = "UpgradeBonus";
			BonusBuffs[b].onUpParameter = b.ToString();
		}

	}

	private void UpdateBuffs() {
		
		// buffs invocators
		for (int b = 0; b < NumBuffs; b++) {
			
			int price = (Reg.UpBuffs[b]<NumBuffUpgrades) ? Config.Upgrades[b].price[Reg.UpBuffs[b]+1] : -1;
			
			// Checked first, so the -1 price of a maxed buff is never compared with the bank.
			if (Reg.UpBuffs[b] >= NumBuffUpgrades) BonusBuffs[b].SetIcon(ExtraIcon.Type.Tick);
			else {
				if (price <= Reg.Bank) BonusBuffs[b].SetIcon(ExtraIcon.Type.Plus);
				else BonusBuffs[b].SetIcon(ExtraIcon.Type.Hidden);
			}
		}
	}

	// price of exc buff will be calculated as Reg.UpBuffs[_num_buff]+1
	void BuyBonus(int _num_buff) {
		
		// Incrementing first makes the charge the next level's price. Example: level 0 becomes 1
		// and price[1] is paid, the same figure UpgradeBonus showed.
		Reg.UpBuffs[_num_buff]++;
		int price = Config.Upgrades[_num_buff].price[ Reg.UpBuffs[_num_buff] ];
		Reg.Bank -= price;
		
		ParticlesFire(BonusBuffs[_num_buff].GetComponent<Renderer>());
		
		UpdateAll();
	}

	void BuyDecor(int _num_decor) {
		
		// pay for decoration
		int price = Config.Upgrades[_num_decor+NumBuffs].price[1];
		Reg.Bank -= price;
		
		// write val
		Reg.UpDecors[_num_decor] = 1;
		
		// activate sprites
		foreach (SpriteRenderer target in Decorations[_num_decor]) {
			// Starts transparent at half size, then fades in over 0.5s and springs to full size
			// over 1.2s.
			target.material.color = new Color(1,1,1,0);
			target.transform.localScale = new Vector2(0.5f,0.5f);
			target.gameObject.SetActive(true);
			iTween.ColorTo(target.gameObject, iTween.Hash( "a",1f , "time",0.5f, "easetype",iTween.EaseType.easeInOutSine ));
			iTween.ScaleTo(target.gameObject, iTween.Hash( "scale", new Vector3(1,1,0), "time",1.2f, "easetype",iTween.EaseType.easeOutElastic ));
			
			ParticlesFire(target);
		}
		
		UpdateAll();
	}
	
	// particles function
	void ParticlesFire(Renderer _obj) {
		
		ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), _obj.transform.position, new Quaternion(), transform);
		// Fixed order 51, independent of what is underneath.
		ps.GetComponent<Renderer>().sortingOrder = 51;
		Destroy (ps.gameObject, ps.main.duration*10);
	}
	
	
	private int UpdatingQuad {
		get {
			
			for (int i = 0; i < Reg.UpDecors.Length; i++) {
				// The group holding the first unbought decoration. Example: with entries 0 to 5
				// owned and 6 not, the result is 6/4 = 1.
				if(Reg.UpDecors[i] == 0) return i/NumInQuad;
			}
			
			// return the last quad if all decorations are installed
			return (Reg.UpDecors.Length - 1 )/NumInQuad;
		}
	}
	
	/// <summary>
	/// The Set methods rebind sprites and callbacks and the Update methods pick the icons. Both are
	/// rerun because the current group can change after a purchase.
	/// </summary>
	void UpdateAll() {
		
		UpdateBank();
		
		// bottom
		SetBuffs();
		UpdateBuffs();
		
		// upper
		SetQuad(UpdatingQuad);
		UpdateQuad(UpdatingQuad);
		
		// Trophies
		SetTrophies();
		UpdateTrophies();
	}

	// trophies
	void UpdateTrophies() {
		
		// The trophy list is re-read from the children before indexing.
		Trophies = GetComponentsInChildren<Trophy>();
		
		// closed trophies try to take
		int comp_all_hints_taken = 0, comp_all_mists_taken = 0;
		
		// Counts the entries equal to zero in each per-level array.
		foreach (int val in Reg.LevelHints) { if (val == 0) comp_all_hints_taken++; }
		foreach (int val in Reg.LevelMists) { if (val == 0) comp_all_mists_taken++; }
		
		// Each check can fire at most once per trophy, because TakeTrophy sets its flag. Trophies
		// 3, 6 and 8 get no progress text below.
		TakeTrophy(0, GetStarsCollected() >= 250);
		TakeTrophy(1, comp_all_mists_taken >= 10);
		TakeTrophy(2, comp_all_hints_taken >= 25);
		TakeTrophy(3, GetUpDecorsCount() >= 20);
		TakeTrophy(4, comp_all_hints_taken >= 50);
		TakeTrophy(5, comp_all_mists_taken >= 50);
		TakeTrophy(6, GetUpBuffsCount() >= 8);
		TakeTrophy(7, comp_all_mists_taken >= 20);
		TakeTrophy(8, Reg.Coins.x >= 10000);
		TakeTrophy(9, comp_all_hints_taken >= 5);
		
		// update 
		Trophies[0].SetCount(GetStarsCollected() + "/" + (250));
		Trophies[1].SetCount(comp_all_mists_taken + "/" + 10);
		Trophies[2].SetCount(comp_all_hints_taken + "/" + 25);
		Trophies[4].SetCount(comp_all_hints_taken + "/" + 50);
		Trophies[5].SetCount(comp_all_mists_taken + "/" + 50);
		Trophies[7].SetCount(comp_all_mists_taken + "/" + 20);
		Trophies[9].SetCount(comp_all_hints_taken + "/" + 5);
	}
	
	// gather trophy, save to Reg, open window
	void TakeTrophy(int _id, bool _condition) {
		
		if (_condition && Reg.UpTrophies[_id] == 0) {
			
			Reg.UpTrophies[_id] = 1;
			// Open(true) is used for a newly earned trophy, unlike SetTrophies, which uses
			// Open(false) for trophies earned before.
			Trophies[_id].Open(true);
		}
	}
	
	// close taken trophies
	void SetTrophies() {
		
		// Runs before UpdateTrophies in UpdateAll.
		for (int i = 0; i < Trophies.Length; i++) {
			if (Reg.UpTrophies[i] == 1) Trophies[i].Open(false);
		}
	}
	
	/// stars
	public static int GetStarsCollected() {
		int sum = 0;
		foreach (int val in Reg.LevelStars) {
			sum +=val;
		}
		return sum;
	}
	
	/// decors installed
	public static int GetUpDecorsCount() {

		int sum = 0;
		foreach (int val in Reg.UpDecors) {
			sum += val;
		}
		return sum;
	}
	
	/// buffs acquired
	public static int GetUpBuffsCount() {
		
		int sum = 0;
		foreach (int val in Reg.UpBuffs) {
			sum += val;
		}
		return sum;
	}


	public void Update() {
		
		if (Reg.PlayerName == "Cheater") {
			
			if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {
				if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
					
					// The cap only applies at 99000 or more. Example: 98500 becomes 99500, and the
					// next press gives 99000.
					Reg.Coins.x = Reg.Coins.x < 99000 ? Reg.Coins.x + 1000 : 99000;
					UpdateAll();
				}
				else if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
					
					// 1000 or less drops to 0. Example: 1500 becomes 500.
					Reg.Coins.x = Reg.Coins.x > 1000 ? Reg.Coins.x - 1000 : 0;
					UpdateAll();
				}
			}
		}
	}
}
