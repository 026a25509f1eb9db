/*
 * Creates the language, sheet and dialog minds at load and again on demand through Presence,
 * filling only empty slots. IsReady checks only the language slot.
 */
using fwp.localizator;
using UnityEngine;

public static class TiniesLocalizatorMinds
{
	[RuntimeInitializeOnLoadMethod]
	private static void init()
	{
		if (null == LocalizatorMinds.Languages)
		{
			// The instance is not kept here because its constructor registers itself.
			new TiniesLanguages();
		}

		if (null == LocalizatorMinds.Sheets)
		{
			new SheetsMind();
		}

		if (null == LocalizatorMinds.Dialogs)
		{
			new TiniesDialog();
		}
	}

	public static void Presence()
	{
		init();
	}

	public static bool IsReady => null != LocalizatorMinds.Languages;
}
