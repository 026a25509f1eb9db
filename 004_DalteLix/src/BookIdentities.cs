/*
 * An obsolete, empty BookEncyclopedia subclass that can still be created from the asset menu.
 */
using System;
using fwp.industries;
using selnelix.save;
using UnityEngine;
using Object = System.Object;

[Obsolete("use bookencyclo")]
[CreateAssetMenu(menuName = "Merlies/Collections/Books/identities", order = 1)]
public class BookIdentities : BookEncyclopedia
{
}
