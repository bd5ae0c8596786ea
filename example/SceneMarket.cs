// The market part of the scene: the skins with their placeholder characters, the market table, the unlock
// window and its hint bubble, the shinigami apple, and the skin editor with its palette.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Ids run 0 to 104; 104 is the last id and is in the secret list.
	/// </summary>
	const int MarketSkinCount = 105;
	// The skins the code names; the rest are "Skin <id>".
	static readonly Dictionary<int, string> MarketNames = new Dictionary<int, string> {
		{ 0, "Hopper" }, { 4, "Iron Armor" }, { 23, "Diamond Cloak" }, { 27, "Night Runner" }, { 28, "Hulk" },
		{ 29, "Day Runner" }, { 30, "Diamond King" }, { 31, "Leprechaun" }, { 32, "Tonny Stark" }, { 33, "Checku" },
		{ 43, "Elvedex" }, { 58, "Kepler Moon" }, { 59, "Kepler Star" }, { 60, "Kepler Comet" }, { 61, "Kepler" },
		{ 74, "Sonic" }, { 104, "Shinigami" }
	};
	// Unlocked by feats only: the secret section.
	static readonly int[] MarketSecret = { 27, 28, 29, 30, 31, 32, 61, 74, 104 };
	// The palette texture: 4 x 2 blocks, bottom row first.
	static readonly string[] MarketColourNames = { "red", "green", "blue", "yellow", "white", "black", "orange", "purple" };
	/// <summary>
	/// Matches MarketColourNames by index; entry i sits at palette pixel (i % 4, i / 4), so orange,
	/// i = 6, is at (2, 1).
	/// </summary>
	static readonly Color[] MarketColours = { Color.red, Color.green, Color.blue, Color.yellow, Color.white, Color.black,
		new Color (1, 0.5f, 0), new Color (0.5f, 0, 0.5f) };

	static void BuildMarket ()
	{
		// Inactive while the fields are set, so that Awake (MarketController reads its items) sees them.
		GameObject root = Make ("Market");
		// Activated again only after the editor is built.
		root.SetActive (false);
		Shader shader = Shader.Find ("Unlit/Color");

		MarketController market = root.AddComponent<MarketController> ();
		market.colorShader = Shader.Find ("UI/UnlockColor");
		market.items = new List<MarketItemInfo> ();
		GameObject cat = Prefab ("Cat");
		for (int id = 0; id < MarketSkinCount; id++) {
			string name;
			bool secret = Array.IndexOf (MarketSecret, id) >= 0;
			MarketItemInfo info = new MarketItemInfo {
				id = id, name = MarketNames.TryGetValue (id, out name) ? name : "Skin " + id, unlocked = id == 0,
				canBuy = !secret && id != 0, metersChallengue = 20 + id % 3 * 10,
				skinType = secret ? MarketController.skinTypes.secret : MarketController.skinTypes.normal,
				unlockMaterial = new Material (shader) { color = new Color (id * 37 % 100 / 100f, id * 59 % 100 / 100f, id * 83 % 100 / 100f) }
			};
			info.characterPrefab = MarketCharacter (info);
			market.items.Add (info);
		}
		// Items are added in id order, so index 43 is skin 43, "Elvedex".
		market.items [43].characterPrefab.AddComponent<ElvedexComponent> ().catPrefab = cat;
		market.restorePurchasesPanel = MarketLabel ("RestorePurchases", root.transform, "Restoring purchases...").gameObject;
		market.restorePurchasesPanel.SetActive (false);

		// The market window and its table; the table's object stays active so that Start builds the items.
		GameObject window = Make ("MarketWindow", root.transform);
		window.SetActive (false);
		// The table lives on the root, not under the window, so it stays active while the window
		// is hidden; only its table transform is under the window.
		MarketTableController table = Make ("MarketTable", root.transform).AddComponent<MarketTableController> ();
		table.table = Make ("Table", window.transform).transform;
		table.itemPrefab = Prefab ("MarketItem");
		MarketItem itemPrefab = table.itemPrefab.AddComponent<MarketItem> ();
		itemPrefab.nameLabel = MarketLabel ("Name", table.itemPrefab.transform, "");
		itemPrefab.lockSprite = Make ("Lock", table.itemPrefab.transform);
		itemPrefab.lockSprite.AddComponent<UISprite> ().spriteName = "lock";
		SectionButtonController normal = MarketSection ("normal", window.transform);
		SectionButtonController secretSection = MarketSection ("secret", window.transform);

		// Pressed from the main menu, which a run hides. This window and the editor's lie over the play area:
		// while either is open, taps reach it, not the swipe reader.
		GameObject editorWindow = null;
		// Reads editorWindow, which is assigned only when BuildMarketEditor returns; the buttons
		// that call it run after Build.
		void SwipesWhileNoWindowIsOpen () =>
			GameController.instance.GetComponent<CrossyDirectionController> ().enabled = !window.activeSelf && !editorWindow.activeSelf;
		// Works only while the main menu is active; it toggles the window, updates swiping, and
		// selects the normal section each time the window opens.
		Buttons ["market"] = () => MarketPress (MenuManager.instance.menus [0], () => {
			window.SetActive (!window.activeSelf);
			SwipesWhileNoWindowIsOpen ();
			if (window.activeSelf)
				normal.OnClickSkinTypeButton (normal.gameObject);
		});
		Buttons ["section-normal"] = () => MarketPress (normal.gameObject, () => normal.OnClickSkinTypeButton (normal.gameObject));
		Buttons ["section-secret"] = () => MarketPress (secretSection.gameObject, () => secretSection.OnClickSkinTypeButton (secretSection.gameObject));
		for (int id = 0; id < MarketSkinCount; id++) {
			// A copy per pass, because the for variable is shared and every lambda would otherwise
			// see 105.
			int i = id;
			Buttons ["skin-" + id] = () => {
				// The table item is looked up at press time, since the table builds its items in
				// Start.
				MarketItem item = MarketTableController.instance.items [i];
				MarketPress (item.gameObject, item.OnClickItem);
			};
		}

		// The unlock window: its open clip holds the window on screen until the close clip plays.
		GameObject unlockWindow = Make ("UnlockWindow", root.transform);
		UnlockCharacterController unlock = unlockWindow.AddComponent<UnlockCharacterController> ();
		Animation windowAnimation = unlockWindow.AddComponent<Animation> ();
		windowAnimation.playAutomatically = false;
		// ClampForever keeps the open clip playing after it ends, so IsPlaying("openUnlock") stays
		// true until the close clip replaces it.
		unlock.openAnimation = MarketClip (windowAnimation, "openUnlock", WrapMode.ClampForever);
		unlock.closeAnimation = MarketClip (windowAnimation, "closeUnlock", WrapMode.Once);
		unlock.skinParent = Make ("SkinPreview", unlockWindow.transform).transform;
		unlock.skinLabel = MarketLabel ("SkinName", unlockWindow.transform, "");
		Buttons ["close-unlock"] = () => {
			// The close button counts as shown only while the open clip is playing; otherwise
			// Click reports it as not shown.
			if (Shown (windowAnimation.IsPlaying ("openUnlock")))
				unlock.CloseUnlockWindow ();
		};

		UnlockHelperManager helper = Make ("UnlockHelper", root.transform).AddComponent<UnlockHelperManager> ();
		helper.bubble = Make ("Bubble", helper.transform);
		helper.bubble.SetActive (false);
		helper.messageLabel = MarketLabel ("Message", helper.bubble.transform, "");

		// Set-ups that play reaches by chance: a skin won before (a gift, a won skin challenge), as saved data
		// holds it; the wagon on the nearest rail row ahead that comes to the player wins VehicleCreator's
		// leprechaun roll.
		HostEvents ["own"] = arg => {
			// The id must parse as an integer; the market saves right after, as it does after a
			// skin is won.
			unlock.UnlockInSHop (int.Parse (arg));
			market.SaveData ();
		};
		HostEvents ["leprechaun"] = arg => {
			Vector3 at = CrossyController.instance.transform.position;
			WagonBehaviour wagon = null;
			foreach (WagonBehaviour w in PoolManager.instance.GetComponentsInChildren<WagonBehaviour> ())
				if (w.transform.position.z > at.z && !w.halloweenModel.activeSelf && (at.x - w.transform.position.x) * w.direction > 0
					&& (wagon == null || MarketWagonDistance (w, at) < MarketWagonDistance (wagon, at)))
					wagon = w;
			// With no such wagon the event does nothing.
			if (wagon == null)
				return;
			// The hint bubble is shown only while skin 31 is still locked, but the wagon carries
			// the leprechaun either way.
			if (!market.items [31].unlocked)
				helper.SetUnlockMessage (wagon.transform, "Catch me!");
			wagon.hasCharacter = true;
			wagon.lepreChauns.SetActive (true);
		};

		// The apples fall beside the tree: a player hopping next to the tree takes them.
		ShinigamiController shinigami = Make ("Shinigami", root.transform).AddComponent<ShinigamiController> ();
		shinigami.appleObject = Make ("ShinigamiApple");
		shinigami.appleObject.SetActive (false);
		GameObject apples = Make ("Apples", shinigami.appleObject.transform);
		apples.AddComponent<Animation> ().AddClip (new AnimationClip { name = "applesFall", length = 0.5f }, "applesFall");
		// Two trigger apples at x -1 and +1 around the tree, each 0.5 wide, 2 high and 0.5 deep.
		foreach (int side in new[] { -1, 1 }) {
			GameObject apple = Make ("Apple", apples.transform);
			apple.transform.localPosition = new Vector3 (side, 0, 0);
			BoxCollider box = apple.AddComponent<BoxCollider> ();
			box.isTrigger = true;
			box.size = new Vector3 (0.5f, 2, 0.5f);
			apple.AddComponent<ShinigamiTrigger> ();
		}

		// Fills editorWindow before the root is activated and before any button can call the swipe
		// update.
		editorWindow = BuildMarketEditor (root.transform, shader, SwipesWhileNoWindowIsOpen);
		root.SetActive (true);

		AddLook (o => {
			if (window.activeInHierarchy)
				MarketLookTable (o, market);
			if (windowAnimation.IsPlaying ("openUnlock"))
				o.WriteLine ("unlock window: new skin " + unlock.skinLabel.text);
			if (helper.bubble.activeInHierarchy) {
				// Taking the helper's offset away from the bubble's position gives the point it
				// hangs over; its z is printed as the row and its x as the column.
				Vector3 over = helper.bubble.transform.position - helper.offset;
				o.WriteLine ("hint bubble: \"{0}\" over row {1} col {2}{3}", helper.messageLabel.text, Mathf.RoundToInt (over.z), Mathf.RoundToInt (over.x),
					shinigami.appleObject.activeInHierarchy ? " (apples on both sides of the tree)" : "");
			}
			if (market.restorePurchasesPanel.activeInHierarchy)
				o.WriteLine ("restore purchases: " + market.restorePurchasesPanel.GetComponent<UILabel> ().text);
		});
	}

	/// <summary>The skin editor (the main menu's editor button shows its window), its palette and its buttons.</summary>
	static GameObject BuildMarketEditor (Transform root, Shader shader, Action swipesWhileNoWindowIsOpen)
	{
		// The editor, its picker and the hidden editor window share one object, so the picker's
		// camera and palette live with the editor.
		GameObject editorObject = Make ("SkinEditor", root);
		SkinEditor editor = editorObject.AddComponent<SkinEditor> ();
		MyColorPicker picker = editorObject.AddComponent<MyColorPicker> ();
		GameObject editorWindow = Make ("SkinEditorWindow", editorObject.transform);
		editorWindow.SetActive (false);

		editor.paletteWindow = Make ("PaletteWindow", editorWindow.transform);
		editor.paletteWindow.SetActive (false);
		GameObject palette = Make ("Palette", editor.paletteWindow.transform);
		palette.tag = "palette";
		// The palette and its camera sit apart at (1000, 1000); the camera at z -10 with
		// orthographic size 4 sees 8 units high, which holds the 4 by 2 box.
		palette.transform.position = new Vector3 (1000, 1000, 0);
		BoxCollider paletteBox = palette.AddComponent<BoxCollider> ();
		paletteBox.size = new Vector3 (4, 2, 0.1f);
		// A 4 by 2 texture, one pixel per colour, filled row by row from the bottom.
		picker.texture2D = new Texture2D (4, 2);
		for (int i = 0; i < MarketColours.Length; i++)
			picker.texture2D.SetPixel (i % 4, i / 4, MarketColours [i]);
		picker.selectedColorSprite = Make ("SelectedColor", editorWindow.transform).AddComponent<UISprite> ();
		picker.cam = Make ("PaletteCamera", editorObject.transform).AddComponent<Camera> ();
		picker.cam.orthographic = true;
		picker.cam.orthographicSize = 4;
		picker.cam.transform.position = new Vector3 (1000, 1000, -10);

		editor.editedModel = Make ("EditedModel", editorWindow.transform).transform;
		Make ("Shadow", editor.editedModel);
		Make ("Body", editor.editedModel).AddComponent<MeshRenderer> ();
		editor.editedSkin = new SkinEditedInfo { name = "My skin", unlocked = true, unlockMaterial = new Material (shader) };
		editor.lastColors = new LastColorScript [5];
		// Five last-colour slots with keys "last-colour-1" to "last-colour-5".
		for (int i = 0; i < editor.lastColors.Length; i++) {
			LastColorScript last = editor.lastColors [i] = Make ("LastColor" + (i + 1), editorWindow.transform).AddComponent<LastColorScript> ();
			Buttons ["last-colour-" + (i + 1)] = () => MarketPress (last.gameObject, last.OnClickColor);
		}
		// One button per editor option, keyed by the option's name.
		foreach (SkinEditor.editorOptions option in Enum.GetValues (typeof (SkinEditor.editorOptions))) {
			SectionEditorScript optionButton = Make (option.ToString (), editorWindow.transform).AddComponent<SectionEditorScript> ();
			optionButton.option = option;
			Buttons [option.ToString ()] = () => MarketPress (optionButton.gameObject, optionButton.ClickOption);
		}
		DragZone dragZone = Make ("DragZone", editorWindow.transform).AddComponent<DragZone> ();

		Buttons ["editor"] = () => MarketPress (MenuManager.instance.menus [0], () => {
			editorWindow.SetActive (!editorWindow.activeSelf);
			swipesWhileNoWindowIsOpen ();
		});
		// A tap on a block of the palette, through the screen point the palette camera shows it at.
		for (int i = 0; i < MarketColours.Length; i++) {
			// Block centres run -1.5 to 1.5 across and -0.5 or 0.5 up, just in front of the box;
			// blue, i = 2, sits at (0.5, -0.5), over texture pixel (2, 0).
			Vector3 block = palette.transform.position + new Vector3 ((i % 4 + 0.5f) - 2, (i / 4 + 0.5f) - 1, -0.05f);
			Buttons ["pick-" + MarketColourNames [i]] = () => MarketPress (palette, () => {
				// The tap goes through the palette camera's screen point, with press and release
				// in separate frames.
				Input.SetMousePosition (picker.cam.WorldToScreenPoint (block));
				Input.SetMouseButton (0, true);
				Engine.Frame ();
				Input.SetMouseButton (0, false);
				Engine.Frame ();
			});
		}
		// A horizontal drag whose delta is the number given, such as "drag 30"; it works only
		// while the drag zone is shown.
		HostEvents ["drag"] = arg => MarketPress (dragZone.gameObject, () =>
			dragZone.OnDrag (new PointerEventData { delta = new Vector2 (float.Parse (arg, CultureInfo.InvariantCulture), 0) }));

		AddLook (o => {
			if (!editorWindow.activeInHierarchy)
				return;
			SkinEditedInfo skin = editor.editedSkin;
			// Names the picked colour and the painted colour, the edited height and width to one
			// decimal, and the model's turn in whole degrees.
			o.WriteLine ("skin editor: colour " + MarketColourName (picker.curColor) + ", painted " + MarketColourName (skin.unlockMaterial.color)
				+ ", height " + skin.height.ToString ("0.0", CultureInfo.InvariantCulture) + ", width " + skin.width.ToString ("0.0", CultureInfo.InvariantCulture)
				+ ", turned " + Mathf.RoundToInt (editor.editedModel.localEulerAngles.y) + "°" + (editor.paletteWindow.activeSelf ? ", palette open" : ""));
			o.WriteLine ("  last colours: " + string.Join (", ", Array.ConvertAll (editor.lastColors, l => MarketColourName (l.c))));
		});
		return editorWindow;
	}

	/// <summary>The skins of the open section; locked skins without a name of their own are shown as id ranges.</summary>
	static void MarketLookTable (TextWriter o, MarketController market)
	{
		List<string> shown = new List<string> ();
		int from = -1, to = -1;
		foreach (MarketItem item in MarketTableController.instance.items) {
			if (!item.gameObject.activeInHierarchy)
				continue;
			MarketItemInfo info = item.currentInfo;
			// A skin is plain when it is locked and still carries the default "Skin <id>" name.
			bool plain = item.lockSprite.activeSelf && item.nameLabel.text == "Skin " + info.id;
			// A run of plain ids closes when this item is not plain or its id isn't the next one:
			// plain 5, 6 and 7 followed by a named 8 give "5-7", then "8 Name (locked)".
			if (from >= 0 && !(plain && info.id == to + 1)) {
				shown.Add (from == to ? "" + from : from + "-" + to);
				from = -1;
			}
			if (plain) {
				from = from < 0 ? info.id : from;
				to = info.id;
			} else
				shown.Add (info.id + " " + item.nameLabel.text + (item.lockSprite.activeSelf ? " (locked)"
					: market.selectedType == SpritesType.Normal && market.selectedItem == info ? " [worn]" : ""));
		}
		// Closes a run that lasts to the end of the table.
		if (from >= 0)
			shown.Add (from == to ? "" + from : from + "-" + to);
		// The edited skin's size is read from the current character's scale.
		Vector3 size = CrossyController.instance.currentCharacter.transform.localScale;
		o.WriteLine ("market: " + (market.selectedType == SpritesType.Edited ? "wearing the edited skin" + string.Format (CultureInfo.InvariantCulture, " (height {0:0.0}, width {1:0.0})", size.y, size.x) : "wearing " + market.selectedItem.name)
			+ "; skins (plain ids: Skin <id>, locked): " + string.Join (", ", shown));
	}

	static float MarketWagonDistance (WagonBehaviour w, Vector3 at)
	{
		return (w.transform.position.z - at.z) * 100 + Mathf.Abs (at.x - w.transform.position.x);
	}

	static string MarketColourName (Color c)
	{
		// A colour with alpha 0 counts as none.
		if (c.a == 0)
			return "none";
		for (int i = 0; i < MarketColours.Length; i++)
			if (Mathf.Abs (c.r - MarketColours [i].r) + Mathf.Abs (c.g - MarketColours [i].g) + Mathf.Abs (c.b - MarketColours [i].b) < 0.01f)
				return MarketColourNames [i];
		return string.Format (CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", c.r, c.g, c.b);
	}

	/// <summary>A click reaches a button only while it is on screen (and interactable, for a uGUI button).</summary>
	static void MarketPress (GameObject button, Action handler)
	{
		Button b = button.GetComponent<Button> ();
		// A uGUI Button must also be interactable; without one, being active is enough.
		if (Shown (button.activeInHierarchy && (b == null || b.interactable)))
			handler ();
	}

	/// <summary>A placeholder character: its jump, a power slot, an animation, and the body renderer at child 1.</summary>
	static GameObject MarketCharacter (MarketItemInfo info)
	{
		GameObject c = Prefab ("Character " + info.id);
		// The jump rises to 0.6 at half time and comes back to 0 at the end.
		c.AddComponent<CharacterInformation> ().jumpCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 0.6f), new Keyframe (1, 0));
		c.AddComponent<ControlledHabilitie> ();
		c.AddComponent<Animation> ().AddClip (new AnimationClip { name = "idle", length = 1 }, "idle");
		// Shadow is made first so that Body lands at child 1.
		Make ("Shadow", c.transform);
		Make ("Body", c.transform).AddComponent<MeshRenderer> ().sharedMaterial = info.unlockMaterial;
		return c;
	}

	static SectionButtonController MarketSection (string type, Transform parent)
	{
		GameObject b = Make ("Section" + type, parent);
		b.AddComponent<Button> ();
		SectionButtonController s = b.AddComponent<SectionButtonController> ();
		// The type must match an enum name exactly, as "normal" and "secret" do; otherwise
		// Enum.Parse throws.
		s.skinType = (MarketController.skinTypes)Enum.Parse (typeof (MarketController.skinTypes), type);
		return s;
	}

	static UIPlayAnimation MarketClip (Animation target, string clip, WrapMode wrap)
	{
		// Each clip lasts 0.5 seconds and is played through a UIPlayAnimation on a child named
		// after it.
		target.AddClip (new AnimationClip { name = clip, length = 0.5f }, clip);
		target [clip].wrapMode = wrap;
		UIPlayAnimation play = Make (clip, target.transform).AddComponent<UIPlayAnimation> ();
		play.target = target;
		play.clipName = clip;
		return play;
	}

	static UILabel MarketLabel (string name, Transform parent, string text)
	{
		UILabel label = Make (name, parent).AddComponent<UILabel> ();
		label.text = text;
		return label;
	}
}
