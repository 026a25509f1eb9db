/*
 * Tracks map progress in three saved lists of area names: areas whose cairn was collected, areas
 * revealed on the map, and areas given observatory hints. Areas move forward one step at a time.
 * Collecting a cairn adds its areas to cairns, CartoSolveNewDiscoveries promotes cairn areas into
 * discovered and reveals their walkable map, and ObservatorSolveNewHints promotes discovered areas
 * into hinted. Every add checks Contains first, so each list holds an area at most once. The two
 * solve methods mark the active save dirty only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using selnelix.save;
using DalteLix.Map;
using UnityEngine;

[Serializable]
public class GlobalCartographer : GlobalFeature
{
	[SerializeField] private List<string> cairns = new();
	[SerializeField] private List<string> discovered = new();
	[SerializeField] private List<string> hinted = new();

	// interface

	public override bool IsVerbose()
	{
		return base.IsVerbose() || Terbosity.Save ||
		       Terbosity.IsToggled(TerbositySection.map);
	}


	public static GlobalCartographer Instance => SaveDispatcher.Fetch<GlobalCartographer>();

	public string[] Discovered => discovered.ToArray();
	public string[] Hinted => hinted.ToArray();


	public override void initMissingData()
	{
	}

	public override void reactDeserialization()
	{
		base.reactDeserialization();
	}

	public override void resetData()
	{
		cairns.Clear();
		discovered.Clear();
		hinted.Clear();
	}

	// public

	public bool hasSomethingForCarto()
	{
		// True when at least one collected cairn area is not yet discovered, meaning
		// CartoSolveNewDiscoveries would reveal something; an empty cairns list gives false.
		return cairns.Exists(c => !discovered.Contains(c));
	}

	public bool hasSomethingForWatcher()
	{
		return discovered.Exists(d => !hinted.Contains(d));
	}

	public void CollectedCairnArea(string area)
	{
		if (cairns.Contains(area))
		{
			return;
		}

		cairns.Add(area);
	}

	public void CollectedCairn(SignatureCairn cairn)
	{
		Encyclopedia.Instance.AddItem(cairn);

		foreach (var miom in cairn.miomes)
		{
			CollectedCairnArea(miom);
		}
	}

	/// <summary>
	/// Adds each area of the cairn and can solve it at once. obs is honored only when carto is
	/// true, so a hint is never given here for an area left undiscovered. Unlike CollectedCairn and
	/// the public solve methods, it neither adds the cairn to the encyclopedia nor marks the save
	/// dirty.
	/// </summary>
	public void injectCairn(SignatureCairn cairn, bool carto, bool obs)
	{
		foreach (var miom in cairn.miomes)
		{
			CollectedCairnArea(miom);
			if (carto)
			{
				CartoSolveArea(miom);
				if (obs)
				{
					ObservatorSolveHint(miom);
				}
			}
		}
	}

	/// <summary>
	/// Returns false for an area that is already discovered, so repeated calls never reveal it
	/// twice. When Map.instance is null, only the list changes.
	/// </summary>
	bool CartoSolveArea(string area)
	{
		if (discovered.Contains(area))
		{
			return false;
		}

		discovered.Add(area);

		Map.instance?.RevealCartoWalkable(area);
		return true;
	}

	/// <summary>
	/// Counts newly discovered areas. For example, cairns [a,b,c] with b already discovered gives 2
	/// and the dirty tag "carto:miomes:x2".
	/// </summary>
	public bool CartoSolveNewDiscoveries()
	{
		var newAreas = 0;
		foreach (var area in cairns)
		{
			if (CartoSolveArea(area))
			{
				newAreas += 1;
			}
		}

		if (newAreas > 0)
		{
			SaveMgr.SaveActive.setDirty("carto:miomes:x" + newAreas);
		}

		return newAreas > 0;
	}

	private bool ObservatorSolveHint(string area)
	{
		if (hinted.Contains(area))
		{
			return false;
		}

		hinted.Add(area);
		Map.instance?.RevealObsHints(area);
		return true;
	}

	public bool ObservatorSolveNewHints()
	{
		var newHints = 0;
		foreach (var area in discovered)
		{
			if (ObservatorSolveHint(area))
			{
				newHints += 1;
			}
		}

		if (newHints > 0)
		{
			SaveMgr.SaveActive.setDirty("observator:hints:x" + newHints);
		}

		return newHints > 0;
	}

	// debug

	public override string stringify()
	{
		var text = base.stringify();
		if (null == discovered)
		{
			text += "\n null areas";
		}
		else
		{
			text += "\n[cairns] x" + cairns.Count;
			foreach (var found in cairns)
			{
				text += "\n  found: " + found;
			}

			text += "\n[discovered] x" + discovered.Count;
			foreach (var dis in discovered)
			{
				text += "\n  discovered: " + dis;
			}

			text += "\n[hints] x" + hinted.Count;
			foreach (var hint in hinted)
			{
				text += "\n  hinted: " + hint;
			}
		}

		return text;
	}

	public override string ToString()
	{
		return base.ToString() +
		       (" > cairns x" + cairns.Count +
		        " | discovered x" + discovered.Count +
		        " | hinted x" + hinted.Count);
	}
}
