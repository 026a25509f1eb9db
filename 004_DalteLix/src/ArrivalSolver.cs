/*
 * Resolves pending village arrival events each time the village is cared for. onVillageCare first
 * applies the global unlock checks. It then takes the first arrival postcard of the "PO&cine" post
 * office that has no "_done" partner, and execEvent routes it by uid prefix to the retour, gym or
 * lantern handler, or to the plain narrative tunnel. Those handlers may spawn the current tiny,
 * run a dialog, pan a camera and fire a narrative tunnel, waiting on the returned event when there
 * is one. Afterwards close sends uid+"_done" so the event is not solved again, and the gameObject
 * is deactivated. The static signal helpers queue new "arr_"-prefixed postcards that filterHistory
 * later reads back.
 */
using UnityEngine;
using Postie;
using fwp.industries;
using System.Collections;
using System.Collections.Generic;
using DalteLix.Fader;
using DataSheetUsage = DalteLix.Chronos.DataSheetUsage;
using UnityEngine.Playables;
using System;
public class ArrivalSolver : TiniesVillageObject
{
	#region prefixes
	public const string arr_prefix_gym = "arr_gym_";
	public const string arr_prefix_lantern = "arr_lantern_";
	public const string arr_prefix_retour = "arr_retour_";
	#endregion

	[Header("lanterns arrivals")]
	public DataAnimatic lantern_animatic_first;
	public DataAnimatic lantern_animatic_cuicuit;
	const string lantern_dialog_explo = "sage_stump_letsgo";
	public SignatureBuilding building_lantern;
	public Cinemachine.CinemachineVirtualCamera panelVCam;
	public float panelPanningTime = 3;

	[Header("endgame")]
	public EngGame endgame;
	#region illure overides
	/// <summary>
	/// Verbose when the base says so or when the village terbosity section is toggled.
	/// </summary>
	protected override bool isVerbose(){
		return base.isVerbose() || Terbosity.IsToggled(TerbositySection.village);
	}

