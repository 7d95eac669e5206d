using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Tacticsoft;

public class UserBarBig : TableViewCell {
	
	private string _url;
	
	private string _title;
	private string _info;
	
	[SerializeField] private Image avatar;
	
	[SerializeField] private Text infoText;
	
	public Image image;
	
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
			
			StopCoroutine("loadAvatar");
			// An inactive object cannot start coroutines; OnEnable starts the load once the cell
			// is shown.
			if (gameObject.activeInHierarchy)
				StartCoroutine("loadAvatar");
		}
	}

	// A cell that the table hands back again is given its new row while it is put aside, inactive.
	void OnEnable () {
		if (_url != null)
			StartCoroutine("loadAvatar");
	}
	
	IEnumerator loadAvatar()
	{
		
		WWW wwwurl = new WWW(_url);
		yield return wwwurl;
		
		Texture2D tex = wwwurl.texture;
		wwwurl.Dispose();
		// A texture is not freed with its sprite, so both are destroyed before replacing.
		if (avatar.sprite != null)
		{
			Destroy(avatar.sprite.texture);
			Destroy(avatar.sprite);
		}
		// One pixel per unit.
		avatar.sprite = Sprite.Create (tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f), 1);
		
		
	}

	public string info
	{
		get {return _info;}
		set 
		{
			_info = value;
			
			infoText.text = _info;
		}
	}
	
	
	
}
