using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Tacticsoft;


public class UserBarSmall : TableViewCell {

	private string _url;

	public Text 	titleText;
	public Text		infoText;

	public Image avatarImage;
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
			avatarImage.sprite = null;
			StopCoroutine("loadAvatar");
			StartCoroutine("loadAvatar");
		}
	}
	
	IEnumerator loadAvatar()
	{
		
		WWW wwwurl = new WWW(_url);
		yield return wwwurl;
		
		Texture2D tex = wwwurl.texture;

		avatarImage.sprite = Sprite.Create (tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f), 1);
		
		
	}
	
	
	
	
	
}