	protected override void onVillageCare()
	{
		base.onVillageCare();
		globalPrechecks();
		// Only the first unclosed arrival is solved per care. With an empty history euid stays
		// empty, which falls through to the normal tunnel and skips closing.
		PostalEvent[] filt = filterHistory();
		string euid = string.Empty;
		if(filt.Length>0){
			euid = filt[0].getEventRawUID();
		}

		StartCoroutine(execEvent(euid));
	}
	#endregion
	void globalPrechecks(){
		// Construction is unlocked on every care except while the prologue is playing.
		if(SaveViewEvents.IsPlayingPrologue()==false){
			// unlock construction feature
			GlobalVillageFeatures.Instance.featsVillage.unlock(GameplayFeatureVillage.villageConstruction);
		}
	}
	private IEnumerator execEvent(string euid){
		// The prefix is found with Contains and tested in order retour, gym, lantern. For example
		// "arr_gym_x" goes to triggerGym, while an empty uid matches none and takes the else
		// branch.
		if(euid.Contains(arr_prefix_retour)){
			yield return execEventRetour(euid);
		}else if(euid.Contains(arr_prefix_gym)){
			yield return triggerGym(euid);
		}else if(euid.Contains(arr_prefix_lantern)){
			yield return execLantern(euid);
		}else{
			// onNormal returns null when no CareActivitiesShowManager exists, and then there is
			// nothing to wait on.
			var ev = onNormal();
			if(ev!=null){
				yield return new WaitUntil(()=>ev.IsDone);
			}
		}
		onSolvingCompletion(euid);
	}
	/// <summary>
	/// after event treatment, the rest here
	/// </summary>
	void onSolvingCompletion(string euid){
		// signal close the event
		if(string.IsNullOrEmpty(euid)==false){
			// An empty uid had no postcard, so there is no "_done" to send.
			close(euid);
		}
		// close the arrival solver gameobject
		gameObject.SetActive(false);
	}
	private IEnumerator execLantern(string euid){
		CareActivityVillageEvent cevent = null;
		// first arrival can teach recrute (pyro prisonners)
		if(euid.EndsWith(lantern_animatic_first.AnimaticUid)){
			yield return triggerFirstLantern(euid);
		}
		else if(euid.EndsWith(lantern_animatic_cuicuit.AnimaticUid)){
			// Only this branch waits on its tunnel event. The fallback NO_PRISON call below
			// discards its result, and the first-lantern path fires its own tunnel inside
			// triggerFirstLantern.
			cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.LANTERN_CUIT);
		}else{
			onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);
		}
		if(cevent!=null){
			yield return new WaitUntil(()=>cevent.IsDone);
		}
	}
	private IEnumerator execEventRetour(string euid){
		CareActivityVillageEvent cevent = null;
		// Suffixes are tested in order "end", "_eggs", "stump_damage". Anything else gets the
		// normal tunnel.
		if(euid.EndsWith("end")){
			// unlock all endgame items
			Encyclopedia.Instance.AddItem(endgame.tiny);
			Encyclopedia.Instance.AddItem(endgame.artefact);
			Encyclopedia.Instance.AddItem(endgame.building);
			TiniesConstructionManager.instance.BuildBySignature(endgame.building, false);
			cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.EGGS_HATCH);
		}
		else if(euid.EndsWith("_eggs")){
			cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.EGGS_APPEAR);
		}
		else if(euid.EndsWith("stump_damage")){
			cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.RETOUR_LANDSLIDE);
		}else{
			cevent = onNormal();
		}
		if(cevent!=null){
			yield return new WaitUntil(()=>cevent.IsDone);
		}
	}
	private IEnumerator triggerFirstLantern(string euid){
		// FIRST LANTERN
		// unlock pyropor, and fires dialog
		// during which, bat spawns
		// then at closing dialog call, triggers the pan
		GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.recruit);
		GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.leaderSwap);
		// The lantern building is looked up by its signature's sub identity. If it is missing, the
		// spawn, dialog and pan are skipped, but the NO_PRISON tunnel below still fires.
		var lant = FactoryBuilding.get().browse(building_lantern.IdentitySub) as OisterBuilding;
		if(lant==null){
			Debug.LogError("no lantern building present ??");
		}else{
			yield return spawnAndDialog(lant.getCrawlerPivot(), lantern_dialog_explo);
			
			// After the dialog, the travel panel opens and the panel virtual camera is enabled for
			// panelPanningTime seconds, then disabled again.
			OisterTravelToExplo.activateVillageTravelPanel();
			panelVCam.gameObject.SetActive(true);
			yield return new WaitForSeconds(panelPanningTime);
			panelVCam.gameObject.SetActive(false);
		}
		onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);
	}
	IEnumerator triggerGym(string euid){
		// The power uid is the last "_"-separated piece, e.g. "arr_gym_abc" gives "abc". That
		// piece is cast to a power and mapped to its building signature.
		string[] bits = euid.Split("_", System.StringSplitOptions.None);
		string buildingPowerUid = bits[bits.Length-1];
		var pwr = GameplayFeatureExtensions.CastToPower(buildingPowerUid);
		var signBat = SignatureBuilding.getSignPower(pwr);
		var combu = FactoryBuilding.get().browse(signBat.IdentitySub) as OisterBuilding;

		// When no building of that signature is built, three error lines are logged and the dialog
		// is skipped. The NO_PRISON tunnel still fires.
		if(combu==null){
			Debug.LogError("arrival.trigger\tno bat "+signBat+" builded, power is ? (" + buildingPowerUid+"=>"+pwr+")");
			Debug.LogError(" > facebook buildings x" + TinyFacebook.getGroup<OisterBuilding>().Count);
			Debug.LogError(" > check liflet of consersion pwr->building, stored in guardian");
		}else{
			var dial = signBat.dialog_activity.stump_activity_exit;
			var pivot = combu.getCrawlerPivot();
			yield return spawnAndDialog(pivot, dial);
		}
		onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);
	}
	
	/// <summary>
	/// optional dialog, optional position
	/// </summary>
	IEnumerator spawnAndDialog(Transform where, string dialog){
		// The spawn always runs, and the dialog only when a uid is given.
		yield return execSpawn(where);
		if(string.IsNullOrEmpty(dialog)==false){
			yield return TiniesDialogMgr.Instance.callDialogByUidAsync(dialog);
		}
	}
	/// <summary>
	/// before dialog, spawn the girl at
	/// </summary>
	IEnumerator execSpawn(Transform where){
		// Waits one frame before reading the current tiny.
		yield return null;

		var tin = TinySelector.instance.getCurrentTiny();
		if(where==null){
			Debug.LogError("no pivot to spawn to ??", where);
			yield break;
		}
		// The tiny appears one unit above the pivot.
		tin.spawnAt((Vector2)where.position + Vector2.up);
	}
	private void close(string euid){
		// filterHistory looks for this "_done" suffix, which keeps the event from being solved
		// again.
		euid+= "_done";
		PostOffice.fetchPost("PO&cine").sendPostcard(euid, true);
	}
	private CareActivityVillageEvent onNormal(){
		return onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NONE);
	}
	private CareActivityVillageEvent onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel value){
		// Returns null without a show manager, so callers skip their wait.
		if(CareActivitiesShowManager.Instance == null){
			return null;
		}
		return CareActivitiesShowManager.Instance.onVillageNarrativeTunnelEnded(value);
	}
	// keep only valid events, not already closed
	public static PostalEvent[] filterHistory(){
		PostOffice po = PostOffice.fetchPost("PO&cine");
		var evs = new List<PostalEvent>();
		foreach (var ev in po.getHistory()) {
			string euid = ev.getEventRawUID();
			// not done
			if( ev.IsArrivalEvent && euid.EndsWith("_done") == false && po.hasPostcard(euid+"_done") == false ){
				evs.Add(ev);
			}
		}
		return evs.ToArray();
	}
	public static void signalAnimaticRetour(string uid){
		signalVillageArrival(arr_prefix_retour + uid);
	}
	public static void signalLantern(string uid){
		signalVillageArrival(arr_prefix_lantern + uid);
	}
	static void signalVillageArrival(string uid){
		PostOffice po = PostOffice.fetchPost("PO&cine");
		// "arr_" is added only when missing, so "arr_lantern_x" stays as is and "x" becomes
		// "arr_x".
		if(uid.StartsWith("arr_") == false){
			uid = "arr_" + uid;
		}
		po.sendPostcard(uid, true);
	}
	/// <summary>
	/// Signatures used by the retour "end" arrival: all three go to the encyclopedia and the
	/// building is built.
	/// </summary>
	[System.Serializable]
	public struct EngGame{
		public SignatureTiny tiny;
		public SignatureArtefact artefact;
		public SignatureBuilding building;
	}
	
}
