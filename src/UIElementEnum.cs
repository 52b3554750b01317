/// <summary>
/// Every UI element the game reaches by name. An element's GameObject is named after its value, which is how
/// UIElementManager finds it and how GetUIElementEnum reads it back from the object's name.
/// </summary>
public enum UIElementEnum
{
	// Shared by several UI scenes
	Level,
	Best,
	LevelAndBest,
	ButtonBack,
	ButtonHome,
	StarCounter,
	TutorialText,
	ObjectiveNotification,

	// Main menu
	DARKLINGS,
	Text_InsertCoin,
	ButtonPlayMainMenu,
	ButtonShoppeMainMenu,
	ButtonSpecies,
	ButtonMenu,
	GameCenter,
	Volume,
	Info,
	CreditsUI,
	JellyPromote,
	MMButton,
	MMFBConnectButton,
	MMSpidey,
	MMBat,
	MMCrow,
	MMVader,
	MMViking,

	// In game
	Score,
	TimerCarrier,
	bonusUI,
	ButtonPause,
	ReviveContainter,

	// Game over
	scoreObjectEndgame,
	Star_Endgame,
	MissionBadge,
	AllTimeBest,
	ButtonReplay,
	ButtonShoppe,
	JellyPromoteGameOver,
	SSPlane,
	ShareSSOnFB,
	ShareSSOnTwitter,
	SaveToRoll,
	GCButton,
	GCFBConnectButton,
	GCSpidey,
	GCBat,
	GCCrow,
	GCVader,
	GCViking,

	// Shop
	GetMoreButton,
	PowerUpsButton,
	UpgradesButton,
	CustomizationButton,
	CompanionButton,
	ColorButton,

	// Species
	ShareSpeciesOnFB,
	ShareSpeciesOnTwitter,

	// Pop-ups
	PopUpTemplate1,
	t1popUpBuyButton,
	t1popUpSkipButton,
	t1watchmoviebutton,
	PopUpTemplate2,
	t2popUpCollectButton,
	PopUpTemplate3,
	t3popUpCheckButton,
	t3popUpSkipButton
}
