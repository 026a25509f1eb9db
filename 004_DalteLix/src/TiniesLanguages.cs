/*
 * Language setup for the localization library. Constructing it registers the instance as
 * LocalizatorMinds.Languages, and it lists the supported ISO languages. Its static helpers read or
 * set the current language and add or remove language-change listeners.
 */
using System.Collections.Generic;
using System.Linq;
using fwp.localizator;
using fwp.verbosity;
using UnityEngine;

public class TiniesLanguages : LanguagesMind
{
	public TiniesLanguages()
	{
		LocalizatorMinds.Languages = this;
	}

	public override IsoLanguages[] getSupportedLanguages()
	{
		return new IsoLanguages[]
		{
			IsoLanguages.fr,
			IsoLanguages.en,
			IsoLanguages.jp,
			IsoLanguages.ja,
			IsoLanguages.es,
			IsoLanguages.zh,
			IsoLanguages.zh_CN
		};
	}

	public static IsoLanguages GetIso()
	{
		return LocalizatorMinds.Languages.getLanguage();
	}

	public static void SetIso(IsoLanguages iso, bool bubble)
	{
		LocalizatorMinds.Languages.setLanguage(iso, bubble);
	}

	public static void subReact(iLanguageChangeReact cand, bool sub)
	{
		// Adding a listener twice keeps one entry, and removing an absent listener does nothing.
		if (sub && !reacts.Contains(cand))
		{
			reacts.Add(cand);
		}
		else if (!sub && reacts.Contains(cand))
		{
			reacts.Remove(cand);
		}
	}

	public enum SheetIdentity
	{
		none,
		chara,
		cutscene,
		npc,
		ui
	}
}
