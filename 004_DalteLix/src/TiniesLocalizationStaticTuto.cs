/*
 * Writes the localized Content into the tutorial text whenever localization is applied, if that
 * field is set.
 */
using TMPro;
using UnityEngine;

public class TiniesLocalizationStaticTuto : TiniesLocalizationStatic
{
	[SerializeField] private TextMeshPro txt_forTuto;

	public override void onLocalization()
	{
		if (null != txt_forTuto)
		{
			txt_forTuto.SetText(Content);
		}
	}
}
