/*
 * Shows scrolling credits and license text and toggles between them. On Initialize, the markup
 * blocks for platforms outside the keep list are cut from both texts, and only the tag markers of
 * kept platforms are removed, so their content stays. Show always starts on the credits. The
 * toggle entry swaps the visible text, the scroller target and speed, its own label and the typed
 * title. Both entries also pass analog input to the scroller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using TMPro;

namespace Assets.Scripts.DossierMenu
{
	public class CreditsMenuPage : MenuPage
	{
		public TextScroller TextScroller;
		public MenuEntry BackEntry;
		public MenuEntry ToggleEntry;
		public TextMeshPro CreditsText;
		public TextMeshPro LicenseText;
		
		#region tags

		protected static readonly string TAG_DAYDREAM = "daydream";
		protected static readonly string TAG_GEARVR = "gearvr";
		protected static readonly string TAG_OCULUS = "oculus";
		protected static readonly string TAG_PS4 = "ps4";
		protected static readonly string TAG_PC = "pc";

		/// <summary>
		/// Starts with every platform tag. RemoveAllPlatformSpecificText then subtracts the ones to
		/// keep.
		/// </summary>
		private List<string> removeTextTags = new List<string>() {TAG_DAYDREAM, TAG_GEARVR, TAG_OCULUS, TAG_PC, TAG_PS4};
		private List<string> keepTextTags = new List<string>();

		#endregion

		protected enum DisplayModeEnum
		{
			Credits,
			Licenses
		}

		protected DisplayModeEnum currentDisplayMode;

		public override void Initialize()
		{
			base.Initialize();

			RemoveAllPlatformSpecificText();
		}

		protected void RemoveAllPlatformSpecificText()
		{
			keepTextTags.Add(TAG_PC);
			keepTextTags.Add(TAG_OCULUS);

			// With pc and oculus kept, the remove list becomes daydream, gearvr and ps4.
			removeTextTags = removeTextTags.Except(keepTextTags).ToList();

			RemovePlatformSpecificText(CreditsText);
			RemovePlatformSpecificText(LicenseText);
		}

		protected void RemovePlatformSpecificText( TextMeshPro tmpro )
		{
			string creditsText = tmpro.text;

			string removeTags = string.Join("|", removeTextTags.ToArray());

			// Drops each tagged block along with one following line break. For example,
			// "<ps4>Pad</ps4>\n" vanishes entirely. Without Singleline mode, "." does not cross
			// newlines, so a block is only removed when its open and close tags are on one line.
			// The greedy ".*" also removes any text between two such blocks on the same line.
			creditsText = Regex.Replace(
				creditsText,
				string.Format("<(?:{0})>.*</(?:{0})>(?:\n|\r\n?)?", removeTags),
				string.Empty);

			string keepTags = string.Join("|", keepTextTags.ToArray());

			// Kept tags lose only their markers, so "<pc>Mouse</pc>" becomes "Mouse".
			creditsText = Regex.Replace(creditsText, string.Format("<(?:{0})>|</(?:{0})>", keepTags), string.Empty);

			tmpro.text = creditsText;
		}
		
		public override void Show(float titleTypeDelay, bool playSound = true)
		{
			// Resets to the credits before the base class shows the page, so every visit opens on
			// credits.
			ShowCredits();

			base.Show(titleTypeDelay, playSound);
		}

		public override void CreateEntries()
		{
			entryList = new System.Collections.Generic.List<MenuEntry>();

			entryList.Add(BackEntry);
			entryList.Add(ToggleEntry);

			BackEntry.OnInteract += BackDelegate;
			ToggleEntry.OnInteract += ToggleDisplay;

			// Setup scrolling control
			InteractiveObject iO = BackEntry.gameObject.AddComponent<InteractiveObject>();
			iO.OnHandleAnalog += TextScroller.HandleAnalog;

			InteractiveObject iO2 = ToggleEntry.gameObject.AddComponent<InteractiveObject>();
			iO2.OnHandleAnalog += TextScroller.HandleAnalog;
		}

		protected override void PositionEntries()
		{
		}

		protected override void SetupSelectionHierarchy()
		{
			int entryCount = entryList.Where(x => !x.IsHidden).Count();
			// No extra slot is needed, so the two entries fill a single row of ChildRowLength 2.
			selectable.Children = new Selectable[entryCount];
			selectable.ChildRowLength = 2;
			int i = 0;
			foreach (MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					selectable.Children[i++] = entry.GetComponent<Selectable>();
				}
			}

			foreach (Selectable child in selectable.Children)
			{
				child.Parent = selectable;
			}

			selectable.Init();

			if (KTInputManager.Instance.IsMotionControlMode())
			{
				selectable.OnDrillTo();
			}
		}

		protected bool ToggleDisplay()
		{
			switch (currentDisplayMode)
			{
				case DisplayModeEnum.Credits:
					ShowLicenses();
					break;

				case DisplayModeEnum.Licenses:
					ShowCredits();
					break;
			}

			return false;
		}

		protected void ShowCredits()
		{
			currentDisplayMode = DisplayModeEnum.Credits;

			CreditsText.gameObject.SetActive(true);
			LicenseText.gameObject.SetActive(false);

			TextScroller.Text = CreditsText;
			// Each text has its own scroll speed factor. The scroller is reset so it starts at the
			// top of the new text.
			TextScroller.ScrollSpeedModifier = 0.5f;
			TextScroller.Reset();

			ToggleEntry.SetText("Licenses");

			menuTitle = "Credits";
			Parent.TitleText.FullText = menuTitle;
			Parent.TitleText.TypeText();
		}

		protected void ShowLicenses()
		{
			currentDisplayMode = DisplayModeEnum.Licenses;

			LicenseText.gameObject.SetActive(true);
			CreditsText.gameObject.SetActive(false);

			TextScroller.Text = LicenseText;
			TextScroller.ScrollSpeedModifier = 0.7f;
			TextScroller.Reset();

			ToggleEntry.SetText("Credits");

			menuTitle = "Licenses";
			Parent.TitleText.FullText = menuTitle;
			Parent.TitleText.TypeText();
		}
	}
}
