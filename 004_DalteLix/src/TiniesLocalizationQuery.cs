/*
 * Static helpers that make sure the localization minds exist before fetching localized text by
 * uid, with parsed-line and biome-name variants.
 */
using fwp.localizator;
using fwp.verbosity;
using UnityEngine;

public static class TiniesLocalizationQuery
{
	public static bool IsReady => TiniesLocalizatorMinds.IsReady;

	public static string extractLocalization(string uid)
	{
		TiniesLocalizatorMinds.Presence();
		var loca = fwp.localizator.LocalizationQuery.GetContent(uid);

		// Logs each lookup when localization or universal verbosity is on.
		if (LocalizationMind.Verbose || Verbosity.isToggled(VerbosityUniversal.all))
		{
			Debug.Log($"loca.extract <b>{uid}</b> (save:{LocalizatorMinds.Languages.getLanguage()})): " +
			          $" >>> <b>{loca}</b>");
		}

		return loca;
	}

	public static string extractParsed(string uid)
	{
		var line = extractLocalization(uid);
		return DialogTextParser.parseLine(line);
	}

	public static string extractBiome(TinyBiome biome)
	{
		TiniesLocalizatorMinds.Presence();
		// Biome keys are "biome_" followed by the enum member name.
		return extractLocalization("biome_" + biome);
	}
}
