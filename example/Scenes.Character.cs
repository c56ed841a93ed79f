// The start's scene builder: CharacterScene, the character picker.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>A tile (a button named after the character) for every Character, the confirmation and back.</summary>
		static void BuildCharacterScene()
		{
			Go("CharacterSounds").AddComponent<CharacterSounds>();
			var ui = Add<CharacterSceneUI>(canvas, "CharacterSceneUI");
			var tiles = Go("Characters", ui.transform).transform;
			// Enum.GetValues yields the characters in order of their numeric values, and ToArray
			// runs the Select once, so ui.Characters holds exactly one tile per character, in that
			// order.
			ui.Characters = Enum.GetValues(typeof(Character)).Cast<Character>().Select(character =>
			{
				var tile = Add<CharacterSelector>(tiles, character.ToString());
				tile.Character = character;
				tile.Highlight = Go("Highlight", tile.transform, false);
				tile.Select = Go("Select", tile.transform, false);
				// The lambda captures this call's own tile, so each button hands its own selector
				// to OnCharacterClick.
				tile.gameObject.AddComponent<Button>().onClick.AddListener(() => ui.OnCharacterClick(tile));
				return tile;
			}).ToArray();
			var confirmation = Go("Confirmation", ui.transform);
			ui.ConfirmationAnimator = confirmation.AddComponent<Animator>();
			// Only the OK button is stored on the UI; the cancel and back buttons are wired to
			// their handlers and not kept.
			ui.OkButton = Btn(confirmation.transform, "ConfirmButton", ui.OnOkClick);
			Btn(confirmation.transform, "CancelSelectionButton", ui.OnCancelClick);
			Btn(ui.transform, "BackButton", ui.OnBackClick);
			Add<CharacterSelectionTips>(canvas, "CharacterSelectionTips");
		}
	}
}
