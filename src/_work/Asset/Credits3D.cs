/*
 * Builds a column of credit lines and a logo beneath this object when it wakes, then scrolls the
 * whole column upward at creditSpeed units per second. CreateText and SetObject share a running
 * offset, so each entry lands creditsSpacing plus its own extra gap below the previous one, and
 * the final offset becomes the column height. Update compares that height against lastHeight, or
 * checks the ExitCredits button, to choose the main menu as the fade target and start the world
 * fade-out. A separately placed team logo trails the column up to a fixed height.
 */
using UnityEngine;

public class Credits3D : Script {
	
	public GameObject titlePrefab;
	public GameObject namePrefab;
	
	public GameObject welletixLogo;
	public GameObject teamLogo;
	
	public float creditSpeed = 10f;
	public float creditsSpacing = 2f;
	public float lastHeight;
	
	private float creditStartTime;
	private float lastYOffset;
	private GameObject[] creditEntries;
	private float currentOffset = 0f;
	private bool fading;
	
	void Awake() {
		// World state is reset first, and the offsets are zeroed so the column starts at this
		// object's position.
		WorldState.ResetAllStates();
		fading = false;
		currentOffset = 0f;
		GenerateCredits();
	}
	
	/// <summary>
	/// Spacing example with the default creditsSpacing of 2: a title with extra 0.5 sits at offset
	/// 0, the next name at 2.5, and after that name's extra 1 the next title sits at 5.5.
	/// </summary>
	void GenerateCredits() {
		
		CreateText(titlePrefab, "Game Director", 0.5f);
		CreateText(namePrefab, "Alex Morgan Hale", 1f);
		CreateText(titlePrefab, "Game Designer", 0.5f);
		CreateText(namePrefab, "Sam Porter", 1f);
		CreateText(titlePrefab, "Level Designer", 0.5f);
		CreateText(namePrefab, "Chris Larkin", 1f);
		CreateText(titlePrefab, "Lead Programmer", 0.5f);
		CreateText(namePrefab, "Robin Ellis Carter", 1f);
		
		CreateText(titlePrefab, "Programmers", 0.5f);
		CreateText(namePrefab, "Jamie Fenwick");
		CreateText(namePrefab, "Taylor Quinn");
		CreateText(namePrefab, "Casey Lee Brooks");
		CreateText(namePrefab, "Drew Hollis");
		CreateText(namePrefab, "Kim Abbott-Reed");
		CreateText(namePrefab, "Jordan Ash Whitley", 1f);
		
		CreateText(titlePrefab, "Art Director", 0.5f);
		CreateText(namePrefab, "Morgan Grace Fairley-Stone", 1f);
		
		CreateText(titlePrefab, "Animators", 0.5f);
		CreateText(namePrefab, "Avery Lynn Barlow");
		CreateText(namePrefab, "Riley-Ann Crane", 1f);
		
		CreateText(titlePrefab, "CG Artists", 0.5f);
		CreateText(namePrefab, "Pat Norwood");
		CreateText(namePrefab, "Lee Harrow", 1f);
		
		CreateText(titlePrefab, "Audio Designer and Composer", 0.5f);
		CreateText(namePrefab, "Sidney Voss", 1f);
		
		CreateText(titlePrefab, "Project Manager", 0.5f);
		CreateText(namePrefab, "Dana Whitcombe", 2.5f);
		
		CreateText(titlePrefab, "Voice Acting", 0.5f);
		CreateText(namePrefab, "Ash Merrow-Lind", 1f);
		
		CreateText(titlePrefab, "Voice Recording", 0.5f);
		CreateText(namePrefab, "Reese Calder", 1f);
		
		CreateText(titlePrefab, "Voice Editing", 0.5f);
		CreateText(namePrefab, "Quinn Ashby", 1f);
		
		CreateText(titlePrefab, "Business Developer", 0.5f);
		CreateText(namePrefab, "Jesse Noel Tamsin", 2.5f);
		
		CreateText(namePrefab, "All characters and events appearing in this game are fictitious.");
		CreateText(namePrefab, "Any resemblance to real persons, living or dead,");
		CreateText(namePrefab, "or events is purely coincidental.", 0.5f);
		
		CreateText(namePrefab, "No train whales, dogs or sleepwalkers were hurt");
		CreateText(namePrefab, "during the production of this game.", 2.5f);
		
		CreateText(titlePrefab, "Produced by WELLETIX", 0.5f);
		CreateText(namePrefab, "Eksempel Spilskole 2011");
		CreateText(namePrefab, "Example Games School 2011", 0.5f);
		CreateText(namePrefab, "www.gameschool.example", 3f);
		
		SetObject(welletixLogo, 5f);
	}
	
	void Update () {
		Move();
		
		// Because && binds tighter than ||, the ExitCredits button triggers on its own. The height
		// test applies only before fading starts, and passes once the root's y minus the column
		// height exceeds lastHeight.
		if (!fading && transform.position.y - lastYOffset > lastHeight || Input.GetButtonDown("ExitCredits"))
		{
			Camera.mainCamera.transform.FindChild("SceneFade").GetComponent<SceneFader>().load = SceneFader.Load.MainMenu;
			WorldState.SetState(WorldState.State.FadeOut);
			fading = true;
		}
	}
	
	void Move() {
		transform.position += new Vector3(0, creditSpeed * Time.deltaTime, 0);
		// The team logo keeps the root's position, but its y is the root height minus the column
		// height, capped at 4. It therefore rises beneath the credits and stops at 4.
		teamLogo.transform.position = transform.position.ReplaceY(Mathf.Min(4,transform.position.y - lastYOffset));
			
	}
	
	GameObject CreateText(GameObject prefab, string text, float extraOffset = 0) {
		// Each instance is parented to this object so it scrolls with it.
		GameObject value = Instantiate(prefab, transform.position - new Vector3(0, currentOffset, 0), transform.rotation) as GameObject;
		value.transform.parent = transform;
		value.GetComponent<TextMesh>().text = text;
		
		currentOffset += creditsSpacing + extraOffset;
		// lastYOffset mirrors the running offset, so after GenerateCredits it holds the full
		// column height read by Move and Update.
		lastYOffset = currentOffset;
			
		return value;
		
	}
	
	/// <summary>
	/// Places an existing scene object into the column instead of instantiating a prefab, and
	/// advances the shared offset the same way.
	/// </summary>
	GameObject SetObject(GameObject value, float extraOffset = 0) {
		value.transform.position = transform.position - new Vector3(0, currentOffset, 0);
		value.transform.rotation = transform.rotation;
		value.transform.parent = transform;
		
		currentOffset += creditsSpacing + extraOffset;
		lastYOffset = currentOffset;
			
		return value;
		
	}
}
