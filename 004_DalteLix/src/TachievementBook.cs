using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Achievements/+tachiev.book", order = 1)]
public class TachievementBook : DataAchievement
{
	[Tooltip("encyclo contains all book signature?")]
	public BookEncyclopedia book;

	/// <summary>
	/// Satisfied only when every page is in the encyclopedia. Encyclopedia.Instance must exist.
	/// </summary>
	public override bool isSatisfied()
	{
		if (book == null)
		{
			TiniesAchievements.log("book:not setup", this);
			return false;
		}
		if (!book.HasPages)
		{
			TiniesAchievements.log("book:no page?", this);
			return false;
		}
		int knownCount = 0;
		SignatureEncyclopedia[] pages = book.Pages;
		foreach (SignatureEncyclopedia page in pages)
		{
			if (!Encyclopedia.Instance.Contains(page))
			{
				// Stops at the first unknown page. knownCount counts the pages known before it, so
				// "2/5" means the third page is missing.
				TiniesAchievements.log("book.unknown(yet) : " + page + " " + knownCount + "/" + book.Pages.Length, this);
				return false;
			}
			knownCount++;
		}
		return true;
	}
}
