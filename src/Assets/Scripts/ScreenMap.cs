/*
 * Builds the level map screen and keeps it in step with the shared Reg state. Start places one
 * point per configured level, restores the scroll offset, animates the coin counter and hero, and
 * lights the book and shop markers. Hero movement is chained: UpdateHero tweens to the newest
 * point, the tween calls AnimPoint on arrival, and AnimPoint starts the idle AnimHero loop. Scroll
 * flips the sign of Reg.ScrollPosition, so repeated presses alternate between two halves of the
 * map.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScreenMap : ScreenBase {

	[SerializeField] private ButtonMapPoint OriginalPoint;
	[SerializeField] private SpriteButton ScrollButton;
	[SerializeField] private SpriteRenderer Hero;
	[SerializeField] private TextMesh Bank;

	private int LevelPrev;
	
	private bool Cheater;

	/// <summary>
	/// Sized to the level total, but only Config.Points.Length slots are filled in Start.
	/// </summary>
	private ButtonMapPoint[] Points = new ButtonMapPoint[Reg.LevelsTotal];

	private string story_text;

	protected override void Start () {
		
		Reg.PreCaching ("ScreenMap");
		
		Reg.IsFree = false;
		
		// back image + initial scroll position
		BackImage.sprite = Reg.CachedBackMap;
		// Half of the spare height beyond 7.68 units, so the map can slide by this amount either
		// way from centre.
		Reg.ScrollPosition = (BackImage.bounds.size.y - 7.68f)/2;
		transform.position = new Vector2(0,-Reg.ScrollPosition);
		
		// map points
		for (int i = 0; i < Config.Points.Length; i++) {
			
			ImportedObject obj = Config.Points[i];
			
			// The scene's own point serves as level 1, and the rest are clones parented to the map
			// so they move with it when it scrolls.
			Points[i] = (i==0) ? OriginalPoint : Instantiate(OriginalPoint, transform);
			Points[i].SetStars(Reg.LevelStars[i]);
			// The config coordinate is shifted by half the point's size times 100, so the config
			// value is not the point's centre.
			Points[i].transform.position = Reg.UnityPos(obj.x + Points[i].Width*50f, obj.y + Points[i].Height*50f);
			Points[i].Num = i+1;
		}
		
		// The points were placed while the map sat at the negative offset and now move with it to
		// the positive one.
		transform.position = new Vector2(0,Reg.ScrollPosition);
		// ScrollEx(true) negates the offset and jumps without a tween. This shows the other half
		// at once when past level 60 or when coming back from the book with the view last scrolled
		// up.
		if (Reg.LevelMax > 60 || (Reg.ScenePrev == "ScreenBook" && Reg.ScrollUp)) {
			ScrollEx(true);
		}
		
		// update
		UpdateBank();
		UpdateHero();

		// first start
		base.Start();

		story_text = Reg.IsStoryNext();
		Invoke("ShowStory", 0.5f);

		Config.ReadUpgradesConfig();

		GameObject attnBook = GameObject.Find("attn_book");
		GameObject attnShop = GameObject.Find("attn_shop");

		bool hasShopCoinsChange = false;

		for (int i = 0; i < Config.Upgrades.Length; i++) {
			// For the four buffs this is the next level's price index, held at 2 once maxed.
			// Example: UpBuffs[i]=1 gives k=2. Every decoration uses index 1.
			int k = i < 4 ? (Reg.UpBuffs[i] < 2 ? Reg.UpBuffs[i] + 1 : Reg.UpBuffs[i]) : 1;

			int price = Config.Upgrades [i].price [k];
			if (price != 0 && price <= Reg.Coins.x) {
				// The marker is only lit for items not yet fully bought, so an affordable but
				// maxed buff does not count.
				if (i < 4 ? (Reg.UpBuffs [i] < 2) : (Reg.UpDecors [i - 4] == 0)) {
					hasShopCoinsChange = true;
				}
			}
		}

		attnBook.SetActive (story_text != null);

		attnShop.SetActive (hasShopCoinsChange);
	}

	void ShowStory() {
		if (story_text != null) {
			Instantiate(Resources.Load<WStory>("WindowStory")).SetText(story_text);
		}
	}
	
	/// Class functions
	///////////////////////////////////

	protected override void Close () {
		
		Reg.SaveGame();
		
		OpenScene("ScreenMain", true);
	}

	// move hero on the map
	///////////////////////////////////
	
	private void UpdateHero() {
		
		// The hero starts from the level being loaded when that is past the current one.
		Hero.transform.position = (Reg.LevelToLoad > Reg.LevelCurrent) ? Points[Reg.LevelToLoad-1].transform.position : Points[Reg.LevelCurrent-1].transform.position;
		
		Vector3 target = (Reg.LevelMax <= Reg.LevelsTotal) ? Points[Reg.LevelMax-1].transform.position : Hero.transform.position;
		
		if (Hero.transform.position != target) {
			
			// Set before the tween, so the next visit starts from the new point and does not
			// replay the move.
			Reg.LevelCurrent = Reg.LevelMax;
			
			iTween.MoveTo(Hero.gameObject, iTween.Hash(
				"position", target,
				"time", 0.75f,
				"delay", 0.5f,
				"easetype", iTween.EaseType.easeInOutSine,
				"oncomplete", "AnimPoint",
				"oncompletetarget", gameObject));
			
			// With a 0.5s delay and a 0.75s move, the burst at 0.25s appears at the start point
			// and the one at 1.5s at the arrival point.
			StartCoroutine(Fire(0.25f));
			StartCoroutine(Fire(1.5f));
			
		} else {
			
			if (Reg.LevelMax <= Reg.LevelsTotal) Points[Reg.LevelMax-1].SetStars(4);
			AnimHero();
		}
	}
	
	// animation when hero arrive to new point
	private void AnimPoint() {
		
		Points[Reg.LevelMax-1].SetStars(4);
		
		iTween.ScaleTo(Points[Reg.LevelMax-1].gameObject, iTween.Hash(
			"x", 1.5f,
			"y", 1.5f,
			"time", 0.4f,
			"delay", 0.1f,
			"easetype", iTween.EaseType.easeOutSine));
		// Runs alongside the grow tween and takes the point back to normal size.
		iTween.ScaleTo(Points[Reg.LevelMax-1].gameObject, iTween.Hash(
			"x", 1f,
			"y", 1f,
			"time", 0.4f,
			"delay", 0.3f));
		
		AnimHero();
	}
	
	// play anim hero
	private void AnimHero() {
		
		// Clears any running move so the pulse does not stack on it.
		iTween.Stop(Hero.gameObject);
		
		iTween.ScaleTo(Hero.gameObject, iTween.Hash(
			"y", 0.97f,
			"time", 1f,
			"easetype", iTween.EaseType.easeInOutSine,
			"looptype", iTween.LoopType.pingPong));
	}
	
	// fire particles
	IEnumerator Fire(float _delay) {
		
		yield return new WaitForSeconds(_delay);
		
		ParticleSystem ps = Instantiate(Resources.Load<ParticleSystem>("ParticlesRing"), Hero.transform.position, new Quaternion(), transform);
		ps.GetComponent<Renderer>().sortingOrder = Hero.sortingOrder-1;
		// The particles are kept for ten times their duration and then removed.
		Destroy(ps.gameObject, ps.main.duration*10 );
	}

	// counter
	///////////////////////////////////
	
	// update
	private void UpdateBank() {
		
		// Coins.y holds the last shown value and Coins.x the real one. The counter sweeps from y
		// to x over one second through SetBank, and y is then synced so the next call does not
		// animate the same change again.
		if (Reg.Coins.y != Reg.Coins.x) Reg.PlaySound("snd_coins");
		
		iTween.ValueTo(gameObject, iTween.Hash("from", Reg.Coins.y, "to", Reg.Coins.x, "time", 1d, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "SetBank"));
		
		Reg.Coins.y = Reg.Coins.x;
	}
	
	// blend function
	private void SetBank(float _value) {
		Bank.text = Mathf.RoundToInt(_value).ToString();
	}

	// Screen open functions
	///////////////////////////////////

	public void OpenShop() {
		OpenScene("ScreenShop", false);
	}
	
	public void OpenBook() {
		OpenScene("ScreenBook", false);
	}
	
	public void OpenLevel() {
		OpenScene("ScreenMosaics", false);
	}

	public void OpenLevelNum(System.Object _num = null) {

		// A null argument skips these checks and reopens Reg.LevelToLoad as it is. Only levels up
		// to LevelMax are opened unless the cheat keys are held. A non-numeric value makes
		// int.Parse throw.
		if (_num != null && int.Parse(_num.ToString()) > Reg.LevelMax && !Cheater) {

			Instantiate(Resources.Load<WInfo>("WindowInfo")).Text = Loc.GetString("LEVEL_NOT_AVAILABLE");
			return;
		}

		if (_num != null) {

			// -1 means "latest level", clamped to the level total.
			if (int.Parse (_num.ToString ()) == -1) {

				Reg.LevelToLoad = Reg.LevelMax <= Reg.LevelsTotal ? Reg.LevelMax : Reg.LevelsTotal;

			} else {

				Reg.LevelToLoad = int.Parse(_num.ToString ());
			}
		}

		// Only raises LevelMax. Example: LevelMax 12 and level 5 leaves 12, while a cheat-opened
		// 20 makes it 20.
		Reg.LevelMax = (Reg.LevelToLoad > Reg.LevelMax) ? Reg.LevelToLoad : Reg.LevelMax;
		OpenLevel();
	}


	// control scroll
	///////////////////////////////////

	public void Scroll() {
		ScrollEx(false);
	}
	
	public void ScrollEx(bool _instant) {
		
		Reg.ScrollPosition = -Reg.ScrollPosition;
		
		iTween.Stop(gameObject);
		
		if (_instant) {
			transform.position = new Vector2(transform.position.x, Reg.ScrollPosition);
		} else {
			iTween.MoveTo(gameObject, iTween.Hash(
				"y", Reg.ScrollPosition,
				"time", Reg.ScrollDuration,
				"easetype", iTween.EaseType.easeInOutSine));
		}
		
		// The button's NumPack tracks the direction, and ScrollUp is saved so Start can restore
		// the view later.
		ScrollButton.NumPack = ScrollButton.NumPack == 0 ? 1 : 0;
		Reg.ScrollUp = ScrollButton.NumPack == 1;
	}


	/// Cheating!!!
	///////////////////////////////////
	
	void Update () {

		// The flag is only updated for this player name, and is true only in frames where Shift
		// and Ctrl are both held.
		if (Reg.PlayerName == "Cheater") {

			if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))) {

				Cheater = true;

			} else {

				Cheater = false;
			}
		}
	}
}
