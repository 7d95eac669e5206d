using UnityEngine;
using System.Collections.Generic;

public class BonusesHolder : MonoBehaviour {

	[SerializeField]
	FieldGenerator field;
	[SerializeField]
	GameplayScene scene;

	List<Bonus> bonuses = new List<Bonus>();

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}
}
