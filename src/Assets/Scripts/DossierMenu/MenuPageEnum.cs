namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// The pages of the dossier menu, as MainMenu.PushMenuPage knows them.
	/// </summary>
	public enum MenuPageEnum
	{
		SetupMenu,
		GameplayMenu,
		OptionsMenu,
		CreditsMenu,
		DemoMenu,
		SoundMenu,
		AccessibilityMenu,
		GraphicsMenu
	}
}
