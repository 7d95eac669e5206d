/*
 * Runs a tappable level marker on the legend map. Start reads the level id from the first digits
 * in the object name, then Init caches child parts, replaces levelConfig and reapplies the stored
 * lock and star state. setLocked does nothing until Init has found the animator. setStarsCount
 * called before Init only stores the count. Each frame Update offsets the marker against the
 * legend camera. A tap records the level as last played and hands the marker to the legend scene.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
public class MapPoint : MonoBehaviour
{

	private BoxCollider2D bc2d;
	public GameplayInfo gameplayInfo;
	public GameLevelConfig levelConfig = new GameLevelConfig();
	private SpriteRenderer sr, hexFill;
	private TextMesh numberText;
	private Vector3 defaultPosition, defaultLocalPosition;
	private Camera legendCamera;
	private float signX;
	private Animator animator;
	public Vector2 movestr = new Vector2(1, 0.05f);
	private bool isLocked;
	public int levelid;
	private int activationLevel;
	private MapPointRibbon ribbon;
	private float lastLegendY;
	private GameObject particles;
	[SerializeField]
	private Sprite imageDefault, imageGold, imageLocked;
	private bool inited;
	private	LegendScene legendScene;
	void Start()
	{
		legendScene = Globals.Instance.scenesSwitcher.legendScene;
		// For example, "Point12" gives 12; a name without digits makes int.Parse throw.
		levelid = int.Parse( System.Text.RegularExpressions.Regex.Match(	name		,@"\d+").Value );
		numberText = transform.Find("Number").GetComponent<TextMesh>();
		numberText.text = levelConfig.levelNumber.ToString();
		if(levelConfig.levelNumber == 0){
			numberText.text = string.Empty;
		}
		Init();
	}

	void Init ()
	{
		inited = true;
		sr = GetComponent<SpriteRenderer>();
		// Any config set before this is discarded, keeping only the number from the name.
		levelConfig = new GameLevelConfig();
		levelConfig.levelNumber = levelid;
		hexFill = transform.Find("hex-fill").GetComponent<SpriteRenderer>();

		ribbon = transform.Find("ribbon").GetComponent<MapPointRibbon>();
		animator = GetComponent<Animator>();
		animator.Play("Deactivate");
		numberText.text = levelConfig.levelNumber.ToString();
		gameplayInfo = new GameplayInfo();
		bc2d = GetComponent<BoxCollider2D>();
		if (bc2d == null)
		{	
			Invoke ("addCollider", 0.6f);
		}

		legendCamera = legendScene.legendCamera.GetComponent<Camera>();
		defaultPosition = transform.position;
		defaultLocalPosition = transform.localPosition;
		// Example: with Screen.width 1080 and world x -270, signX is 0.5. A point at x 0 gets 0
		// and does not move sideways.
		signX = -defaultPosition.x / (Screen.width / 2f);
		
		setLocked(isLocked);
		setStarsCount(_starsCount);

	}

	public bool getLocked {
		get {
			return isLocked;
		}
	}

	public void setLocked (bool tolock)
	{
		if (animator == null) {
			return;
		}
		// Unlock plays only on a change from locked to unlocked; locking plays Lock every time.
		if (isLocked && ! tolock) {
			animator.Play ("Unlock");
			hexFill.sprite = imageDefault;
		}
		if (tolock) {
			animator.Play ("Lock");
			hexFill.sprite = imageLocked;
		}
		
		if (bc2d != null) {
			bc2d.enabled = !tolock;
		}
		isLocked = tolock;
		numberText.gameObject.SetActive(!isLocked);
	}

	void addCollider ()
	{
		bc2d = gameObject.AddComponent<BoxCollider2D>();
		bc2d.size = new Vector2(128, 128);
		bc2d.offset = Vector2.zero;
		bc2d.enabled = !isLocked;
	}


	// Update is called once per frame
	void Update ()
	{
		if(!inited){
			return;
		}
		var delta = legendCamera.transform.localPosition.y - defaultPosition.y;
		// Example: camera delta 100, signX 0.5 and movestr (1, 0.05) shift the point by (2.5, 5).
		transform.localPosition = defaultLocalPosition + new Vector3(delta * signX * movestr.x / 20, delta * movestr.y, 0);
	}

	void OnMouseDown ()
	{
		if(isLocked) return;
		if(Utils.IsPointerOverUIObject()) return;
		if(!legendScene.controllable) return;
		lastLegendY = legendCamera.transform.localPosition.y;
		iTween.PunchScale (gameObject, Vector3.one * -.3f, 1.5f);
	}
	void OnMouseUp ()
	{
		if (isLocked) return;
		if(Utils.IsPointerOverUIObject()) return;
		if(!legendScene.controllable) return;
		// If the camera moved more than 20 since the press, the gesture counts as a map drag, not
		// a tap.
		if (Mathf.Abs(legendCamera.transform.localPosition.y - lastLegendY) > 20) return;
		Globals.Instance.gameController.userProfile.data.lastLevelPlayed = levelid;
		animator.Play ("Activate");
		legendScene.mapPointClicked(this);
		legendScene.showLegendPopupForMappoint(this);
		// Off for one second so a repeat tap is ignored; setTouchableTrue turns it back on.
		bc2d.enabled = false;
		Invoke ("setTouchableTrue", 1);

	}
	void setTouchableTrue ()
	{
		bc2d.enabled = true;
	}


	public void setFinal ()
	{	
		
	}

	public void activate ()
	{
		if (isLocked) {
			animator.Play ("Lock");
		} else {
			animator.Play ("Activate");
		}
		// deactivate plays Deactivate only when activate has set this.
		activationLevel = 1;
	}

	public void deactivate ()
	{
		if(sr != null){
			sr.color = Color.white;
		}
		if (activationLevel > 0) {
			animator.Play ("Deactivate");
		}

		activationLevel = 0;
	}

	public void Play ()
	{

	}

	public void setGameLevelConfig (GameLevelConfig config)
	{
		levelConfig = config;
		Debug.Log(stage + " - " + level);
	}
	int _starsCount;
	public void setStarsCount(int starsCount = 0){
		if(isLocked){
			hexFill.sprite = imageLocked;
			return;
		}
		_starsCount = starsCount;
		if(ribbon == null){
			return;
		}
		for (var i = 0; i < ribbon.stars.Length; i++)
		{
			var star = ribbon.stars[i];
			star.gameObject.SetActive(i < starsCount);
		}
		// Three or more stars give the gold fill, and the particle prefab is added only once.
		if(starsCount >= 3){
			hexFill.sprite = imageGold;
			if(particles == null){
				particles = Prefabs.addPrefab("Prefabs/Legend/MapPointParticles", transform);
			}
		}
	}

	public int level {
		get {
			return levelid;
		}
	}
	public int stage {
		get{
			return levelConfig.stageNumber;
		}
	}
}
