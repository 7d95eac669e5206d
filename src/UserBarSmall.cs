/*
 * Table cell showing a user's name, info, rank, avatar and an optional medal. Setting url frees
 * the previous avatar sprite and its texture, then restarts loadAvatar. loadAvatar downloads the
 * image and builds a sprite from it with its pivot at the centre.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Tacticsoft;


public class UserBarSmall : TableViewCell {

	private string _url;

	public Text 	titleText;
	public Text		infoText;

	public Image avatarImage;

	public Text rankText;
	public string currentFBid { get; set; }
	public float userResult { get; set; }
	public int userPlace { get; set; }
	public int medalIndex { get; set; }

	[SerializeField]Image medalImage;
	[SerializeField]Sprite[] medalSprites;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	public string url
	{
		get {return _url;}
		set 
		{
			_url = value;
			// Destroying both the sprite and its texture stops downloaded textures from piling up
			// as the cell is reused for other rows.
			if (avatarImage.sprite != null)
			{
				Destroy(avatarImage.sprite.texture);
				Destroy(avatarImage.sprite);
			}
			avatarImage.sprite = null;
			// Stopping first means only the latest URL's download sets the sprite.
			StopCoroutine("loadAvatar");
			StartCoroutine("loadAvatar");
		}
	}
	
	public void giveMedal()
	{
		medalImage.gameObject.SetActive(true);
		// medalIndex must be a valid index into medalSprites.
		medalImage.sprite = medalSprites[medalIndex];
	}

	IEnumerator loadAvatar()
	{
		
		WWW wwwurl = new WWW(_url);
		yield return wwwurl;
		
		Texture2D tex = wwwurl.texture;
		wwwurl.Dispose();

		avatarImage.sprite = Sprite.Create (tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f), 1);
		
		
	}
	
	
	
	
	
}
