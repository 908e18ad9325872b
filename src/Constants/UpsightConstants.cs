namespace Constants
{
	//holds a bunch of general Upsight event strings
	//reference these instead of using strings values in all your code
	//you can use ctrl-F to find and replace all references to a given item
	//so its very easy to change an Upsight event name across all code
	public static class UpsightConstants
	{
		//Project definitions for the Origami project here

		public static class General
		{
			//general strings
			public const string ST1 = "st1";
			public const string ST2 = "st2";
			public const string ST3 = "st3";
			public const string DATA = "data";
			public const string VALUE = "v";
			public const string LEVEL = "l";

			//you'll use these for data queries, so these have to be unchanged
			public const string COLON = ":";
			public const string ESCAPEDQUOTE = "\"";
			public const string USERID = "userid";
		}

		//custom fields
		public static class MetaData
		{
			//test meta data string
			public const string TESTDATA = "testdata";
		}

		public static class St1
		{

			//broad events
			//used for everypart of the game
			public const string GEMS = "Gems_Menu";
			public const string SOCIAL = "Social_Media";
			public const string END = "End_Of_Run";
			public const string SETTINGS = "Settings";

			//these ones for the store
			public const string POWERUP = "Power_Up_Menu";
			public const string PLAYERSKIN = "Player_Skins_Menu";
			public const string LEVELSKIN = "Level_Skins_Menu";

			//these ones are misc iOS
			public const string LINKS = "External_Links";
			public const string GAME = "Game";

			//lets the site track clicks on the Upsight social button
			public const string UPSIGHT = "Upsight";

			//misc
			public const string ADCOLONY = "Ad_Colony";

			//levels
			public const string COMPARISON = "Comparison";
			public const string CLASSIC = "Classic";
			public const string FROOZEN = "Froozen";
			public const string JUNGLE = "WildLife";
		}

		public static class St2
		{
			//social media links
			public const string FACEBOOK = "Facebook";
			public const string TWITTER = "Twitter";
			public const string GOOGLE = "Google";
			public const string GAMECENTER = "Game_Center";
			public const string EVERYPLAY = "Everyplay";

			//toons
			public const string MOUNTY = "Mounty";
			public const string GARIO = "Gario";
			public const string GAPPY = "Gappy";
			public const string GELSA = "Gelsa";
			public const string JACKBLONDE = "Rory_Tanner";
			public const string JACKBROWN = "Rory_Whitfield";
			public const string GONY = "Gony";

			//used for purchasing the item
			public const string PURCHASE = "Purchase";
			public const string USEPOWER = "Used_Power_Suit";
			public const string NOPOWER = "No_Power_Suit";

			//junk name
			public const string SUBTEST1 = "subtest";

			//push notifications
			public const string CONTENTREQ = "Content_Request";
			public const string REMOTEPUSH = "Remote_Push";


			//ads
			public const string VIDEOAD = "Video_Ad";
			public const string V4VCAD = "V4VC_Ad";

			//stats
			public const string STATS = "Stats_Menu";
			public const string LEVEL = "Level";
			public const string POWERUP = "PowerUp";
			public const string PLAYER = "PlayerSkin";
			public const string SCORE = "Score";
			public const string DEATH = "Death";
			public const string TIME = "Time_Lasted";
			public const string GEMS = "Gems_Collected";
			public const string COMPONENT = "Component";
			public const string COLLIDER = "Collider";
		}

		public static class St3
		{
			//social press actions
			//service.message
			public const string ERROR = "Error";
			public const string LOGIN = "Login";
			public const string SHARE = "Share";
			public const string BUDDY = "Buddy";
			public const string VACUUM = "Vacuum";
			public const string FLOATY = "Floaty";
		}

		//test names
		public static class TestNames
		{
			public const string JUSTATEST = "justatest";
		}
	}
}
