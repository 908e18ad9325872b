/// <summary>
/// Name   : Achievement
/// Enums that represent sets of contants that represent the names of Google Play and Game Center achievements
/// </summary>
public enum Achievement
{
	/// <summary>
	/// Members are numbered from zero in declaration order, so inserting or reordering entries
	/// changes the underlying value of every later member.
	/// </summary>
	YoureGoingToGoFarKid,
	AintNobodyGoatTimeForDat,
	GoatsGoneWild,
	TheyAlmostGoatMe,
	ThatsAllSheGoat,
	MilkingYourself,
	BrokebackMountainGoat,
	WhateverFloatsYourGoat,
	LocalGoatHero,
	ToInfinityAndTheLawn,
	NoOneGoatShouldHaveAllThatPowa,
	SocialGoat,
	GoaterDone,
	DairyFarmer,
	Motorgoated,
	LosingYourWool,
}
