/*
 * Holds compile-time string constants for Google Play Games achievement and leaderboard
 * identifiers and the package name, so other code can name them by field rather than by literal.
 */
using UnityEngine;
using GooglePlayGames;

namespace NorteNia
{
		/// <summary>
		/// Being const, these values are copied into each calling assembly at compile time, so
		/// changing one means recompiling the code that reads it.
		/// </summary>
		public static class GPGSIDs
		{
			/// <summary>
			/// Achievement thresholds form ladders: skins 5/10/20/40, meters walked
			/// 50/100/250/500/1000, creepers exploded 10/50/150.
			/// </summary>
			public const string achievement_unlock_5_skins = "YOUR_ACHIEVEMENT_UNLOCK_5_SKINS_ID";
			public const string achievement_walk_500_meters = "YOUR_ACHIEVEMENT_WALK_500_METERS_ID";
			public const string leaderboard_daylight_records  = "YOUR_LEADERBOARD_DAYLIGHT_RECORDS_ID";
			public const string package_name = "YOUR_PACKAGE_NAME";
			public const string leaderboard_night_records = "YOUR_LEADERBOARD_NIGHT_RECORDS_ID";
			public const string achievement_10_creepers_exploded  = "YOUR_ACHIEVEMENT_10_CREEPERS_EXPLODED_ID";
			public const string achievement_unlock_10_skins  = "YOUR_ACHIEVEMENT_UNLOCK_10_SKINS_ID";
			public const string achievement_unlock_40_skins  = "YOUR_ACHIEVEMENT_UNLOCK_40_SKINS_ID";
			public const string achievement_50_creepers_exploded  = "YOUR_ACHIEVEMENT_50_CREEPERS_EXPLODED_ID";
			public const string achievement_walk_50_meters  = "YOUR_ACHIEVEMENT_WALK_50_METERS_ID";
			public const string achievement_walk_1000_meters  = "YOUR_ACHIEVEMENT_WALK_1000_METERS_ID";
			public const string achievement_unlock_20_skins  = "YOUR_ACHIEVEMENT_UNLOCK_20_SKINS_ID";
			public const string achievement_walk_100_meters  = "YOUR_ACHIEVEMENT_WALK_100_METERS_ID";
			public const string achievement_walk_250_meters  = "YOUR_ACHIEVEMENT_WALK_250_METERS_ID";
			public const string achievement_150_creepers_exploded  = "YOUR_ACHIEVEMENT_150_CREEPERS_EXPLODED_ID";
		}
	}
