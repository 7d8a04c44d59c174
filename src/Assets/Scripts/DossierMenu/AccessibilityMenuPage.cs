/*
 * Lets the player fill up to three veto slots with solvable module types, using a minus and a plus
 * entry for each slot. The choices go into the AccessibilityVeto array in the player settings.
 * Initialize builds the option list once, with Empty first and the module types sorted by display
 * name. Each plus or minus click steps its slot through that list and skips types that another
 * slot already holds. UpdateText then refreshes the labels, and OnExit saves the settings only if
 * a click changed something.
 */
using System;
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;
using TMPro;

namespace Assets.Scripts.DossierMenu
{
	public class AccessibilityMenuPage : MenuPage
	{
		public MenuEntryPlusMinus[] Vetos = new MenuEntryPlusMinus[3];

		public UnityEngine.Transform BackEntryTransform;

		protected MenuEntry BackEntry;

		protected bool settingsChanged = false;

		protected System.Collections.Generic.List<ComponentTypeEnum> solvableTypes;
		
		public override void Initialize()
		{
			base.Initialize();
			menuTitle = "Accessibility";

			ComponentTypeEnum[] rawSolvableTypes =
				MissionUtil.GetBaseGameSpecialComponentList(SpecialComponentTypeEnum.ALL_SOLVABLE).ToArray();
			string[] solvableStrings = new string[rawSolvableTypes.Length];
			for (int i = 0; i < rawSolvableTypes.Length; i++)
			{
				solvableStrings[i] = MissionUtil.ModuleNameMapping[rawSolvableTypes[i]];
			}
			// Array.Sort(keys, items) reorders the types array along with their names, so the
			// options are alphabetical by display name: names ["Wires","Button"] put the Button
			// type first.
			Array.Sort(solvableStrings, rawSolvableTypes);

			// Empty comes first, so it is the lowest option. CycleVeto never counts Empty as a
			// conflict, so any number of slots can hold it at once.
			solvableTypes = new System.Collections.Generic.List<ComponentTypeEnum>() {ComponentTypeEnum.Empty};
			
			solvableTypes.AddRange(rawSolvableTypes);

			UpdateText();
		}

		public override void CreateEntries()
		{
			entryList = new System.Collections.Generic.List<MenuEntry>();

			for (int i = 0; i < Vetos.Length; i++)
			{
				// The copy gives each lambda its own index. The for loop shares one variable
				// across all iterations, so capturing i directly would make every handler see its
				// final value, Vetos.Length.
				int vetoIndex = i;
				Vetos[i].MinusEntry.OnInteract +=
					() => {
						return DecreaseVeto(vetoIndex);
					};
				Vetos[i].PlusEntry.OnInteract +=
					() => {
						return IncreaseVeto(vetoIndex);
					};

				entryList.Add(Vetos[i].MinusEntry);
				entryList.Add(Vetos[i].PlusEntry);
			}

			BackEntry = AddEntry("Back", "Back", BackDelegate);
		}

		protected override void PositionEntries()
		{
			BackEntry.transform.localPosition = BackEntryTransform.localPosition;
			BackEntry.transform.localRotation = BackEntryTransform.localRotation;
			// Only the pose of the placeholder is used. It is destroyed once BackEntry has taken
			// its place.
			UnityEngine.Object.Destroy(BackEntryTransform.gameObject);
		}

		protected override void SetupSelectionHierarchy()
		{
			int entryCount = entryList.Where(x => !x.IsHidden).Count();
			// The extra last slot is filled with BackEntry below. ChildRowLength 2 puts each
			// minus/plus pair on one row.
			selectable.Children = new Selectable[entryCount + 1];
			selectable.ChildRowLength = 2;
			int i = 0;
			foreach (MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					selectable.Children[i++] = entry.GetComponent<Selectable>();
				}
			}

			selectable.Children[selectable.Children.Length - 1] = BackEntry.GetComponent<Selectable>();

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

		protected bool DecreaseVeto(int vetoIndex)
		{
			logger.InfoFormat("DecreaseVeto " + vetoIndex);

			// Vetos rows beyond the length of the settings array leave the settings untouched, but
			// they still mark the settings as changed and play feedback.
			if (vetoIndex < PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto.Length)
			{
				PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto[vetoIndex] =
					CycleVeto(vetoIndex, CycleDirection.Backward);
			}

			settingsChanged = true;
			UpdateText();

			// Sound
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			KTInputManager.Instance.AddInteractionPunch(Vetos[vetoIndex].MinusEntry.transform.position);

			return false;
		}

		protected bool IncreaseVeto(int vetoIndex)
		{
			logger.InfoFormat("IncreaseVeto " + vetoIndex);

			if (vetoIndex < PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto.Length)
			{
				PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto[vetoIndex] =
					CycleVeto(vetoIndex, CycleDirection.Forward);
			}

			settingsChanged = true;
			UpdateText();

			// Sound
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			KTInputManager.Instance.AddInteractionPunch(Vetos[vetoIndex].PlusEntry.transform.position);

			return false;
		}

		/// <summary>
		/// Scans from the neighbour of the current value toward the end of the list (forward) or
		/// toward index 0 (backward). It returns the first candidate that no other slot holds, and
		/// does not wrap around; if every candidate conflicts, the current value is returned.
		/// Example: with the list [Empty, A, B, C], slot 0 = A and slot 1 = B, forward on slot 0
		/// skips B and returns C, and backward returns Empty.
		/// </summary>
		protected ComponentTypeEnum CycleVeto(int vetoIndex, CycleDirection direction)
		{
			ComponentTypeEnum[] allVetoValues = PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto;

			ComponentTypeEnum current = allVetoValues[vetoIndex];
			int currentIndex = solvableTypes.IndexOf(current);

			ComponentTypeEnum result = current;
			int start = direction == CycleDirection.Forward ? currentIndex + 1 : currentIndex - 1;
			int end = direction == CycleDirection.Forward ? solvableTypes.Count : 0;
			int step = direction == CycleDirection.Forward ? 1 : -1;
			for (int i = start; direction == CycleDirection.Forward ? i < end : i >= end; i += step)
			{
				ComponentTypeEnum candidate = solvableTypes[i];

				bool conflicts = false;
				for (int j = 0; j < allVetoValues.Length; j++)
				{
					// The slot being changed is skipped, so its own current value never blocks a
					// candidate.
					if (j == vetoIndex)
					{
						continue;
					}

					if (candidate != ComponentTypeEnum.Empty && allVetoValues[j] == candidate)
					{
						conflicts = true;
						break;
					}
				}

				if (!conflicts)
				{
					result = candidate;
					break;
				}
			}

			return result;
		}

		protected void UpdateText()
		{
			for (int i = 0; i < Vetos.Length; i++)
			{
				if (i < PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto.Length)
				{
					ComponentTypeEnum veto =
						PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto[i];
					// Values without a display name, such as Empty, show their enum name instead.
					if (MissionUtil.ModuleNameMapping.ContainsKey(veto))
					{
						Vetos[i].TextValue.text = MissionUtil.ModuleNameMapping[veto];
					}
					else
					{
						Vetos[i].TextValue.text = veto.ToString();
					}
				}
			}
		}

		protected override bool OnExit()
		{
			// Saving happens once when the page is left, not on every click.
			if (settingsChanged)
			{
				settingsChanged = false;
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}

			return base.OnExit();
		}

		protected enum CycleDirection
		{
			Forward, Backward
		}
	}
}
